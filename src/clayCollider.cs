/*
 * Sets onTarget on the root's clay component while this collider touches one named "target", and
 * clears it when they separate.
 */
using UnityEngine;

public class clayCollider : MonoBehaviour {
	
	void OnCollisionEnter(Collision collision) {
		if (collision.collider.name == "target"){
		   transform.root.gameObject.GetComponent<clay>().onTarget = true;
		}
	}
	
	void OnCollisionStay(Collision collision) {
		if (collision.collider.name == "target"){
		   transform.root.gameObject.GetComponent<clay>().onTarget = true;
		}
	}
	
	void OnCollisionExit(Collision collision) {
		if (collision.collider.name == "target"){
		   transform.root.gameObject.GetComponent<clay>().onTarget = false;
		}
	}
}
