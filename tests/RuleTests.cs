using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The rules that the jobs rest on and that a fault would break unseen.</summary>
public class RuleTests {
	[Theory]
	[InlineData(0, 60, 3)]   // every gun waits half its delay: 0.5 s for the shotgun
	[InlineData(1, 50, 3)]   // the pump gun waits 0.45 s and pumps while the trigger is held
	[InlineData(3, 100, 1)]  // a Semi-Automatic waits for the trigger to be let go
	public void HoldingTheTriggerFiresAsTheGunAllows(int gun, int frames, int rounds) {
		using Game game = new Game();
		StoreStandIn.acceptsPurchases = true;
		game.ToPanel();
		if (gun > 0) {
			game.Run("press Gun", "frames 1");
			game.ScrollTo(gun);
			game.Click("gbuy");
			game.Run("frames 1");
			game.Click("gselect");
		}
		game.ToPlay();
		int before = Controller.amuleft;
		game.Run("touch 1 700 240", "frames " + frames);
		Assert.Equal(before - rounds, Controller.amuleft);
		Assert.Equal(gun == 1, GameObject.Find("audiopump") != null);
		// Once the trigger is let go, the pump sounds once and is not restarted every frame.
		game.Run("lift 1", "frames 30");
		GameObject pump = GameObject.Find("audiopump");
		game.Run("frames 1");
		Assert.Same(pump, GameObject.Find("audiopump"));
	}

	[Fact]
	public void TheInstructionsShowOnlyOnce() {
		using Game game = new Game();
		game.ToPanel();
		game.Run("press Next", "frames 1");
		Assert.Contains("text: instructions", game.Screen);
		game.Restart();
		game.ToPanel();
		game.Run("press Next", "frames 1");
		Assert.DoesNotContain("instructions", game.Screen);
		Assert.Contains("buttons: Exit", game.Screen);
	}
}
