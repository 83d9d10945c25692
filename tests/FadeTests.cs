/*
 * Fades in, then out, half a second each over 0.7 s of simulated time, checking each callback ran
 * and the mode: NowFade after the fade in, None after the fade out.
 */
using UnityEngine;
using Xunit;

public class FadeTests : EngineTest
{
	[Fact]
	public void AFadeInThenAFadeOutEachEndAndTheModeReturnsToNone()
	{
		GameScene.Main();
		var fade = SingletonMonoBehaviour<FadeManager>.Instance;
		EngineHost.Step(Frame);
		bool fadedIn = false, fadedOut = false;

		fade.Fade(true, false, () => fadedIn = true, 0.5f);
		Run(0.7f);
		Assert.True(fadedIn);
		Assert.Equal(FadeMode.NowFade, fade.Mode);

		fade.Fade(false, false, () => fadedOut = true, 0.5f);
		Run(0.7f);
		Assert.True(fadedOut);
		Assert.Equal(FadeMode.None, fade.Mode);
	}
}
