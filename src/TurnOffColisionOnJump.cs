/*
 * On every enable, moves collisionObject's local position to 1000 on each axis for half a second,
 * then puts it at its parent's origin.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TurnOffColisionOnJump : MonoBehaviour {

    public GameObject collisionObject;
	
	public virtual void OnEnable() {
		StartCoroutine(CycleCollision());
	}
	
	public virtual IEnumerator CycleCollision() {
		collisionObject.transform.localPosition = new Vector3(1000, 1000, 1000);
		yield return new WaitForSeconds(0.5f);
		collisionObject.transform.localPosition = Vector3.zero;
	}
}
