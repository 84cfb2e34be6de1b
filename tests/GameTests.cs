/*
 * Each fact builds a Game, optionally from saved prefs text, and drives it with text commands
 * (press, frames, touch, lift, key). It then checks the "show" screen text, the prefs file, counts
 * of lines in the captured error log, and Controller's static fields. The using declaration
 * disposes the Game, which restores stderr and deletes the prefs file.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>One test a job of the game, through the start's scene.</summary>
public class GameTests {
	/// <summary>
	/// Matched with Contains as one whole line, so the buttons must appear in exactly this order.
	/// </summary>
	const string menu = "buttons: Start Leaderboard Full Restore";
	const string panel = "buttons: Next Gun";

	[Fact]
	public void StartShowsTheSavedHiscoreThenTheLevelIntroThenThePanelWithAnInterstitial() {
		using Game game = new Game("hiscore=70\n");
		Assert.Contains("text: hiscore 70", game.Screen);
		Assert.Contains(menu, game.Screen);
		// 140 frames and then 12 more add up to the 152 that ToPanel waits. At 140 the intro is up
		// and no interstitial has been logged yet.
		game.Run("press Start", "frames 140");
		Assert.Contains("text: LEVEL 01\ntext: SHOOT 5 BIRDS OUT OF 25", game.Screen);
		Assert.Equal(0, game.Logged("interstitial shown"));
		game.Run("frames 12");
		Assert.Contains(panel, game.Screen);
		Assert.Equal(1, game.Logged("interstitial shown"));
	}

	[Fact]
	public void NextShowsTheInstructionsThenBirdsComeAndATapHitsOneInTheAim() {
		using Game game = new Game();
		game.ToPanel();
		// 190 + 12 is the 202 frames that ToPlay waits, split so the instructions can still be
		// seen at 190.
		game.Run("press Next", "frames 190");
		Assert.Contains("text: instructions", game.Screen);
		game.Run("frames 12");
		Assert.DoesNotContain("instructions", game.Screen);
		Assert.Contains("buttons: Exit", game.Screen);
		// Read before the hit, so the last assert shows that one tap spends exactly one round.
		int rounds = Controller.amuleft;
		clay bird = game.HitBird();
		Assert.True(bird.dead);
		Assert.Contains("text: BIRDS 1/", game.Screen, System.StringComparison.OrdinalIgnoreCase);
		// A bird of type 2, for example, scores 10 + 5 * 2 = 20.
		Assert.Contains("text: SCORE " + (10 + 5 * bird.type), game.Screen);
		Assert.Equal(rounds - 1, Controller.amuleft);
		// A hit bird that falls past the edge is not counted out a second time.
		bird.transform.position = new Vector3(bird.way * 125, 0, 62);
		game.Run("frames 1");
		// nbird must equal the birds still alive and active, so the dead bird leaving the screen
		// did not lower it again.
		Assert.Equal(game.Birds.Length, Controller.nbird);
	}

	[Fact]
	public void ALeftHalfDragMovesTheGunAndTheTargetWithinTheClamps() {
		using Game game = new Game();
		game.ToPanel();
		game.ToPlay();
		Transform gun = GameObject.Find("armaPrefab").transform, target = GameObject.Find("target").transform;
		// Touch 2 drags across the left half, from a corner to the far corner. The expected values
		// are the clamp limits; an angle of 324 is eulerAngles' 0 to 360 form of -36.
		game.Run("touch 2 0 0", "frames 1", "touch 2 399 479", "frames 1", "lift 2", "frames 2");
		Assert.Equal((-0.5f, 324f), (gun.position.x, gun.eulerAngles.x));
		Assert.Equal(95.625f, target.position.x, 3);
		Assert.Equal(64.52f, target.position.y, 3);
		// The reverse drag is repeated twice, and the end values are the opposite limits.
		for (int i = 0; i < 2; i++) game.Run("touch 2 399 479", "frames 1", "touch 2 0 0", "frames 1", "lift 2", "frames 2");
		Assert.Equal((1.4f, 6f), (gun.position.x, gun.eulerAngles.x));
	}

	[Fact]
	public void RunningOutOfRoundsFailsTheLevelAndSavesAndReportsTheHiscore() {
		using Game game = new Game();
		game.ToPanel();
		game.ToPlay();
		game.HitBird();
		// Holding the touch for 800 frames keeps firing until no rounds are left.
		game.Run("touch 1 700 240", "frames 800");
		int score = Controller.score;
		Assert.Contains("text: LEVEL FAILED\ntext: NEW HISCORE", game.Screen);
		Assert.Contains("hiscore=" + score, game.Prefs);
		// The report is logged once, not once per frame of the failed state.
		Assert.Equal(1, game.Logged("score " + score + " reported to " + GPGSIds.leaderboard_best_hunters));
		game.Run("frames 150");
		Assert.Contains(menu, game.Screen);
		Assert.Contains("text: hiscore " + score, game.Screen);
	}

	[Fact]
	public void HittingTheBirdsRequiredClearsTheLevelWithTheBonusAndTheNextLevelHasMoreBirdsAndRounds() {
		using Game game = new Game();
		game.ToPanel();
		game.ToPlay();
		for (int i = 0; i < 5; i++) game.HitBird();
		// Polls in 50-frame steps, up to 10,000 frames, and stops as soon as Controller.step
		// leaves 1.
		for (int i = 0; i < 200 && Controller.step == 1; i++) game.Run("frames 50");
		Assert.Contains("text: LEVEL CLEARED\ntext: BONUS +25", game.Screen);
		game.Run("frames 152");
		// Level 1 asked for 5 of 25, and level 2 asks for one more of each.
		Assert.Contains("text: LEVEL 02\ntext: SHOOT 6 BIRDS OUT OF 26", game.Screen);
		// The instructions were already shown, so one frame after Next is enough to be in play.
		game.Run("frames 152", "press Next", "frames 1");
		// The gun holds 30, and a level gives at least claytotal + 5.
		Assert.Contains("rounds 31", game.Screen);
	}

	[Fact]
	public void ExitDuringPlaySavesTheHiscoreAndReturnsToTheMenu() {
		using Game game = new Game("hiscore=5\n");
		game.ToPanel();
		game.ToPlay();
		game.HitBird();
		int score = Controller.score;
		game.Run("press Exit", "frames 1");
		Assert.Contains(menu, game.Screen);
		Assert.Contains("text: hiscore " + score, game.Screen);
		Assert.Contains("hiscore=" + score, game.Prefs);
	}

	[Fact]
	public void GunShowsEachPageAndSelectPutsInANewPlayerWithTheGun() {
		using Game game = new Game();
		game.ToPanel();
		game.Run("press Gun", "frames 1");
		string screen = game.Screen;
		Assert.Contains("gui label BARRETT", screen);
		Assert.Contains("gui label type: Pump Gun", screen);
		Assert.Contains("gui label fire delay: 0.3 sec", screen);
		Transform shown = GameObject.Find("display barret").transform;
		float angle = shown.eulerAngles.y;
		game.Run("frames 10");
		// The display turns one degree a frame: 10 frames add 10 degrees.
		Assert.Equal(angle + 10, shown.eulerAngles.y, 3);

		GameObject old = GameObject.Find("armaPrefab");
		// Click finds the button that the last frame drew and taps its middle, turning GUI y (from
		// the top) into touch y (from the bottom).
		game.Click("gselect");
		Assert.Contains(panel, game.Screen);
		GameObject player = GameObject.Find("armaPrefab");
		Assert.NotSame(old, player);
		// The old player must be gone from the engine's objects, not just replaced by the name
		// lookup.
		Assert.DoesNotContain(old, Engine.objects);
		Assert.True(player.GetComponent<Aimer>().guns[0].activeSelf);
		Assert.NotNull(player.GetComponent<shoott>().controller);

		game.Run("press Gun", "frames 1");
		game.Click("gexit");
		Assert.Contains(panel, game.Screen);
	}

	[Fact]
	public void TheShopDeclinesUntilTheStoreAcceptsThenGunsAndTheFullVersionStayOwned() {
		using Game game = new Game();
		game.Run("press Full");
		Assert.Equal(1, game.Logged("purchase of full.version.gb failed"));
		game.ToPanel();
		// The failed Full purchase leaves ads on, so the interstitial still shows.
		Assert.Equal(1, game.Logged("interstitial shown"));
		game.Run("press Gun", "frames 1");
		// Nine one-page drags reach the page of gun 9, whose buy texture is gbuy8.
		game.ScrollTo(9);
		Assert.True(game.OnScreen("gbuy8"));
		Assert.False(game.OnScreen("gselect"));
		game.Click("gbuy");
		Assert.Equal(1, game.Logged("purchase of 10.gb failed"));

		StoreStandIn.acceptsPurchases = true;
		game.Click("gbuy");
		game.Run("frames 1");
		// "10.gb" is gun 9.
		Assert.True(game.OnScreen("gselect"));
		Assert.Contains("9.g=1", game.Prefs);

		game.Restart();
		game.Run("press Full");
		game.ToPanel();
		// The log is not cleared by Restart, so a count still at 1 means the owned full version
		// showed no interstitial.
		Assert.Equal(1, game.Logged("interstitial shown"));
		game.Run("press Gun", "frames 1");
		game.ScrollTo(9);
		Assert.True(game.OnScreen("gselect"));

		// With the prefs emptied, Restore alone must write both owned items back.
		game.Prefs = "";
		game.Restart();
		game.Run("press Restore");
		Assert.Contains("9.g=1", game.Prefs);
		Assert.Contains("g.fv=1", game.Prefs);
	}

	[Fact]
	public void TheLeaderboardIsShownAtMostOnceInThreeSeconds() {
		using Game game = new Game();
		// Two presses in a row log once, and a third press 100 frames later is still refused.
		game.Run("frames 151", "press Leaderboard", "press Leaderboard", "frames 100", "press Leaderboard");
		Assert.Equal(1, game.Logged("leaderboards:"));
		// 160 frames after the first press, a press is accepted again.
		game.Run("frames 60", "press Leaderboard");
		Assert.Equal(2, game.Logged("leaderboards:"));
	}

	[Fact]
	public void EscapeQuits() {
		using Game game = new Game();
		game.Run("key Escape");
		Assert.True(Application.quitRequested);
	}
}
