/*
 * Animates a heart sprite leaving the screen and resets it for reuse. Awake records the starting
 * position and material color; Close resets color and scale and starts the coroutine, which moves
 * the heart off to one side, fades and enlarges it, clears leftover tweens, restores the recorded
 * values and deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class HeartEffect : MonoBehaviour {	
	
	PackedSprite sprite;
	enum State
	{
		Act_None,
		Act_Shake,
		Act_Close,
	}		
	float 		fActTime = 0f;	
	Vector3		localPos;
	Color		initColor;
	State 		state;
	
	// Use this for initialization
	void Awake () 
	{
		sprite = gameObject.GetComponent<PackedSprite>();
		localPos = transform.localPosition;
		initColor = this.gameObject.renderer.material.color;
	}
	
	public void Close()
	{
		fActTime = 0f;
		state = State.Act_Shake;
		sprite.Color = new Color(1f, 1f, 1f, 1f);
		this.transform.localScale = new Vector3(1f, 1f, 1f);
		LoseEffect();
	}	
	
	public void Set()
	{
		sprite.Color = new Color(1f, 1f, 1f, 1f);
		this.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	#region write 6.13	
	public void LoseEffect()
	{		
		// Started by name, so renaming the coroutine method silently stops the effect.
		StartCoroutine("_effectTimeUp");
	}	
	IEnumerator _effectTimeUp()
	{
		this.transform.localScale = Vector3.one;
		Vector3 movePosition = this.transform.localPosition;
		// Only x and y change; z keeps its current value.
		movePosition.x = -350.0f;
		movePosition.y = -70.0f;

		iTween.MoveTo(this.gameObject, iTween.Hash("position", movePosition, "time", 0.5f, "islocal", true));
		yield return new WaitForSeconds(0.5f);
		iTween.FadeTo(this.gameObject, 0.0f, 0.5f);
		iTween.ScaleTo(this.gameObject, new Vector3(4f , 4f , 4f), 0.5f);
		yield return new WaitForSeconds(0.5f);
		// Removes leftover tween components one per frame, so they cannot keep changing the
		// transform after it is restored below.
		while(null != this.gameObject.GetComponent<iTween>())
		{
			Destroy(this.gameObject.GetComponent<iTween>());
			yield return new WaitForEndOfFrame();
		}

		this.transform.localScale = Vector3.one;
		this.transform.localPosition = localPos;
		// Undoes the fade by restoring the material color recorded in Awake.
		this.renderer.material.color = initColor;
		this.gameObject.SetActiveRecursively(false);
	}
	#endregion
}
