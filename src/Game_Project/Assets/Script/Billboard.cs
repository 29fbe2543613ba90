/*
 * Turns the object toward the camera each frame; with fixedY set it only turns about the vertical
 * axis.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	public Camera mainCamera;
	public bool fixedY;
	
	void Start() {
		if (mainCamera == null)
		{
			mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		}
	}

	// Update is called once per frame
	void Update() {
		if (this.gameObject.active && mainCamera != null)
		{
			if (fixedY)
			{
				Vector3 dir = mainCamera.transform.position - transform.position;
				// With only the height difference left, the look point has the camera's x and z at
				// the object's own height.
				dir.x = dir.z = 0;
				transform.LookAt(mainCamera.transform.position - dir);
			}
			else
			{
				transform.LookAt(mainCamera.transform.position);
			}
		}
	}
}
