/*
 * Flies one clay across the screen on a wobbling path, and on a hit plays an explosion, starts its
 * death animation and drops it. It shares Controller's static fbirds slots and nbird count,
 * releasing its rank slot in explode or when it leaves the screen alive.
 */
using UnityEngine;

public class clay : MonoBehaviour {
	public bool shot;
	/// <summary>
	/// Ceilings indexed by type, so type must lie in 0..7; Start picks a speed between half the
	/// ceiling and the full ceiling.
	/// </summary>
	private float[] speedx={1,1.2f,1.4f,1.6f,1.8f,2,2.2f,2.4f};
	private float[] speedy={1f,1.15f,1.25f,1.35f,1.45f,1.6f,1.8f,2};
	public Animator anim;
	public ParticleSystem smokeclay;
	private GameObject source;
	public AudioClip explosion;
	public int type=0;
	private float spx=0, spy=0,cr=0;
	public int way=1;
	public float scale;
	public bool onTarget=false;
	public int rank;
	public bool dead=false;
	void Start() {
		dead=false;
		anim=GetComponent<Animator>();
		onTarget=false;
		// Type 4 faces a further 180 degrees about y.
		cr=type==4?180:0;
		anim=GetComponent<Animator> ();
		spx=Random.Range(speedx[type]/2,speedx[type]);
		// Random.Range(0,10) yields 0..9, so only 6..9 start upward: 40 percent up, 60 percent
		// down.
		spy=Random.Range(speedy[type]/2,speedy[type])*(Random.Range(0,10)>5? 1:-1); 
		transform.eulerAngles=new Vector3 (spy*5f, cr+Random.Range(-65,-55)+(way==-1? 180:0),-spy*15f);
	}
	
	public void explode(bool sound) {
		shot=true;
		if (sound) playAudio(explosion,0.5f,false);	
		anim.SetBool ("death", true);
		Controller.fbirds[rank]=null;
		Controller.nbird--;
		dead=true;
		// A hit clay keeps a third of its sideways speed and falls at a fixed -3.
		spx=spx/3;
		spy=-3;
		transform.eulerAngles=new Vector3 (spy*5f, cr+Random.Range(-65,-55),-spy*15f);
	}
	
	/// <summary>
	/// The previous sound object is destroyed before a new one starts, and OnDestroy removes the
	/// last one.
	/// </summary>
	void playAudio(AudioClip clip, float volume, bool loop){
		if (Controller.soundfx) {
			if (source != null) {
				Object.Destroy (source);
				source=null;
			}
			
			GameObject newso = new GameObject ("audio");
			AudioSource newsource = newso.AddComponent<AudioSource> ();
			newsource.clip = clip;
			newsource.volume = volume;
			newsource.loop=loop;
			newsource.Play ();
			
			source = newso;
		}
	}


	void OnDestroy() {
		if (source!=null) Object.Destroy(source);
	}

	void FixedUpdate () {
		// Random.Range(0,50) yields 0..49, so a live clay flips vertical direction on about 2
		// percent of steps.
		if (Random.Range(0,50)==1 && !dead) {
			spy=-spy;
		}
		Vector3 pos=transform.position;
		// At level 15 the factor 1+15/15 doubles speed; a dead clay's sideways step is cut by a
		// further third. Depth is pinned to 60+2*level.
		pos = new Vector3 (pos.x+spx/2.25f*(1+Controller.level/15f)*way/(dead? 3:1),
		                   pos.y+spy/5*(1+Controller.level/15f), 60+Controller.level*2);
		 if (pos.y>45) {
			pos.y=45;
			spy=-spy;
		};
		// Live clays bounce between y -5 and 45; a dead one falls to -12 and is then destroyed.
		if (pos.y<-5-(dead?7:0)) {
			if (dead) Object.Destroy (this.gameObject);
			else {
				pos.y=-5;
				spy=-spy;
			}
		};

		transform.position = pos;
		transform.eulerAngles=new Vector3 (spy*5f, Random.Range(0,50)==1? cr+Random.Range(-70,-50)+(way==-1? 180:0):transform.eulerAngles.y,-spy*30f);

		// Clays that leave past x 120 or -90 are destroyed. A live one frees its slot here; a dead
		// one freed it in explode.
		if (pos.x>120f) {
			if (!dead) {
				Controller.fbirds[rank]=null;
				Controller.nbird--;
			}
			Object.Destroy(this.gameObject);
		}
		if (pos.x<-90f) {
			if (!dead) {
				Controller.fbirds[rank]=null;
				Controller.nbird--;
			}
			Object.Destroy(this.gameObject);
		}
	}
}
