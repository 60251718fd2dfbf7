/*
 * Builds the main game scene on top of the shared GameRig with MainGameController. It adds the
 * weather prefab and the result artwork prefabs, then builds the failure panel. That panel's
 * LoseUIController and the game hold references to each other.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// The MainGame scene: the game rig with MainGameController, the weather and the result artwork
/// prefabs, and LoseUIController's panel with its buttons, digits, pictures and loading animation.
/// </summary>
public static class MainGameScene
{
	public static void Build()
	{
		var canvas = Obj("Canvas");
		var game = GameRig<MainGameController>(canvas);

		var rain = Obj("Yupaticle");
		var weather = rain.AddComponent<YuParticle>();
		weather.ParticleSystemObj = Obj("Particles", rain);
		weather.ParticleSystemObj.AddComponent<ParticleSystem>();
		weather.ParticleSystemObj.AddComponent<ParticleSystemRenderer>();
		weather.mesh = Add<MeshRenderer>("Mesh", rain);
		game.YupaticlePrefab = EngineHost.Prefab(rain);
		// Index 0 is VictoryBG and index 1 is FailureBG.
		game.victoryBG = new[] { Artwork("VictoryBG"), Artwork("FailureBG") };
		// Five prefabs DiedEvaluate0 to DiedEvaluate4, then seven Victory0 to Victory6, each built
		// separately by Artwork.
		game.DiedEvaluateAnimation_Prefab = Enumerable.Range(0, 5).Select(i => Artwork("DiedEvaluate" + i)).ToArray();
		game.victoryAnimation_Prefab = Enumerable.Range(0, 7).Select(i => Artwork("Victory" + i)).ToArray();
		game.PassthroughAnimation_prefab = new[] { Artwork("Passthrough") };
		game.seal_prefab = Artwork("Seal");
		game.OverEvaluateposObj = Obj("OverEvaluatePos", canvas).transform;

		var panel = Obj("FailurePanel", canvas);
		var lose = panel.AddComponent<LoseUIController>();
		panel.AddComponent<Animation>().clip = Clip("FailurePanelShow", 0.3f);
		lose.gameController = game;
		// DiedEvaluate0 to DiedEvaluate3 come first and NewRecord is appended, so NewRecord is
		// index 4 of five.
		lose.DiedEvaluateSprite = Arts("DiedEvaluate", 4).Concat(new[] { Art("NewRecord") }).ToArray();
		lose.LevelEvaluateDataSprite = Arts("LevelEvaluate", 6);
		lose.PassthroughEevaluateSprite = Art("Passthrough");
		lose.failAppraiseImage = Img("FailAppraise", panel);
		lose.SuccessAppraiseImage = Img("SuccessAppraise", panel);
		lose.Score = Img("ScoreLabel", panel);
		lose.ScoreNub = Img("ScoreNub", panel);
		// Six ResultScore images here and four ResultCombo images below are children of their Nub
		// image, indexed by their name's suffix.
		lose.Scores = Enumerable.Range(0, 6).Select(i => Img("ResultScore" + i, lose.ScoreNub.gameObject)).ToArray();
		lose.Combo = Img("ComboLabel", panel);
		lose.ComboNub = Img("ComboNub", panel);
		lose.Combos = Enumerable.Range(0, 4).Select(i => Img("ResultCombo" + i, lose.ComboNub.gameObject)).ToArray();
		lose.TapScreenToContine = Txt("TapScreenToContinue", panel, "Tap the screen to continue");
		// Btn needs an action, so these three get an empty one; a click runs nothing through this
		// listener.
		lose.Button_Restart = Btn("Restart", panel, () => { });
		lose.Button_Reborn = Btn("Revive", panel, () => { });
		lose.Button_Back = Btn("Back", panel, () => { });
		// Index 0 is Revive and index 1 is ReviveGray.
		lose.RebornSprites = new[] { Art("Revive"), Art("ReviveGray") };
		// Loading starts inactive, with art named Loading since no sprite name is given.
		lose.LoadingAnimation = Img("Loading", panel, null, false).gameObject;
		game.FailurePanel = lose;
	}

	/// <summary>A result picture whose Animator plays its one clip once.</summary>
	static GameObject Artwork(string name)
	{
		var art = Img(name, null).gameObject;
		// A single non-looping 0.5 second state, with the state and its clip both named after the
		// picture.
		Animate(art, new RuntimeAnimatorController().AddState(name, Clip(name, 0.5f)));
		return EngineHost.Prefab(art);
	}
}
