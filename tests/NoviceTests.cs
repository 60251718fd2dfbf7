/*
 * Plays the Game_Novice scene through its UI: the delay calibration, the practice set count,
 * replaying a passed tutorial, and skipping to the main game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NoviceTests : Play
{
	[Fact]
	public void OkAfterTheSliderKeepsTheDelayAndStartsTheFirstPracticeStage()
	{
		Open("Game_Novice");
		Do("wait 0.5", "click Next", "click Next", "wait 2");
		Assert.Equal("DelayTest", Find<MapController>().GetMusicName());
		Do("slide DelaySlider 0.5");
		// The slider's midpoint shows 150ms, which OK stores as 0.15 s in TimeDelay.
		Assert.Equal("150ms", TextOf("DelayText"));
		Do("click OK", "wait 2");
		Assert.Equal(0.15f, PlayerPrefs.GetFloat("TimeDelay"), 4);
		Assert.Equal("Good! Time for some punch training now.", TextOf("Dialogue"));

		Do("click Next", "click Next", "wait 4");
		Assert.Equal("rev_tengoku_000009b8", Find<MapController>().GetMusicName());
		Assert.True(Find<MapController>().GetMusicPlaying());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PerfectPunchesOnAUnitCountASetAndAMissLeavesItUncounted()
	{
		// Marks the evaluation as passed, so the scene opens straight into practice with its
		// dialogue hidden.
		PlayerPrefs.SetString("isPassNoviceEvaluate2", "true");
		Open("Game_Novice");
		Do("wait 3.5");
		Assert.False(Named("DialoguePanel").activeInHierarchy);
		Assert.Equal("2 more sets", TextOf("Counts"));

		Punch(() => TextOf("Counts") == "1 more sets", 8);
		Assert.Equal("1 more sets", TextOf("Counts"));
		// Nine perfect punches leave nine Smile images in the beat strip.
		Assert.Equal(9, Named("BeatStrip").GetComponentsInChildren<UnityEngine.UI.Image>().Count(i => i.sprite.name == "Smile"));

		int punched = 0;
		// skip is asked only when a note is due, so only the first due note flies by unpunched;
		// that one miss keeps the set uncounted and greys Heart9.
		Punch(() => false, 6, note => punched++ == 0);
		Assert.Equal("1 more sets", TextOf("Counts"));
		Assert.Equal("Rightgrayheart", SpriteOf("Heart9"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ReplayShowsThePassedTutorialAgainOnce()
	{
		PlayerPrefs.SetString("isPassNoviceEvaluate2", "true");
		Open("Game_Novice");
		Do("wait 1");
		Assert.False(Named("DialoguePanel").activeInHierarchy);
		Do("click Replay", "wait 1");
		Assert.Equal("Hi, let’s do some preparation first!", TextOf("Dialogue"));
		Assert.True(Named("DialoguePanel").activeInHierarchy);
		Assert.Equal("false", PlayerPrefs.GetString("isAgainNovice"));
	}

	[Fact]
	public void SkipLoadsTheMainGame()
	{
		Open("Game_Novice");
		Do("wait 1.5", "click Skip", "wait 1");
		Assert.Equal("MainGame", Scene);
		Assert.Equal("Shooting01", Find<MapController>().GetMusicName());
	}
}
