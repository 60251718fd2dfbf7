/*
 * Plays the MainGame scene through the Play helpers, pressing keys, clicking and waiting on
 * EngineHost's clock, and checks score and combo, pausing, the key setting, held skill notes,
 * death with revive and restart, and clearing a level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainGameTests : Play
{
	MainGameController Game { get { return Find<MainGameController>(); } }

	/// <summary>
	/// Runs up to 1800 frames, stopping early once Restart shows, and fails if it never appears
	/// within them.
	/// </summary>
	void Die()
	{
		for (int frame = 0; frame < 30 * 60 && !Named("Restart").activeInHierarchy; frame++) EngineHost.Frame();
		Assert.True(Named("Restart").activeInHierarchy);
	}

	[Fact]
	public void PerfectPunchRaisesScoreAndComboAndFiveMissesFail()
	{
		Open("MainGame");
		Punch(() => Digits("Combo", 4) == "1", 6);
		Assert.Equal("8", Digits("Score", 6));
		Assert.False(Named("FailurePanel").activeSelf);

		// With no more punches, twelve seconds of misses end the run; the results keep the one
		// perfect punch as score 8 and combo 1, and that score is saved.
		EngineHost.RunSeconds(12);
		Assert.True(Named("FailurePanel").activeSelf);
		Assert.Equal(new[] { "8", "1" }, new[] { "ResultScore0", "ResultCombo0" }.Select(SpriteOf));
		Assert.Equal("DiedEvaluate0", SpriteOf("FailAppraise"));
		Assert.Equal(8, PlayerPrefs.GetInt("score"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void EscapePausesResumeCountsDownAndMenuLeaves()
	{
		Open("MainGame");
		Do("wait 2", "press Escape", "release Escape");
		Assert.False(Game.GetMusicPlaying());
		Do("click Resume", "wait 1");
		// One second after Resume the countdown reads 2 and the music still waits; it plays again
		// two seconds later.
		Assert.Equal("2", TextOf("CountDown"));
		Assert.False(Game.GetMusicPlaying());
		Do("wait 2");
		Assert.True(Game.GetMusicPlaying());
		Do("press Escape", "release Escape", "click Menu", "wait 0.1");
		Assert.Equal("GameMenu", Scene);
	}

	[Fact]
	public void KeysPunchAndTheSwapSettingMakesAThePressAndHoldButton()
	{
		Open("MainGame");
		var avatar = Find<AvatarController>();
		Do("press J", "release J");
		Assert.True(avatar.playerHitLeft.activeSelf);
		Assert.False(avatar.isSkillStart);

		// With A and B swapped, holding J starts the skill and F gives the left punch.
		SettingConfig.SetABKey(false);
		Do("wait 1", "press J");
		Assert.True(avatar.isSkillStart);
		Do("release J", "wait 2", "press F", "release F");
		Assert.False(avatar.isSkillStart);
		Assert.True(avatar.playerHitLeft.activeSelf);
	}

	[Fact]
	public void HeldSkillNoteCountsItsComboAndThePandaReturnsToIdle()
	{
		Open("MainGame");
		var avatar = Find<AvatarController>();
		var dodgingDog = Find<PeiJueController>().DuoShanDog;
		bool sawSkill = false, dodged = false;
		// The check records whether the skill ever ran and whether the dodging dog ever showed,
		// and passes once the skill has begun and ended.
		Punch(() => { dodged |= dodgingDog.activeSelf; return (sawSkill |= avatar.isSkillStart) && !avatar.isSkillStart; }, 20);
		Assert.True(sawSkill);
		Assert.False(dodged);
		Assert.Equal("13", Digits("Combo", 4));
		Assert.True(avatar.playerIdle.activeSelf);
		Assert.False(avatar.playerSkill.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ReviveResumesOneWaveBackRestartStartsAfreshAndBackLoadsTheMenu()
	{
		Open("MainGame");
		Punch(() => Digits("Combo", 4) == "1", 6);
		Die();
		Assert.Equal("DiedEvaluate0", SpriteOf("FailAppraise"));
		int wave = Find<MusicSynthController>().GetTargetWaveIndex();
		Do("click Revive", "wait 3.1");
		Assert.False(Named("FailurePanel").activeSelf);
		Assert.True(Game.GetMusicPlaying());
		// Revive resumes three waves before the wave of death, and the first new note belongs to
		// one of the last two waves.
		Assert.Equal(wave - 3, Find<MusicSynthController>().GetTargetWaveIndex());
		for (int frame = 0; frame < 600 && Game.noteList.Count == 0; frame++) EngineHost.Frame();
		Assert.InRange(Game.noteList[0].NotewavIndex, wave - 1, wave);

		Die();
		// The second death shows NewRecord, and with the revive used up its button is off; the
		// failed ad load leads to the ShowAds message checked at the end.
		Assert.Equal("NewRecord", SpriteOf("FailAppraise"));
		Assert.False(Named("Revive").GetComponent<UnityEngine.UI.Button>().interactable);
		GoogleMobileAds.Api.MobileAds.FailNextLoad("no fill");
		Do("click Restart", "wait 4");
		Assert.Equal("0", Digits("Score", 6));
		Assert.Equal(1, Find<MusicSynthController>().GetTargetWaveIndex());
		Assert.Equal("Shooting01", Find<MapController>().GetMusicName());
		Assert.Equal("1", SpriteOf("Level0"));

		Die();
		Do("click Back", "wait 1");
		Assert.Equal("GameMenu", Scene);
		Assert.Contains("ShowAds 未加载完成", output.ToString());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ReviveWithTheRewardAdNoLongerLoadedReturnsToTheMenu()
	{
		Open("MainGame");
		Die();
		Assert.True(Named("Revive").GetComponent<UnityEngine.UI.Button>().interactable);
		GoogleMobileAds.Api.MobileAds.FailNextLoad("no fill");
		// Reloading the reward ad fails, so Revive finds no ad and returns to the menu.
		Find<GoogleMobileAdsScript>().RequestRewardBasedVideo();
		Do("click Revive", "wait 1");
		Assert.Equal("GameMenu", Scene);
	}

	[Fact]
	public void ClearedLevelShowsItsScreenAndATapStartsTheNextOne()
	{
		Open("MainGame");
		Assert.False(Named("FailurePanel").activeSelf);
		Punch(() => Named("FailurePanel").activeSelf, 40);
		Assert.True(Named("TapScreenToContinue").activeInHierarchy);
		Assert.Equal("2", SpriteOf("Level0"));
		Do("click FailurePanel", "wait 4");
		Assert.Equal("MaoZiWen", Find<MapController>().GetMusicName());
		Assert.True(Game.GetMusicPlaying());
		Assert.True(PlayerPrefs.GetInt("score") > 0);
		Assert.Empty(EngineHost.Errors);
	}
}
