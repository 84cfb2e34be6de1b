/*
 * Turns touches into aiming: a drag on the left half of the screen moves and tilts the gun and
 * moves the aim target, and any touch on the right half sets the static shoot flag for that
 * physics step. Drags are measured from touch1 and from the pose saved in px and py when the drag
 * began; that anchor resets only when no touch remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class Aimer : MonoBehaviour {

    bool touching = false;
	public Transform target;
	public Touch touch, touch1, touch2;
	float px, py;
	public static bool shoot;
	public GameObject[] guns;
	
	void Awake(){
		
		if (target==null){
			GameObject o = GameObject.Find("Controller");
			
			if (target==null){
				target = o.GetComponent<Controller>().target.transform;
			}	
		}
	    target.position = new Vector3(19.8f - transform.position.x*50,-1 - transform.eulerAngles.x*0.875f,target.position.z);
	    transform.eulerAngles = new Vector3(transform.eulerAngles.x, (0.375f-transform.position.x) * 48, 0f);   
		shoot=false;
	}
	
	void Start () {
	}
	
	void Update () {
	}

	void FixedUpdate(){
		if (Controller.step > 99){
		   return;
		}

		shoot = false;
		List<Touch> ts = new List<Touch>(Input.touches);
		
		if (ts.Count>0){
		  for (int i=0; i<ts.Count; i++) {
				touch = ts[i];
				if (touch.position.x < Screen.width/2){
					if (touching){
						float x1 = touch1.position.x;
						float y1 = touch1.position.y;
						float x2 = touch.position.x;
						float y2 = touch.position.y;
						
						// Dragging left by half the screen width adds 1.75 to the starting x
						// before the clamp to -0.5..1.4.
						float x = -(x2-x1) * 3.5f / Screen.width + px;
					    x = x<1.4f ? x : 1.4f;
					    x = x>-0.5f ? x : -0.5f;
						float dyy = -(y2-y1) * 1.85f;
					    float y = py + dyy/14;
					    y = y>180f ? y-360 : y;
					    y = y>6? 6 : y;
					    y = y<-36 ? -36 : y;
				    
						// This is integer math: at level 4, 32/11 gives 2.
						float Aimerx = (60+Controller.level/2-30)/11;
						float Aimery = (60+Controller.level/2-30)/14;
				    
						transform.position = new Vector3(x,transform.position.y,-19.5f - y/18);
						transform.eulerAngles = new Vector3(y,(0.375f-x)*48,0f);
						target.position =  new Vector3(39*(1+Controller.level/24f) - transform.position.x*55*Aimerx, -1 - y*0.91f * Aimery,target.position.z);
						
					}else{
						touching = true;
						touch1 = touch;
						px = transform.position.x;
						py = transform.eulerAngles.x;
					}
				}else{ 
					shoot = true;
				}
			}
		  } else {
			 touching = false;
		}
		
	}
	
}
