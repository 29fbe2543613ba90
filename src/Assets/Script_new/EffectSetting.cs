/*
 * Animates an effect object each frame: spins it around its local forward axis, optionally blinks
 * its MeshRenderer, and slides it along wantDirection for moveSec seconds. After a slide it either
 * destroys the object when oneShot is set or snaps back to the saved start position and starts
 * again.
 */
using UnityEngine;

public enum EffectKind
{
	kind1,
	kind2,
}

public class EffectSetting : MonoBehaviour
{
	// inspector用
	public EffectKind kind;
	public float speedValue1 = 7f;
	public float speedValue2 = 1.0f;
	public float speedValue3 = 0.5f;
	public float velocity = 1.0f;
	public Vector3 wantDirection;
	public float moveSec;
	public bool oneShot;
	private bool move = false;
	/// <summary>
	/// Time spent so far in the current visible or hidden phase of the blink.
	/// </summary>
	private float currentEffectSec;
	private float currentMoveSec;
	private Vector3 prevPos;
	private bool view = true;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		if(gameObject.active)
		{
			switch(kind)
			{
			case EffectKind.kind1:
				transform.RotateAroundLocal(Vector3.forward,Time.deltaTime * speedValue1);
				break;
				
			case EffectKind.kind2:
				transform.RotateAroundLocal(Vector3.forward, Time.deltaTime * speedValue1);
				if(gameObject.GetComponent<MeshRenderer>())
				{
					// Blink cycle: visible for speedValue2 seconds, then hidden for speedValue3;
					// with the defaults 1.0 and 0.5 the mesh shows for 1 s of every 1.5 s.
					if(view)
					{
						if(!gameObject.GetComponent<MeshRenderer>().enabled)
						{
							gameObject.GetComponent<MeshRenderer>().enabled = true;
						}
						currentEffectSec += Time.deltaTime;
						if(currentEffectSec >= speedValue2)
						{
							view = false;
							currentEffectSec = 0;
						}
					}
					else
					{
						if(gameObject.GetComponent<MeshRenderer>().enabled)
						{
							gameObject.GetComponent<MeshRenderer>().enabled = false;
						}
						currentEffectSec += Time.deltaTime;
						if(currentEffectSec >= speedValue3)
						{
							view = true;
							currentEffectSec = 0;
						}
					}
				}
				break;
			}
			if(!move)
			{
				// A negative moveSec turns movement off; zero or more starts a slide, and the
				// frame that starts it does not move yet.
				if(moveSec >= 0.0f)
				{
					// 有効化
					move = true;
					currentMoveSec = moveSec;
					prevPos = transform.localPosition;
				}
			}
			else
			{
				if(currentMoveSec>0.0f)
				{
					// Direction is normalized so velocity alone sets the speed, e.g. velocity 1
					// and moveSec 2 move the object about 2 units.
					transform.localPosition += (Vector3.Normalize(wantDirection) * velocity * Time.deltaTime);
					currentMoveSec -= Time.deltaTime;
				}
				else if(currentMoveSec <= 0.0f)
				{
					if(oneShot)
					{
						Destroy(this.gameObject);
					}
					else
					{
						// moveSec is unchanged, so the next frame starts the same slide again and
						// a non-oneShot effect loops.
						move = false;
						transform.localPosition = prevPos;	// もとに戻す
					}
				}
			}
		}
	}
}
