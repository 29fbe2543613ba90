/*
 * Deactivates the object and its children enableTime seconds after it starts or is enabled again.
 * OnEnable restarts the countdown each time the object is reactivated.
 */
using UnityEngine;
using System.Collections;

public class EnableThisTimed : MonoBehaviour
{
	public float enableTime = 5f;
	
	void Start() {	
		 StartCoroutine(SetEnalbe());
	}
	
	void OnEnable() {
		 StartCoroutine(SetEnalbe());
	}
	
    IEnumerator SetEnalbe() {
		yield return new WaitForSeconds(enableTime);
		this.gameObject.SetActiveRecursively(false);
	}
}
