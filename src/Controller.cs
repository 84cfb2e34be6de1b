/*
 * Runs the game as a state machine on the static step field: 1000 is the main menu, 110 the level
 * intro, 120 the between-level menu, 130 the instructions, 1 play, 100 gun selection, and 150 the
 * level end, which resolves to 151 (cleared) or 152 (failed). SetStep performs the entry work for
 * each step. Update spawns birds during play and scrolls the gun list. OnGUI draws ammo and gun
 * cards and moves timed steps on once stepTime is old enough. Static counters such as step, level
 * and amuleft are shared with other components. Interstitial ads, purchases, the stored hiscore
 * and the leaderboard are also handled here.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using GoogleMobileAds.Api;

using System;
using System.Security.Cryptography;

using GooglePlayGames;
using UnityEngine.SocialPlatforms;

using Random = UnityEngine.Random;

public class Controller : MonoBehaviour {
	
	/// <summary>
	/// One flag per gun, 1 when owned; index 0 is always set, and the others come from PlayerPrefs
	/// keys "N.g".
	/// </summary>
	public int[] iguns;

	public GameObject[] guns;

	public Texture[] backs;
	public string[] prices;
	public string[] types;
	public float[] delays;

	public GameObject[] birds;
	public AudioClip[] bsounds;
	public GameObject plane;
	
	public static int nclay, ngun;
	public static int level;
	public static int step;
	public static float clayTime, stepTime;
	
	public Camera mainCamera;
	public Camera gunCamera;
	
	public Texture frame1;

	public GameObject text1, text2, text3, text4;
  
	/// <summary>
	/// Fractional bird count that grows 0.75 per level; claytotal is its floor.
	/// </summary>
	public static float claytot;
	public static int claytotal, claydone, claywon, clayobject, score;
	public int hiscore;
	public AudioClip clayclip;
	private GameObject source;
	
	private string interId;
	private InterstitialAd interstitial;
	private bool interLoaded;
	private int interFault;
	
	public GameObject player, target;  
	public GameObject menuMain;
	 
	private Purchaser purchaser;
	/// <summary>
	/// Time of the last leaderboard opening, used to allow at most one every 3 seconds.
	/// </summary>
	private float st;
	
	public GameObject exit, midui;
	public Texture gexit, gtype, gfreq, gammu;
	public Texture[] gbul, gbuy;
	public Texture gselect, gwide;
	public GUISkin skin;
	public string[] gnames;
	public int[] ammus;
	/// <summary>
	/// Shots left in the current level; OnGUI draws one icon per 5 shots.
	/// </summary>
	public static int amuleft;
	public GameObject insui;
	public GameObject arma, armaPrefab;
	
	public static int nbird;
    public int nb;
    /// <summary>
    /// Fifty slots for live birds; a spawned bird takes the first free slot, and that index is
    /// stored in its clay.rank.
    /// </summary>
    public static GameObject[] fbirds;
	
	public int bsound;
	/// <summary>
	/// Bird sound objects, filled from index 1 upward by playBirdSound and emptied by cleanBirds.
	/// </summary>
	private GameObject[] bsnds;
	
	public static bool soundfx;
	
	/// <summary>
	/// The slot arrays must exist before newGame, because newGame calls cleanBirds on them.
	/// </summary>
	void Awake(){
	   
		fbirds = new GameObject[50];
		bsnds = new GameObject[250];
		for (int i=0; i<50; i++) {	
		  fbirds[i] = null;
		}
		for (int i=0; i<250; i++) {	
		  bsnds[i] = null;
		}
		
		interId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		
		setBoughtGun();

		hiscore = PlayerPrefs.GetInt("hiscore", 0);
		soundfx = PlayerPrefs.GetInt("soundfx", 1)==1;
		newGame();
		purchaser = GameObject.Find("Purchaser").GetComponent<Purchaser>();
    }
	
	/// <summary>
	/// Activates the Play Games platform and signs in; the result is only logged.
	/// </summary>
	void Start () {

		PlayGamesPlatform.DebugLogEnabled = true;
	    PlayGamesPlatform.Activate();
	    Social.localUser.Authenticate((bool success) => {
		    Debug.Log("social auth:"+success);
	    });
	}
	
	public void loadInter() {

        Debug.Log("__________________loadAd");

        // Stays false until OnAdLoaded fires for the new ad.
        interLoaded = false;
        // A fresh ad object replaces the old one on each call. Its handlers chain further loads: a
        // close starts a new load, and a failure retries.
        if (interstitial != null) interstitial.Destroy();
        interstitial = new InterstitialAd(interId);
        interstitial.OnAdFailedToLoad += InterOnAdFailedToLoad;
        interstitial.OnAdLoaded += InterOnAdLoaded;
        interstitial.OnAdClosed += InterOnAdClosed;

        interstitial.LoadAd(new AdRequest.Builder().Build());
    }
	void InterOnAdClosed(object sender, EventArgs e) {
        Debug.Log("_________________interClosed");

	    loadInter();
    }
	
	void InterOnAdLoaded(object sender, EventArgs e) {
        Debug.Log("_________________interLoaded");

		interFault = 0;
		interLoaded = true;
    }

    /// <summary>
    /// Retries stop after 10 failures in a row; a successful load resets the count.
    /// </summary>
    void InterOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e) {
        Debug.Log("__________________interFailedToLoad");

		interFault++;
	    if (interFault<=10)
		   loadInter();
    }
	
	/// <summary>
	/// Each regain of focus starts a new load, replacing any ad already loaded.
	/// </summary>
	void OnApplicationFocus(bool hasFocus) {
        if (hasFocus)
            loadInter();
    }
	
	/// <summary>
	/// Returns to the main menu with fresh counters. The first level intro then adds 0.75 to 24.5,
	/// so claytotal is 25 and clayobject becomes 5.
	/// </summary>
	void newGame(){
		cleanBirds();
		SetBack(1); 
		exit.SetActive(false);
		player.SetActive(false);
		target.SetActive(false); 
		setText4("");
		clayTime = Time.time;
		nclay = 0; 
		claytot = 24.5f;
		clayobject = 4; 
		claydone = 0;
		score = 0;
		level = 0;
		SetStep(1000);
	}

	public void cleanBirds(){
	   for (int i=0; i<50; i++) {	
		  GameObject go = fbirds[i];
		  if (go!=null){
			 Destroy(go);
	      }  
		  fbirds[i] = null;
		}
		for (int i=0; i<250; i++) {	
		  GameObject go = bsnds[i];
		  if (go!=null){
			 Destroy(go);
	      }  
		  bsnds[i] = null;
		}
		bsound = 0;
	}	
	
	/// <summary>
	/// Moves from the main menu to the level intro, which raises level.
	/// </summary>
	public void mainStart(){
		Debug.Log("mainStart");
		menuMain.SetActive(false);
		exit.SetActive(false);
		SetStep(110);
	}
	
	/// <summary>
	/// In gun selection this goes back to the between-level menu by setting step directly, so the
	/// ad and player activation in SetStep(120) are skipped. Otherwise it ends the game, saving the
	/// hiscore first.
	/// </summary>
	public void mainExit(){
	   if (step==100){
		 gunCamera.gameObject.SetActive(false); 
		 mainCamera.gameObject.SetActive(true);
		 setText1("");setText2("");
		   
		 midui.SetActive(true);
		 exit.SetActive(false);
		 step = 120;
		}else {
		   if (score >= hiscore){
			  setText2("NEW HISCORE");
		      hiscore = score;
              Social.ReportScore(score, GPGSIds.leaderboard_best_hunters, (bool success) => {
		      });	
		      PlayerPrefs.SetInt("hiscore",hiscore);
		   }
 	       newGame();
		} 
	}

	public void mainLeader(){
		if (Time.time > st + 3f){
		   Debug.Log("mainLeader");
		   Social.ShowLeaderboardUI();
		   st = Time.time;
		}
	}

	public void mainFull(){
		purchaser.BuyProductID("full.version.gb");
	}
	
	public void mainRestore(){
		purchaser.RestorePurchases();
	}
	
	/// <summary>
	/// Shows the instructions only once, on level 1, counted in PlayerPrefs "ins". Step 130 hands
	/// over to play after 4 seconds in OnGUI.
	/// </summary>
	public void midNext(){
		midui.SetActive(false);
		int ins = PlayerPrefs.GetInt("ins",0);
		if (level==1 && ins<1){
		   PlayerPrefs.SetInt("ins",ins+1);
		   insui.SetActive(true);
		   stepTime = Time.time;
	    
           step = 130;
		} else {
		
		   SetStep(1);
	    }
	}
	
	public void miGun(){
		midui.SetActive(false);
		SetStep(100);
	}
	
    void Update () {
		nb = nbird;
		if (Input.GetKeyDown(KeyCode.Escape)) Application.Quit();  
		if (step==1){
            // Running out of ammo ends the level, and no bird spawns after it.
            if (amuleft<=0){
              SetStep(150);   
              return;
            }
            // Each frame a bird spawns with chance 1 in 3*ak, or always when none are alive. For
            // example, level 10 gives ak 80, so 1 in 240; ak stops at 50 from level 25 on.
            int ak = 100-level*2; 
            ak = ak>50 ? ak : 50;
            if(Random.Range(0,ak*3)==1 || nbird==0){
                // Once all claytotal birds have been spawned, the next spawn attempt ends the
                // level.
                if (claydone<claytotal){
					claydone++;
                    nbird++;
					float force1 = Random.Range(8, 18) * 100 + level * 5;
					float force2 = Random.Range(6, 16) * 85;

					// Spawn depth grows 2 per level and is capped at 230; level 5 gives 70.
					float he = 60+level*2;
					he = he<230 ? he : 230;
					float angle = Random.Range(-6, 10);

					nclay++;

					int k = Random.Range(0,8);
					// Range(0,8)<=4 holds for 5 of 8 values, so most birds use the level's
					// species: (level-1)%8 maps both level 1 and level 9 to 0.
					if (Random.Range(0,8)<=4) k=(level-1)%8;
					
					// A way of -1 starts the bird at x=110 instead of -90.
					int rs = Random.Range(0,10)>=5 ? 1 : -1;
					
					GameObject bird = Instantiate(birds[k], new Vector3(-90+(rs==-1?200:0), Random.Range(-5f, 42f), he), transform.rotation);
					float s = Random.Range(0.6f, 1.1f);
						bird.transform.localScale *= s;
					clay cl = bird.GetComponent<clay>();
						cl.type = k;
						cl.scale = s;
						cl.way = rs;
						
					setText3("Birds "+claywon+"/"+claydone);
					
					Debug.Log("force:"+force1+"  "+force2+"  "+he);

                    playBirdSound(bsounds[k],0.4f,false);	

                    // Only the first nbird+2 slots are searched; if none is free, the bird is not
                    // recorded and its rank is left as it was.
                    for (int i=0; i<nbird+2; i++) {
					   if (fbirds[i]==null){
						   fbirds[i] = bird;
						   cl.rank = i;
						   break;
						}
					}
				}else{
				   SetStep(150);
				}
            }
        }
		
		if (step==100){
		   List<Touch> ts = new List<Touch>(Input.touches);
		   if (ts.Count>0){
             Touch t = ts [0];
			 float dy = 0.0f;
			 if (t.phase == TouchPhase.Moved){
                 // Get movement of the finger since last frame
                 dy = -t.deltaPosition.y / (Screen.height/24);
             }
				
             // Move object across XY plane
             gunCamera.transform.position = new Vector3(gunCamera.transform.position.x, gunCamera.transform.position.y +dy, gunCamera.transform.position.z);
			}

		}
		
	}

	void OnGUI () {
		GUI.skin = skin;
   	    if (step==1){
		  // Icons are worth 5 shots each, with 18 per row on two rows; vb picks a partial icon
		  // gbul[vb-1]. For example, 97 shots gives va 19 and vb 2: 18 full icons, then 1 full
		  // icon and gbul[1] on the second row.
		  int va = amuleft / 5;
		  int vb = amuleft % 5;
          int va1 = va>18 ? 18 : va;
		  int va2 = va-18;
		      va2 = va2>0 ? va2 : 0;
          for (int i=0; i<va1; i++) {
			 GUI.DrawTexture(new Rect(Screen.width *0.005f + Screen.width *0.98f*0.052631578f * i, Screen.height *0.065f, Screen.width *0.99f*0.076923076f, Screen.width *0.95f*0.036363636f), gbul[4]);
		  }
		  // The partial icon goes on the first row only while that row has room, that is va<=17.
		  if (vb>0 && va<=17){
		     GUI.DrawTexture(new Rect(Screen.width *0.005f + Screen.width *0.98f*0.052631578f * va1, Screen.height *0.065f, Screen.width *0.99f*0.076923076f, Screen.width *0.95f*0.036363636f), gbul[vb-1]);
		  }

          for (int i=0; i<va2; i++) {
			 GUI.DrawTexture(new Rect(Screen.width *0.005f + Screen.width *0.98f*0.052631578f * i, Screen.height *0.11f, Screen.width *0.99f*0.076923076f, Screen.width *0.95f*0.036363636f), gbul[4]);
		  }
		  if (vb>0 && va>=18){
		     GUI.DrawTexture(new Rect(Screen.width *0.005f + Screen.width *0.98f*0.052631578f * va2, Screen.height *0.11f, Screen.width *0.99f*0.076923076f, Screen.width *0.95f*0.036363636f), gbul[vb-1]);
		  }
		
		}
		
		if (step==100){
		   // k scales offsets laid out for an 800-pixel-tall screen.
		   float k = Screen.height/800f;
		   for (int i=0; i<10; i++) {
		      // Each gun card is anchored 10 world units below the previous one and projected
		      // through gunCamera, so scrolling the camera scrolls the cards. GUI y runs downward,
		      // hence the negated screen y.
		      Vector3 point = new Vector3(-1000, -i*10, 10);
              Vector3 screenPos = gunCamera.WorldToScreenPoint(point);
            
            Debug.Log(screenPos.x +" "+ screenPos.y+"  "+(Screen.width * 0.1f)+"  "+(-(screenPos.y - 200*k ))+"  "+(Screen.width * 0.8f)+"  "+ (500*k));
            GUI.DrawTexture(new Rect(Screen.width * 0.0f, -(screenPos.y - 520*k ), Screen.width * 1f, 820*k), frame1);
            // Only the first card carries the exit button.
            if (i==0 && GUI.Button(new Rect(Screen.width * 0.05f, -(screenPos.y - 560 *k), Screen.width * 0.15f, Screen.width * 0.03f), gexit)){
		 	    gunCamera.gameObject.SetActive(false); 
		        mainCamera.gameObject.SetActive(true);
		        setText1("");setText2("");
		   
		        midui.SetActive(true);
		        exit.SetActive(false);
		        step = 120;
		    }

            skin.label.fontSize = (int) Mathf.Floor(Screen.width / 35);
		    GUI.Label(new Rect(Screen.width * 0.1f, -(screenPos.y - 950 *k ), Screen.width * 0.7f, Screen.width * 0.1f*k), gnames[i]);
            skin.label.fontSize = (int) Mathf.Floor(Screen.width / 45);

            GUI.Label(new Rect(Screen.width * 0.1f, -(screenPos.y - 995 *k), Screen.width * 0.7f, Screen.width * 0.1f * k), "type: "+types[i]);
            GUI.Label(new Rect(Screen.width * 0.1f, -(screenPos.y - 1030 *k), Screen.width * 0.7f, Screen.width * 0.1f * k), "fire delay: "+delays[i]/2+" sec");
            

            GUI.Label(new Rect(Screen.width * 0.1f, -(screenPos.y - 1065 *k), Screen.width * 0.7f, Screen.width * 0.1f * k), "ammunitions:");
		    int vaa = ammus[i] / 5;
		    int vaa1 = vaa>18 ? 18 : vaa;
		    int vaa2 = vaa-18;
		        vaa2 = vaa2>0 ? vaa2 : 0;
		    for (int j=0; j<vaa1; j++) {
			   GUI.DrawTexture(new Rect(Screen.width *0.067f + Screen.width *0.84f*0.055555556f * j, -(screenPos.y - 1100 *k), Screen.width *0.94f*0.076923076f, Screen.width *0.9f*0.0363636f), gbul[4]);
		    }
		    for (int j=0; j<vaa2; j++) {
			   GUI.DrawTexture(new Rect(Screen.width *0.067f + Screen.width *0.84f*0.055555556f * j, -(screenPos.y - 1140 *k), Screen.width *0.94f*0.076923076f, Screen.width *0.9f*0.0363636f), gbul[4]);
		    }
		
            // Selecting a gun replaces the gun object with a fresh prefab, hides all ten models,
            // shows the chosen one (gun 0 keeps the prefab's default) and loads its ammo.
            if (iguns[i]==1 || i==0)
            if (GUI.Button(new Rect(Screen.width * 0.35f, -(screenPos.y - 900 *k), Screen.width * 0.3f, Screen.width * 0.034f), gselect)){
          	   gunCamera.gameObject.SetActive(false); 
		       mainCamera.gameObject.SetActive(true);
		       setText1("");setText2("");
		   
		       midui.SetActive(true);
		       exit.SetActive(false);
		       step = 120;
		       
		       ngun = i;

			    Destroy(arma);
				arma = Instantiate(armaPrefab, new Vector3(0.55f, -2.9f, -20), Quaternion.Euler(new Vector3(0f, -8.400001f, 0f)));
				// SetStep(150) finds the gun by this name.
				arma.name = "armaPrefab";
				guns = arma.GetComponent<Aimer>().guns;
				player = arma;
               if (ngun !=0){
				  for (int t=0; t<10; t++) {
				     guns[t].SetActive(false);
				  }
		          guns[ngun].SetActive(true);
		       }
		       amuleft = ammus[ngun];
		    }
            if (iguns[i]==0 && i>0)
            if (GUI.Button(new Rect(Screen.width * 0.35f, -(screenPos.y - 900 *k), Screen.width * 0.3f, Screen.width * 0.034f), gbuy[i-1])){
			   Debug.Log((i+1)+".gb");
			   purchaser.BuyProductID((i+1)+".gb");
		    }

			  
		    
  		  }
        }

		// These timed transitions run once, because SetStep changes step.
		if (step==110 && Time.time>stepTime+3){
		   setText1("");setText2("");setText3("birds 0/0");
		   SetStep(120);
		}
		if (step==130 &&Time.time>stepTime+4){
		   SetStep(1);
		}
		
		if (step==151 && Time.time>stepTime+3){
		   setText1("");setText2("");
		   SetStep(110);
		}
		if (step==152 && Time.time>stepTime+3){
		   newGame();
		}
	    if (step==1000){
		   setText1("");setText2("");setText3("");
		   setText4("hiscore "+hiscore);
		   menuMain.SetActive(true);
		}
	}
	
	/// <summary>
	/// Backgrounds cycle every 10 levels: level 1 uses index 0, and level 11 also uses 0.
	/// </summary>
	void SetBack(int level){
	   int l = level-1;
	   if (l>=10) l = l % 10;
	   plane.GetComponent<Renderer>().material.mainTexture = backs[l];
	}
	
	/// <summary>
	/// The blocks run in order against the updated step, so 150 switches to 151 or 152 and that
	/// block's entry work runs in the same call.
	/// </summary>
	void SetStep(int s){
		step = s;
		if (step==0){
		   gunCamera.gameObject.SetActive(false); 
		   mainCamera.gameObject.SetActive(true);
		}
		if (step==1){
		   insui.SetActive(false);
		   exit.SetActive(true);setText3("BIRDS 0/0");setText4("SCORE "+score);
		   // Ammo is at least claytotal+5: a gun with 20 rounds gets 30 when 25 birds will come.
		   amuleft = ammus[ngun];
		   if (amuleft < claytotal+5)
		      amuleft = claytotal+5;
		}
		if (step==100){
		   exit.SetActive(false);
		   setText1(""); setText2(""); setText3("");setText4("");
		   gunCamera.gameObject.SetActive(true); 
		   mainCamera.gameObject.SetActive(false);
		}
		if (step==110){
		   level++;
		   
		   SetBack(level);
		   
		   claytot += 0.75f;
		   claytot = claytot<=245 ? claytot : 245;
		   claytotal = (int)Mathf.Floor(claytot);
		   // The goal rises by one per level while it stays below claytotal-3.
		   clayobject = clayobject<claytotal-3 ? clayobject+1 : clayobject;
		   claydone = 0;claywon = 0;
		   setText1("LEVEL "+(level<10?"0":"")+level); 
		   setText2("SHOOT "+clayobject+" BIRDS OUT OF "+claytotal); 
		   stepTime = Time.time;
		   amuleft = ammus[ngun];
		   nbird = 0;
		}
		if (step==150){  
		   cleanBirds();
		   GameObject.Find("armaPrefab").GetComponent<shoott>().CleanSound();
		   Aimer.shoot = false;
		   if (claywon >= clayobject){ 
		     step = 151;  
		   } else { 
		     step = 152; 
		   }
		}
		if (step==151){
		   // Bonus is 25 plus 25 per bird above the goal: 7 hits against a goal of 5 give 75.
		   int sc =  25 + (claywon - clayobject)*25;
		   setText1("LEVEL CLEARED"); 
		   setText2("BONUS +"+sc);
		   score +=sc;
		   setText4("SCORE "+score);
		   stepTime = Time.time;
		}
		if (step==152){
		   setText1("LEVEL FAILED"); 
		   if (score >= hiscore){
			  setText2("NEW HISCORE");
		      hiscore = score;
              Social.ReportScore(score, GPGSIds.leaderboard_best_hunters, (bool success) => {
		      });	
		      PlayerPrefs.SetInt("hiscore",hiscore);
		   }
		   stepTime = Time.time;
		}
		if (step==200){
		   gunCamera.gameObject.SetActive(false); 
		   mainCamera.gameObject.SetActive(false);
		}
	    if (step==120){
		   exit.SetActive(false);
		   target.SetActive(true);
		   player.SetActive(true);
		   setText1(""); setText2("");
		   
		   midui.SetActive(true);
		   // The interstitial is shown at the between-level menu unless the "g.fv" flag marks the
		   // full version.
		   if (PlayerPrefs.GetInt("g.fv",0)==0){
             if (interstitial != null && interstitial.IsLoaded()) {
              interstitial.Show();
              }	
		   }
		}
		
	}

	/// <summary>
	/// An empty string both clears and hides the text; the same holds for setText2 to setText4.
	/// </summary>
	public void setText1(string text){
		text1.GetComponent<Text>().text = text;
		text1.SetActive(text!="");
	}

	public void setText2(string text){
		text2.GetComponent<Text>().text = text;
		text2.SetActive(text!="");
	}
	
	public void setText3(string text){
		text3.GetComponent<Text>().text = text;
		text3.SetActive(text!="");
	}
	
	public void setText4(string text){
		text4.GetComponent<Text>().text = text;
		text4.SetActive(text!="");
	}


	/// <summary>
	/// Only one such sound exists at a time; starting one destroys the last.
	/// </summary>
	private void playAudio(AudioClip clip, float volume, bool loop){
	    if (Controller.soundfx){
		  if (source != null){
		     Destroy(source);
		     source = null;
		   }
  
		   GameObject child = new GameObject("audio");
		   AudioSource asource = child.AddComponent<AudioSource> ();
		   asource.clip = clip;
		   asource.volume = volume;
		   asource.loop = loop;
		   asource.Play ();		

		   source = child;
	    }	
	}

	private void playBirdSound(AudioClip clip, float volume, bool loop){
	    if (soundfx){
		   GameObject child = new GameObject("audio");
		   AudioSource asource = child.AddComponent<AudioSource> ();
		      asource.clip = clip;
		      asource.volume = volume;
		      asource.loop = loop;
		      asource.Play ();		
			  
			  bsound+=1;  
			  // The index is raised before storing, so slot 0 stays empty; the objects live until
			  // cleanBirds.
			  bsnds[bsound] = child;
		}	
	}
	
	/// <summary>
	/// Only the first character is read: "2.gb" gives index 1, and "10.gb" reads "1", so 0, which
	/// is remapped to 9.
	/// </summary>
	public void boughtGun(string id){
	   string s = id.Substring(0,1);
	   int n = int.Parse(s)-1;
       if (n==0) n=9;
	   
	   PlayerPrefs.SetInt((n)+".g",1);
	   iguns[n] = 1;
	}
	
    public void setBoughtGun(){
	   for (int i=0; i<=9; i++) {
          if (i==0 || PlayerPrefs.GetInt((i)+".g",0)==1){
		     iguns[i] = 1;
          } 
      }	
	}
	
	public void boughtFullVersion(){
	   PlayerPrefs.SetInt("g.fv",1);
	}
}
