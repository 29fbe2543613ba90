/*
 * Spins the object each physics step about one local axis chosen by direction, turning speed
 * radians per second.
 */
using UnityEngine;


public class ObjectRotate : MonoBehaviour
{
	public enum RotateDirection
	{
		UP = 0,
		FORWARD,
		RIGHT,
		LEFT,
	}
	
	public GameObject parrent;
	public bool	action;

	public RotateDirection direction = RotateDirection.FORWARD;
	public float		   speed     = 1.0f;
	
	public float	checkDistance = 150.0f;
	
	private Vector3 vecDir = Vector3.forward;
	
	void FixedUpdate()
	{
		if(gameObject.active == false)
			return;
			
		switch(direction)
		{
		// The axis is read again every step, so a change to direction takes effect at once.
		case RotateDirection.FORWARD: vecDir = Vector3.forward; break;
		case RotateDirection.UP: vecDir = Vector3.up; break;
		case RotateDirection.RIGHT: vecDir = Vector3.right; break;
		case RotateDirection.LEFT: vecDir = Vector3.left; break;
		}
		
		transform.RotateAroundLocal(vecDir, speed*Time.deltaTime);
		
	}
}
