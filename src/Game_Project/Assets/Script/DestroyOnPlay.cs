/*
 * Destroys its object in Awake, so it never remains during play.
 */
using UnityEngine;

public class DestroyOnPlay : MonoBehaviour
{
	void Awake() {
		Destroy(this.gameObject);
	}
}
