/*
 * Bobs the object in its parent's space between y 0 and 3.5, holding x and z at 0.
 */
using UnityEngine;


public class ObjectUpDown : MonoBehaviour
{
	public GameObject parrent;
	public bool	action;
	
	public float	checkDistance = 100f;
	
	private float tDelta = 1f;
	
	
	void FixedUpdate()
	{
		if(gameObject.active == false)
			return;
			
		// Advancing 9 per second against a 3.5 PingPong gives a full cycle of 7/9 s.
		tDelta += Time.deltaTime * 9;
		
		float lineTime = Mathf.PingPong(tDelta, 3.5f);
		
		transform.localPosition = new Vector3(0f, lineTime, 0f);
	}
}
