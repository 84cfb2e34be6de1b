/*
 * Checks that InputHelper turns mouse state into one Touch per frame. Mouse sets the button and
 * position, runs one engine frame and requires a single touch. Deltas come from the previous
 * position, for example (40,60) - (10,20) = (30,40), and no touch follows a release.
 */
using UnityEngine;
using Xunit;

public class InputHelperTests {
	static Touch Mouse(bool down, float x, float y) {
		Input.SetMouse(down, x, y);
		Engine.Frame();
		return Assert.Single(InputHelper.GetTouches());
	}

	[Fact]
	public void PressHoldAndReleaseEachGiveOneTouchWithTheDeltaFromTheLastPosition() {
		Engine.Reset();
		Touch t = Mouse(true, 10, 20);
		Assert.Equal((TouchPhase.Began, 10f, 20f, 0f, 0f), (t.phase, t.position.x, t.position.y, t.deltaPosition.x, t.deltaPosition.y));
		t = Mouse(true, 40, 60);
		Assert.Equal((TouchPhase.Moved, 40f, 60f, 30f, 40f), (t.phase, t.position.x, t.position.y, t.deltaPosition.x, t.deltaPosition.y));
		t = Mouse(false, 50, 80);
		Assert.Equal((TouchPhase.Ended, 50f, 80f, 10f, 20f), (t.phase, t.position.x, t.position.y, t.deltaPosition.x, t.deltaPosition.y));
		Engine.Frame();
		Assert.Empty(InputHelper.GetTouches());
	}
}
