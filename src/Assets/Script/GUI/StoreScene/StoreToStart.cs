using UnityEngine;

/// <summary>
/// Button in the store that calls back into mapSelectWindow and then hides obj.
/// </summary>
public class StoreToStart : MonoBehaviour {
    public UIButton GameStartBtn;
    public MapSelectWindow mapSelectWindow;
    public GameObject obj;

	// Use this for initialization
	void Start ()
    {
        GameStartBtn.scriptWithMethodToInvoke = this;
        GameStartBtn.methodToInvoke = "OnClickStart";
        GameStartBtn.SetInputDelegate(BtnInputDelegate);
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
    void OnClickStart()
    {
        // ReturnedMapFunc runs before obj and all of its children are deactivated.
        mapSelectWindow.ReturnedMapFunc();

        //직접 팝업을 없애야 스토어로 갔다가 들어올때 바로 Start에 갔다가 스크롤이 됩니다.
        obj.gameObject.SetActiveRecursively(false);
    }
    /// <summary>
    /// The pressed button shrinks to 80% while it is held or dragged. Any other event restores full
    /// size.
    /// </summary>
    void BtnInputDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS
            || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE
            || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        }
        else
        {
            ptr.targetObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }


}
