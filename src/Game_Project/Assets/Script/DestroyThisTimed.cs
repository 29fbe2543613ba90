/*
 * Destroys its object destroyTime seconds after Start.
 */
using UnityEngine;

public class DestroyThisTimed : MonoBehaviour
{
	public float destroyTime = 5f;
	
	void Start() {
		Destroy(gameObject, destroyTime);
	}
}
