/*
 * Opens the GameMenu scene and checks its fade-in and menu song, the title tap, the settings panel
 * and what it saves, the rating stars and quitting on Escape.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void MenuFadesInBeatsItsSongAndTheTitleTapLoadsTheTutorialOnceFadedOut()
	{
		Open("GameMenu");
		EngineHost.RunSeconds(3);
		Assert.False(Named("Black").activeSelf);
		var music = Find<MusicSynthController>();
		Assert.Equal("MenuSong", music.GetMapcontroller().GetMusicName());
		Assert.Equal(2, music.GetTargetWaveIndex());

		Do("click Title");
		// The tap waits for the fade: the scene is still the menu 0.3 seconds on and the tutorial
		// by 0.8.
		EngineHost.RunSeconds(0.3f);
		Assert.Equal("GameMenu", Scene);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("Game_Novice", Scene);
		Assert.Contains("startCount=1", output.ToString());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SettingsSwapTheButtonsAndKeepVibrationAndDelay()
	{
		Open("GameMenu");
		Do("click SettingButton", "click ChangeAB", "click ToggleOff", "slide DelaySlider 0.5");
		Assert.Equal(100, Named("Image_Left").GetComponent<Image>().rectTransform.anchoredPosition.x);
		// Half the slider shows 150ms, and after EngineHost.Reset the delay reads back as 0.15
		// seconds under TimeDelay.
		Assert.Equal("150ms", TextOf("CurrentDelay"));
		Assert.False(Named("ToggleOnCheck").activeSelf);

		EngineHost.Reset();
		Assert.False(SettingConfig.IsBandA());
		Assert.False(SettingConfig.IsVibrate());
		Assert.Equal(0.15f, PlayerPrefs.GetFloat("TimeDelay"), 4);

		Open("MainGame");
		// The swap carries into MainGame, where ButtonA shows the B sprite.
		Assert.Equal("mPlayButton_B_normal", SpriteOf("ButtonA"));
	}

	[Fact]
	public void ThirdStarLightsThree()
	{
		Open("GameMenu");
		Do("click RateButton", "click Star3");
		Assert.Equal(new[] { "RedStar", "RedStar", "RedStar", "GrayStar", "GrayStar" }, Enumerable.Range(1, 5).Select(i => SpriteOf("Star" + i)));
	}

	[Fact]
	public void EscapeQuitsAndWritesTheLog()
	{
		Open("GameMenu");
		Do("wait 0.5", "press Escape");
		Assert.True(EngineHost.QuitRequested);
		Assert.Contains("GameSocialManager init", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "log.txt")));
	}
}
