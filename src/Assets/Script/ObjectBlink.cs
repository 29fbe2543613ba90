/*
 * Drives a MeshRenderer's visibility from a State value polled each physics step. Normal and Off
 * enable or disable the renderer once and then drop to Nothing. Blink keeps fading the material's
 * alpha up and down until SetState picks another state, and SetState is the only place that resets
 * the fade timer and restores full opacity.
 */
using UnityEngine;


public class ObjectBlink : MonoBehaviour
{
	public enum State
	{
		Nothing				= 0,
		Normal				= 1,
		Blink				= 2,
		Off					= 3
	}
	public State state = State.Normal;

	/// <summary>
	/// Seconds for one fade leg, so a full in-and-out blink takes twice this.
	/// </summary>
	private float wantTime = 0.3f;
	private float fActTime;
	private float percent;
	
	private MeshRenderer meshRenderer;
	
	private bool	reverse;

	void Start()
	{
		meshRenderer = gameObject.GetComponent<MeshRenderer>();
	}
	
	void FixedUpdate()
	{
		if(state == State.Nothing || (meshRenderer == null || meshRenderer.material == null))
			return;

		switch(state)
		{
		case State.Normal:
			if(!meshRenderer.enabled)
			{
				meshRenderer.enabled = true;
				SetState(State.Nothing);
			}
			break;

		case State.Blink:
			if(!meshRenderer.enabled)
				meshRenderer.enabled = true;
				
			fActTime += Time.deltaTime;
			
			if(reverse == false)
			{
				percent = fActTime / wantTime;

				// With a 0.02 s step, about 15 steps bring percent to 1 and switch to fading out.
				if(percent >= 1.0f)
				{
					reverse = true;
					fActTime = 0.0f;
				}
			}
			else
			{
				percent = 1.0f - fActTime / wantTime;
				if(percent <= 0.0f)
				{
					reverse = false;
					fActTime = 0.0f;
				}
			}

			// Clamp01 keeps alpha in range when the last step overshoots 1 or 0.
			meshRenderer.material.color = new Color(1.0f,1.0f,1.0f,Mathf.Clamp01(percent/1.0f));
			break;
			
		case State.Off:
			if(meshRenderer.enabled)
			{
				meshRenderer.enabled = false;
				SetState(State.Nothing);
			}
			break;
		}
	}
	
	/// <summary>
	/// Uses meshRenderer, which Start caches, so this must run after Start.
	/// </summary>
	public void SetState(State s)
	{
		state	= s;
		fActTime	= 0.0f;
		percent     = 0.0f;
		reverse		= false;

		if(meshRenderer.material != null)
			meshRenderer.material.color = new Color(1.0f,1.0f,1.0f,1.0f);
	}
}
