/*
 * Shows the terms text in a scroll list and hides itself when OK is pressed. It is moved into view
 * by the options popup and moved back out to x = 1500 by its OK button.
 */
using UnityEngine;

public class TermWindow : MonoBehaviour
{
    public GameObject TermsPrefab;

    public UIScrollList listTerms;

    public UIButton BtnOK;

	// Use this for initialization
	void Start ()
    {
        // Start adds one item to the scroll list, built from the terms prefab.
        listTerms.CreateItem(TermsPrefab);

        BtnOK.scriptWithMethodToInvoke = this;
        BtnOK.methodToInvoke = "OnClickOK";
        BtnOK.SetInputDelegate(BtnInputDelegate);
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    void OnClickOK()
    {
        transform.localPosition = new Vector3(1500f, 0f, 0f);
    }

    //Delegates
    void BtnInputDelegate(ref POINTER_INFO ptr)
    {
        // The OK button shrinks to 80% while pressed, held or dragged.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        }
        else
        {
            ptr.targetObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }
}
