/*
 * Drives the player's weapons each frame: for every weapon object active in the hierarchy it sets
 * the character's weapon flag. When Space is pressed or Aimer.shoot is set and reload allows it,
 * that weapon plays its fire animation and particles and calls shoot. shoot spends ammo, starts a
 * shot sound and explodes every clay in Controller.fbirds marked onTarget, adding score and
 * refreshing the HUD. Weapon rules come from Controller's types and delays arrays indexed by
 * Controller.ngun. shotTime, reloaded and sourceTime carry the reload timing between frames.
 */
using UnityEngine;

public class shoott : MonoBehaviour {

	
	public Animator character;
	public GameObject glock17;
	public Animator glock;
	public ParticleSystem GlockFire,Glocksmoke;
	public GameObject browning;
	public Animator browninganim;
	public ParticleSystem browningFire,browningsmoke;
	public GameObject winchister94;
	public Animator win94anim;
	public ParticleSystem win94Fire,win94smoke;
	public GameObject SmithnWesson;
	public Animator Smith;
	public ParticleSystem SmithFire,Smithsmoke;
	public GameObject barret;
	public Animator barretanim;
	public ParticleSystem barretFire,barretsmoke;
	public GameObject winchister12;
	public Animator win12anim;
	public ParticleSystem win12Fire,win12smoke;
	public GameObject winchestersx3;
	public Animator winsx3anim;
	public ParticleSystem winsx3Fire,winsx3smoke;
	public GameObject ak47;
	public ParticleSystem ak47fire,ak47smoke;
	public GameObject ar15;
	public ParticleSystem ar15Fire,ar15smoke;
	public GameObject mossberg500;
	public ParticleSystem mossbergfire,mossbergsmoke;
	public Animator mossberganim;
	
	public GameObject target;
	public GameObject controller;
	
	public string[] types;
	public float[] delays;
	
	public float shotTime;
	public bool reloaded;
	
	private GameObject source=null;
	private GameObject source2=null;
	public AudioClip pumpclip,rifclip,machineclip,gunclip;
	private float sourceTime=0;
	
	/// <summary>
	/// Without an assigned controller, this looks up the object named Controller and, if target is
	/// unset, takes its target. types and delays refer to Controller's own arrays. Update runs once
	/// here so the animator flags are set before the first frame.
	/// </summary>
	void Awake() {
		if (controller==null) {
			controller=GameObject.Find("Controller");
			if (target==null) target=controller.GetComponent<Controller>().target;
		}
		types=controller.GetComponent<Controller>().types;
		delays=controller.GetComponent<Controller>().delays;
		character = GetComponent<Animator>();
		Update ();
	}

	/// <summary>
	/// Stops and destroys both the shot sound and the pump sound, leaving both fields null so later
	/// plays create fresh objects.
	/// </summary>
	public void CleanSound() {
		if (source!=null) {
			source.GetComponent<AudioSource>().Stop();
			Object.Destroy(source);
			source=null;
		}		
		if (source2!=null) {
			source2.GetComponent<AudioSource>().Stop();
			Object.Destroy(source2);
			source2=null;
		}		
	}

	void Update () {		
		// Reload is timed from when the last shot sound started: 0.45 s for Pump Gun and 0.1 s
		// otherwise. Pump Gun is checked even while the trigger is held, and pumps once as it
		// reloads.
		if (!Aimer.shoot || types[Controller.ngun]=="Pump Gun") { 
			if (Time.time>sourceTime+(types[Controller.ngun]=="Pump Gun"? 0.45f:0.1f)) { 
				if (types[Controller.ngun]=="Pump Gun" && !reloaded) playAudio2(pumpclip,1,false);
				reloaded=true;
			}
			if (source!=null) {
				// Guns numbered 7 and up play a looping clip, so their sound is cut 0.1 s after it
				// started once Aimer.shoot is false; other guns keep it for 0.6 s.
				if (Time.time>sourceTime+(Controller.ngun<7? 0.6f:0.1f)) {
					source.GetComponent<AudioSource>().Stop();
					Object.Destroy(source);
					source=null;
				}
			}
		}
		// Past step 120 no weapon fires and the target depth is no longer updated.
		if (Controller.step>120) return;

		if (glock17.activeInHierarchy) {
			character.SetBool("glock", true);
			// The Glock uses its own shoot flag as a latch: the frame after a shot clears it and
			// cannot fire, so it fires at most every other frame.
			if (!glock.GetBool("shoot")) {
				if (!reload()) {
					if (Input.GetKeyDown(KeyCode.Space) || Aimer.shoot) {
						character.SetBool("glockfire", true);
						glock.SetBool("shoot", true);
						GlockFire.Emit(1);
						Glocksmoke.Emit(5);
						shoot ();
					}
				}
			} else {
				glock.SetBool("shoot", false);
				character.SetBool("glockfire", false);
			}
		} else {
			character.SetBool("glock", false);
		}
		
		if (SmithnWesson.activeInHierarchy) {
			character.SetBool("smithandwesson", true);
			// Unlike the Glock, this and the later weapons raise their fire flags only on the
			// frame a shot happens and clear them on every other frame.
			if (!reload() && (Input.GetKeyDown(KeyCode.Space) || Aimer.shoot)) {
				character.SetBool("smithfire", true);
				Smith.SetBool("shoot", true);
				SmithFire.Emit(1);
				Smithsmoke.Emit(1);
				shoot ();
			} else {
				Smith.SetBool("shoot", false);
				character.SetBool("smithfire", false);
			}
		} else {
			character.SetBool("smithandwesson", false);
		}

		if (browning.activeInHierarchy) {
			character.SetBool("browning", true);
			if (!reload() && (Input.GetKeyDown(KeyCode.Space) || Aimer.shoot)) {
				character.SetBool("browningfire", true);
				browninganim.SetBool("shoot", true);
				browningFire.Emit(1);
				browningsmoke.Emit(5);
				shoot ();
			} else {
				browninganim.SetBool("shoot", false);
				character.SetBool("browningfire", false);
			}
		} else {
			character.SetBool("browning", false);
		}
	
		if (winchister94.activeInHierarchy) {
			character.SetBool("winchister94", true);
			if (!reload() && (Input.GetKeyDown(KeyCode.Space) || Aimer.shoot)) {
				character.SetBool("win94fire", true);
				win94anim.SetBool("shoot", true);
				win94Fire.Emit(1);
				win94smoke.Emit(5);
				shoot ();
			} else {
				win94anim.SetBool("shoot", false);
				character.SetBool("win94fire", false);
			}
		} else {
			character.SetBool("winchister94", false);
		}

		if (winchister12.activeInHierarchy) {
			character.SetBool("winchister12", true);
			if (!reload() && (Input.GetKeyDown(KeyCode.Space) || Aimer.shoot)) {
				character.SetBool("win12fire", true);
				win12anim.SetBool("shoot", true);
				win12Fire.Emit(1);
				win12smoke.Emit(1);
				shoot ();
			} else {
				win12anim.SetBool("shoot", false);
				character.SetBool("win12fire", false);
			}
		} else {
			character.SetBool("winchister12", false);
		}

		if (mossberg500.activeInHierarchy) {
			character.SetBool("mossberg500", true);
			if (!reload() && (Input.GetKeyDown(KeyCode.Space) || Aimer.shoot)) {
				character.SetBool("mossbergfire", true);
				mossberganim.SetBool("shoot", true);
				mossbergfire.Emit(1);
				mossbergsmoke.Emit(5);
				shoot ();
			} else {
				mossberganim.SetBool("shoot", false);
				character.SetBool("mossbergfire", false);
			}
		} else {
			character.SetBool("mossberg500", false);
		}
		
		// ar15, winchestersx3, ak47 and barret have no weapon animator, only the character's fire
		// flag and particles.
		if (ar15.activeInHierarchy) {
			character.SetBool("ar15", true);
			if (!reload() && (Input.GetKeyDown(KeyCode.Space) || Aimer.shoot)) {
				character.SetBool("ar15fire", true);
				ar15Fire.Emit(1);
				ar15smoke.Emit(1);
				shoot ();
			} else {
				character.SetBool("ar15fire", false);
			}
		} else {
			character.SetBool("ar15", false);
		}
		
		if (winchestersx3.activeInHierarchy) {
			character.SetBool("winchestersx3", true);
			if (!reload() && (Input.GetKeyDown(KeyCode.Space) || Aimer.shoot)) {
				character.SetBool("winsx3fire", true);
				winsx3Fire.Emit(1);
				winsx3smoke.Emit(1);
				shoot ();
			} else {
				character.SetBool("winsx3fire", false);
			}
		} else {
			character.SetBool("winchestersx3", false);
		}
		
		if (ak47.activeInHierarchy) {
			character.SetBool("ak47", true);
			if (!reload() && (Input.GetKeyDown(KeyCode.Space) || Aimer.shoot)) {
				character.SetBool("ak47fire", true);
				ak47fire.Emit(1);
				ak47smoke.Emit(1);
				shoot ();
			} else {
				character.SetBool("ak47fire", false);
			}
		} else {
			character.SetBool("ak47", false);
		}

		if (barret.activeInHierarchy) {
			character.SetBool("barret", true);
			if (!reload() && (Input.GetKeyDown(KeyCode.Space) || Aimer.shoot)) {
				character.SetBool("barretfire", true);
				barretFire.Emit(1);
				barretsmoke.Emit(1);
				shoot ();
			} else {
				character.SetBool("barretfire", false);
			}
		} else {
			character.SetBool("barret", false);
		}


		// Keeps the target one unit in front of the clays' depth: at level 5 clays sit at z 70 and
		// the target at 69.
		target.transform.position=new Vector3(target.transform.position.x,target.transform.position.y,60+Controller.level*2-1f);
	}

	
	/// <summary>
	/// Each call costs one round and clears reloaded, which blocks a Semi-Automatic and lets Update
	/// play the pump sound for a Pump Gun. ngun 3 and 5 use the gun clip, 7 and up the looping
	/// machine clip, and the rest the rifle clip.
	/// </summary>
	public void shoot () {
		Controller.amuleft--;
		shotTime=Time.time;
		reloaded=false;
		if (Controller.ngun==3 || Controller.ngun==5) playAudio(gunclip,0.7f,false);
		else
		if (Controller.ngun>=7) playAudio(machineclip,0.7f,true); else playAudio(rifclip,0.7f,false);
		// Scans the first nbird+2 slots of fbirds, so the array must be at least that long; empty
		// slots and dead clays are skipped.
		for(int i=0;i<Controller.nbird+2;i++) {
			GameObject go=Controller.fbirds[i];
			if (go!=null && go.GetComponent<clay>().onTarget && !go.GetComponent<clay>().dead) {
				go.GetComponent<clay>().explode(true);
				Controller.clayTime=Time.time;
				Controller.claywon++;
				// Score per hit is 10 plus 5 per type, so a type 3 clay gives 25.
				Controller.score+=10+go.GetComponent<clay>().type*5;
				controller.GetComponent<Controller>().setText3("BIRDS "+Controller.claywon+"/"+Controller.claydone);
				controller.GetComponent<Controller>().setText4("SCORE "+Controller.score);
			}
		}
	}
	
	/// <summary>
	/// Returns true while the weapon may not fire. A Semi-Automatic stays blocked until Update sets
	/// reloaded, which needs Aimer.shoot to be false. Every weapon is also blocked for half its
	/// delay after the last shot: a delay of 0.4 blocks for 0.2 s. Any other type, MACHINE GUN
	/// included, can fire once that time passes.
	/// </summary>
	public bool reload() {
		if ((types[Controller.ngun].Equals("Semi-Automatic")) && !reloaded) return true;
		if ((Time.time-shotTime)<delays[Controller.ngun]/2) return true;
		if ((types[Controller.ngun].Equals("MACHINE GUN")) && !reloaded) return false;
		return false;
	}
	
	/// <summary>
	/// A new shot sound starts only when none exists or the last one has finished, so rapid shots
	/// do not stack. sourceTime is stamped only then, and Update's reload and cut-off timers count
	/// from that moment. With sound effects off, sourceTime never moves, so those timers pass at
	/// once.
	/// </summary>
	void playAudio(AudioClip clip, float volume, bool loop){
		if (Controller.soundfx) {
			if ((source==null) || (!source.GetComponent<AudioSource>().isPlaying)) {
				GameObject newso = new GameObject ("audio");
				AudioSource newsource = newso.AddComponent<AudioSource> ();
				newsource.clip = clip;
				newsource.volume = volume;
				newsource.loop=loop;
				newsource.Play ();
			
				source = newso;
				sourceTime=Time.time;
			}
		}
	}

	/// <summary>
	/// The pump sound gets its own object so it never cuts the shot sound; any previous pump sound
	/// is replaced.
	/// </summary>
	void playAudio2(AudioClip clip, float volume, bool loop) {
		if (Controller.soundfx) {
			if (source2 != null) {
				Object.Destroy (source2);
				source2=null;
			}
			
			GameObject newso = new GameObject ("audiopump");
			AudioSource newsource = newso.AddComponent<AudioSource> ();
			newsource.clip = clip;
			newsource.volume = volume;
			newsource.loop=loop;
			newsource.Play ();
			
			source2 = newso;
		}
	}
}
