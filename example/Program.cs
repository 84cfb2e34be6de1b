// The start: loads the scene, then runs the commands typed on standard input, one a line, until
// the input ends or the game quits. See README.md for the commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	public static void Main() {
		Scene.Load();
		string line;
		// Stops at the end of input, when ReadLine gives null, or once a command has made the game
		// quit.
		while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
			Run(line, Console.Out);
		}
	}

	public static void Run(string line, TextWriter output) {
		// Repeated spaces count as one, so a blank line gives no words and falls to the empty
		// case.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w.Length==0 ? "" : w[0]) {
				case "": break;
				case "frames": Frames(int.Parse(w[1])); break;
				case "touch": Input.SetTouch(int.Parse(w[1]), Number(w[2]), Number(w[3])); break;
				case "lift": Input.Lift(int.Parse(w[1])); break;
				case "click":
					Input.SetMouse(true, Number(w[1]), Number(w[2]));
					// The press and the release each need their own frame: Input.NextFrame reports
					// the button going down in the first frame and up in the second.
					Frames(1);
					Input.SetMouse(false, Number(w[1]), Number(w[2]));
					Frames(1);
					break;
				// The key is queued for the next frame only, so this one frame is the only one
				// that sees it.
				case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1])); Frames(1); break;
				case "press": Press(w[1], output); break;
				case "show": Show(output); break;
				default: output.WriteLine("unknown command: "+w[0]); break;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
			output.WriteLine("cannot read: "+line);
		}
	}

	static float Number(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Frames(int n) {
		for (int i=0; i<n && !Application.quitRequested; i++) {
			Engine.Frame();
		}
	}

	static void Press(string name, TextWriter output) {
		// Calls the first active button with that name straight away, without running a frame.
		GameObject o = Engine.objects.FirstOrDefault(b => b.name==name && b.activeInHierarchy && b.GetComponent<Button>() != null);
		if (o == null) output.WriteLine(name+" is not on the screen");
		else o.GetComponent<Button>().onClick.Invoke();
	}

	static void Show(TextWriter output) {
		output.WriteLine("step "+Controller.step+"  level "+Controller.level+"  score "+Controller.score+"  rounds "+Controller.amuleft);
		GameObject[] shown = Engine.objects.Where(o => o.activeInHierarchy).ToArray();
		foreach (Text text in shown.Select(o => o.GetComponent<Text>()).Where(t => t != null)) {
			output.WriteLine("text: "+text.text);
		}
		output.WriteLine("buttons: "+string.Join(" ", shown.Where(o => o.GetComponent<Button>() != null).Select(o => o.name)));
		foreach ((string kind, Rect r, string content) in GUI.drawn.Where(d => d.kind != "texture")) {
			output.WriteLine(string.Format("gui {0} {1} at {2:0},{3:0} size {4:0}x{5:0}", kind, content, r.x, r.y, r.width, r.height));
		}
		// Find skips inactive objects, so the prefab under the inactive holder is never printed,
		// only the scene's player of the same name.
		foreach (string name in new[] { "armaPrefab", "target" }) {
			GameObject o = GameObject.Find(name);
			if (o != null) output.WriteLine(name+" at "+o.transform.position+" angles "+o.transform.eulerAngles);
		}
		foreach (clay bird in shown.Select(o => o.GetComponent<clay>()).Where(b => b != null)) {
			output.WriteLine("bird "+bird.rank+" type "+bird.type+" at "+bird.transform.position+(bird.dead ? " hit" : ""));
		}
	}
}
