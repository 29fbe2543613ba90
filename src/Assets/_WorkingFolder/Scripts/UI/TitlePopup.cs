/*
 * Title popup with two buttons. Close moves the popup off to x = -1000. Store hides it, resets
 * SceneManager, sets Store as the window to force and loads MainMenu. SetNextTitle fills the title
 * item from the data row matching the player's myTitle and picks a random tip frame.
 */
using UnityEngine;

public class TitlePopup : MonoBehaviour {
	public UIButton BtnClose;
	public UIButton BtnStore;
	public TitleListItem title;
	public PackedSprite tip;

	// Use this for initialization
	void Start () {
		BtnClose.scriptWithMethodToInvoke = this;
		BtnClose.methodToInvoke = "OnClickClose";
		BtnClose.SetInputDelegate(BtnInputDelegate);
		BtnStore.scriptWithMethodToInvoke = this;
		BtnStore.methodToInvoke = "OnClickStore";
		BtnStore.SetInputDelegate(BtnInputDelegate);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClickClose() {
		transform.localPosition = new Vector3(-1000, 0, -200);
	}

	void OnClickStore() {
		gameObject.SetActiveRecursively(false);
		SceneManager.instance.Reset(false);
		WindowManager.curForceWindow = Window.Main.Store;
		Application.LoadLevel("MainMenu");
	}

	public void SetNextTitle() {
		// When no row matches, the title item keeps its earlier content and only the tip changes.
		Data_Mission_Title title = DataManager.instance.GetMission_Title((int)PlayerData.instance.myInfo.myTitle);
		if (title != null)
		{
			this.title.SetTitle(title);
			this.title.Score.Number = title.NeedScore;
			this.title.Score.gameObject.SetActiveRecursively(true);
			this.title.TitleIcon.PlayAnim(0);
			this.title.TitleIcon.SetCurFrame(title.ID);
			this.title.TitleIcon.PauseAnim();
			this.title.Background.Color = new Color(1, 1, 1, 1);
		}
		tip.PlayAnim(0);
		// The integer Random.Range excludes its upper bound, so the frame is 0 to 11.
		tip.SetCurFrame(Random.Range(0, 12));
		tip.PauseAnim();
		tip.SetSize(tip.ImageSize.x, tip.ImageSize.y);
	}

	void BtnInputDelegate(ref POINTER_INFO ptr) {
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		}
		else
		{
			ptr.targetObj.transform.localScale = new Vector3(1, 1, 1);
		}
	}
}
