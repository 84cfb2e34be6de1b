// The engine's part of the start: builds the objects that the game's scene holds, with the names
// that the scripts look up and the public fields that they read. Art and sound are blank
// placeholders that carry a name only.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scene {
	static readonly string[] gunChildren = { "winchister12", "mossberg500", "winchister94", "glock17", "browning", "SmithnWesson", "winchestersx3", "ak47", "ar15", "barret" };

	/// <summary>Empties the engine and builds the scene afresh; the first frame wakes it.</summary>
	public static Controller Load() {
		Engine.Reset();
		Controller c = new GameObject("Controller").AddComponent<Controller>();
		new GameObject("Purchaser").AddComponent<Purchaser>();
		// The prefabs sit under an inactive holder, so nothing wakes, finds or runs them.
		GameObject prefabs = new GameObject("prefabs");
		prefabs.SetActive(false);

		c.iguns = new int[10];
		c.gnames = new[] { "WINCHESTER M12", "MOSSBERG 500", "WINCHESTER 94", "GLOCK 17", "BROWNING", "SMITH & WESSON", "WINCHESTER SX3", "AK-47", "AR-15", "BARRETT" };
		c.types = new[] { "Shotgun", "Pump Gun", "Lever Action", "Semi-Automatic", "Semi-Automatic", "Revolver", "Semi-Automatic", "MACHINE GUN", "MACHINE GUN", "Semi-Automatic" };
		c.delays = new[] { 1.0f, 0.9f, 0.8f, 0.6f, 0.6f, 0.7f, 0.5f, 0.2f, 0.2f, 0.4f };
		c.ammus = new[] { 30, 35, 40, 45, 50, 55, 60, 75, 85, 90 };

		// The target and the birds' radii let a bird flying through the aim touch it for a few frames.
		c.target = new GameObject("target");
		c.target.AddComponent<SphereCollider>().radius = 1.5f;
		c.birds = new GameObject[8];
		c.bsounds = new AudioClip[8];
		for (int i=0; i<8; i++) {
			c.birds[i] = Child("bird"+i, prefabs);
			c.birds[i].AddComponent<clay>().explosion = Clip("explosion");
			c.birds[i].AddComponent<Animator>();
			GameObject body = Child("body", c.birds[i]);
			body.AddComponent<SphereCollider>().radius = 0.5f;
			body.AddComponent<clayCollider>();
			c.bsounds[i] = Clip("bird"+i);
		}

		c.player = c.arma = Player();
		c.armaPrefab = Player();
		c.armaPrefab.transform.parent = prefabs.transform;

		c.plane = new GameObject("plane");
		c.plane.AddComponent<Renderer>();
		c.backs = Textures("back", 10);
		c.mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		// Gun 0's page begins at the top of the screen, and each page below it is one screen
		// height further down.
		c.gunCamera = new GameObject("Gun Camera").AddComponent<Camera>();
		c.gunCamera.transform.position = new Vector3(0, -1.46f, 1.55f);
		c.gunCamera.gameObject.SetActive(false);
		for (int i=0; i<10; i++) {
			GameObject shown = new GameObject("display "+gunChildren[i]);
			shown.transform.position = new Vector3(0, -i*10, 12);
			shown.AddComponent<GunRotation>();
		}

		c.text1 = Text("text1");
		c.text2 = Text("text2");
		c.text3 = Text("text3");
		c.text4 = Text("text4");
		c.menuMain = new GameObject("Menu");
		Button("Start", c.menuMain, c.mainStart);
		Button("Leaderboard", c.menuMain, c.mainLeader);
		Button("Full", c.menuMain, c.mainFull);
		Button("Restore", c.menuMain, c.mainRestore);
		c.midui = new GameObject("Panel");
		Button("Next", c.midui, c.midNext);
		Button("Gun", c.midui, c.miGun);
		c.insui = new GameObject("Instructions");
		GameObject help = Child("help", c.insui);
		help.AddComponent<Text>().text = "instructions";
		c.midui.SetActive(false);
		c.insui.SetActive(false);
		c.exit = Button("Exit", null, c.mainExit);

		c.frame1 = Textures("frame1", 1)[0];
		c.gexit = Textures("gexit", 1)[0];
		c.gselect = Textures("gselect", 1)[0];
		c.gtype = Textures("gtype", 1)[0];
		c.gfreq = Textures("gfreq", 1)[0];
		c.gammu = Textures("gammu", 1)[0];
		c.gwide = Textures("gwide", 1)[0];
		c.gbul = Textures("gbul", 5);
		c.gbuy = Textures("gbuy", 9);
		c.skin = new GUISkin();
		c.clayclip = Clip("clay");
		return c;
	}

	/// <summary>The player, for the scene and for the prefab: gun 0 in hand and the other nine put away.</summary>
	static GameObject Player() {
		GameObject root = new GameObject("armaPrefab");
		root.transform.position = new Vector3(0.55f, -2.9f, -20);
		root.transform.eulerAngles = new Vector3(0f, -8.400001f, 0f);
		root.AddComponent<Animator>();
		shoott s = root.AddComponent<shoott>();
		GameObject[] g = root.AddComponent<Aimer>().guns = new GameObject[10];
		s.winchister12 = g[0] = Gun(root, 0, out s.win12anim, out s.win12Fire, out s.win12smoke);
		s.mossberg500 = g[1] = Gun(root, 1, out s.mossberganim, out s.mossbergfire, out s.mossbergsmoke);
		s.winchister94 = g[2] = Gun(root, 2, out s.win94anim, out s.win94Fire, out s.win94smoke);
		s.glock17 = g[3] = Gun(root, 3, out s.glock, out s.GlockFire, out s.Glocksmoke);
		s.browning = g[4] = Gun(root, 4, out s.browninganim, out s.browningFire, out s.browningsmoke);
		s.SmithnWesson = g[5] = Gun(root, 5, out s.Smith, out s.SmithFire, out s.Smithsmoke);
		s.winchestersx3 = g[6] = Gun(root, 6, out s.winsx3anim, out s.winsx3Fire, out s.winsx3smoke);
		s.ak47 = g[7] = Gun(root, 7, out _, out s.ak47fire, out s.ak47smoke);
		s.ar15 = g[8] = Gun(root, 8, out _, out s.ar15Fire, out s.ar15smoke);
		s.barret = g[9] = Gun(root, 9, out s.barretanim, out s.barretFire, out s.barretsmoke);
		s.pumpclip = Clip("pump");
		s.rifclip = Clip("rifle");
		s.machineclip = Clip("machine");
		s.gunclip = Clip("gun");
		return root;
	}

	static GameObject Gun(GameObject player, int index, out Animator anim, out ParticleSystem fire, out ParticleSystem smoke) {
		GameObject gun = Child(gunChildren[index], player);
		gun.SetActive(index==0);
		anim = gun.AddComponent<Animator>();
		fire = gun.AddComponent<ParticleSystem>();
		smoke = gun.AddComponent<ParticleSystem>();
		return gun;
	}

	static GameObject Child(string name, GameObject parent) {
		GameObject o = new GameObject(name);
		o.transform.parent = parent == null ? null : parent.transform;
		return o;
	}

	static GameObject Text(string name) {
		GameObject o = new GameObject(name);
		o.AddComponent<Text>();
		return o;
	}

	static GameObject Button(string name, GameObject panel, UnityAction call) {
		GameObject o = Child(name, panel);
		o.AddComponent<Button>().onClick.AddListener(call);
		return o;
	}

	static Texture[] Textures(string name, int count) {
		Texture[] textures = new Texture[count];
		for (int i=0; i<count; i++) {
			textures[i] = new Texture { name = count==1 ? name : name+i };
		}
		return textures;
	}

	static AudioClip Clip(string name) {
		return new AudioClip { name = name };
	}
}
