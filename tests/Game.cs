using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The engine stand-in is static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the start's scene afresh, with PlayerPrefs in a fresh file and a store that answers
/// unpaid, and drives it through the start's commands as a player would.
/// </summary>
public sealed class Game : IDisposable {
	readonly string prefs = Path.GetTempFileName();
	readonly StringWriter log = new StringWriter();
	readonly TextWriter stderr = Console.Error;

	public Game(string savedPrefs = "") {
		File.WriteAllText(prefs, savedPrefs);
		PlayerPrefs.path = prefs;
		StoreStandIn.Reset();
		Console.SetError(log);
		Restart();
	}

	/// <summary>Starts the program again on the same prefs and store.</summary>
	public void Restart() {
		Scene.Load();
		Run("frames 1");
	}

	public string Run(params string[] lines) {
		StringWriter output = new StringWriter();
		foreach (string line in lines) Program.Run(line, output);
		return output.ToString();
	}

	public string Screen { get { return Run("show"); } }
	public string Prefs { get { return File.ReadAllText(prefs); } set { File.WriteAllText(prefs, value); } }

	public int Logged(string text) { return log.ToString().Split(text).Length - 1; }

	/// <summary>Start, then the panel 3 s later.</summary>
	public void ToPanel() { Run("press Start", "frames 152"); }

	/// <summary>Next, through the instructions the first time, into play.</summary>
	public void ToPlay() { Run("press Next", "frames 202"); }

	public clay[] Birds { get { return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<clay>()).Where(b => b != null && !b.dead).ToArray(); } }

	/// <summary>Moves a live bird into the aim and taps the right half once.</summary>
	public clay HitBird() {
		Run("frames 30");
		clay bird = Birds[0];
		bird.transform.position = GameObject.Find("target").transform.position;
		Run("touch 1 700 240", "frames 1", "lift 1", "frames 2");
		return bird;
	}

	/// <summary>The GUI buttons with this texture that the last frame drew on the screen.</summary>
	IEnumerable<Rect> Buttons(string texture) {
		return GUI.drawn.Where(d => d.kind == "button" && d.content.StartsWith(texture) && d.rect.y >= 0 && d.rect.y < UnityEngine.Screen.height).Select(d => d.rect);
	}

	public bool OnScreen(string texture) { return Buttons(texture).Any(); }

	/// <summary>Taps the middle of the GUI button with this texture that is on the screen.</summary>
	public void Click(string texture) {
		Rect r = Buttons(texture).First();
		Run(FormattableString.Invariant($"click {r.x + r.width / 2} {UnityEngine.Screen.height - r.y - r.height / 2}"));
	}

	/// <summary>In gun selection, drags up one page at a time to gun's page.</summary>
	public void ScrollTo(int gun) {
		for (int i = 0; i < gun; i++) Run("touch 1 400 100", "frames 1", "touch 1 400 300", "frames 1", "lift 1", "frames 1");
	}

	public void Dispose() {
		Console.SetError(stderr);
		File.Delete(prefs);
	}
}
