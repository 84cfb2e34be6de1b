/*
 * Spins its object one degree about the Y axis every rendered frame.
 */
using UnityEngine;

public class GunRotation : MonoBehaviour {
  
    void Start () {	
    }
	
    void Update () {
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y+1, transform.eulerAngles.z);
    }
}
