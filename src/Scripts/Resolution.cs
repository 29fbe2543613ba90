/*
 * Sets the orthographic camera size at start, growing it when the screen is narrower than the
 * given ratio.
 */
using UnityEngine;

public class Resolution : MonoBehaviour 
{
	public void Start()
	{
		if((float)Screen.width/(float)Screen.height <= 1.6666666f)
		{
			gameObject.camera.orthographicSize = 240f * (Screen.height * 800f / 480f) / Screen.width;
		}
		else
		{
			gameObject.camera.orthographicSize = 240f;
		}
	}
}
