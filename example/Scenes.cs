/*
 * Gives the scene builders small factories for named objects, 1x1 placeholder art, audio and
 * animation clips, and animator controllers. Img, Txt and Btn build on one another, and GameRig
 * assembles a full game controller object from all of them. Every name passed in becomes an
 * object, texture or clip name. Art makes a fresh Sprite on each call, so two sprites with one
 * name are still separate objects.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the scene builders share: objects with their components, blank placeholder art named after
/// its field, animator controllers, and the rig of a game scene (the controller tagged "GameController"
/// with the panda, the dogs, the HUD, the A/B buttons, the object prefabs, effects and sounds).
/// </summary>
public static class Scenes
{
	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		// The parent is set before SetActive. With active false, the object and anything later
		// placed under it are inactive in the hierarchy.
		if (parent != null) go.transform.SetParent(parent.transform);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	public static Texture2D Tex(string name) { return new Texture2D(1, 1) { name = name }; }
	/// <summary>
	/// The sprite covers the whole 1x1 texture with its pivot at the centre; the name is carried by
	/// the texture.
	/// </summary>
	public static Sprite Art(string name) { return Sprite.Create(Tex(name), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)); }
	public static Sprite[] Arts(string name, int count) { return Enumerable.Range(0, count).Select(i => Art(name + i)).ToArray(); }
	/// <summary>
	/// One channel at 1000 samples a second, so the sample count is seconds * 1000 truncated: the
	/// default 0.2 gives 200 samples and 0.3 gives 300.
	/// </summary>
	public static AudioClip Sound(string name, float seconds = 0.2f) { return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false); }
	/// <summary>
	/// Clips do not loop unless loop is passed true.
	/// </summary>
	public static AnimationClip Clip(string name, float length, bool loop = false) { return new AnimationClip { name = name, length = length, loop = loop }; }

	public static Image Img(string name, GameObject parent, string sprite = null, bool active = true)
	{
		var image = Add<Image>(name, parent, active);
		// Without a sprite name the art takes the object's name. So Img("Loading", panel) gets art
		// Loading, while Img("Marker0", markers, "normal") gets normal.
		image.sprite = Art(sprite ?? name);
		return image;
	}

	public static Text Txt(string name, GameObject parent, string text = "")
	{
		// Txt objects are always created active and start with empty text unless text is given.
		var label = Add<Text>(name, parent);
		label.text = text;
		return label;
	}

	public static Button Btn(string name, GameObject parent, UnityAction onClick)
	{
		// The button sits on an Image named after it, with art of that same name, and gets exactly
		// one listener here.
		var button = Img(name, parent).gameObject.AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	public static Animator Animate(GameObject go, RuntimeAnimatorController controller)
	{
		var animator = go.AddComponent<Animator>();
		animator.runtimeAnimatorController = controller;
		return animator;
	}

	/// <summary>One looping state, or a resting state and a clip that a trigger plays once.</summary>
	public static RuntimeAnimatorController Loop(string state, float length = 0.5f)
	{
		return new RuntimeAnimatorController().AddState(state, Clip(state, length, true));
	}
	public static RuntimeAnimatorController OnTrigger(string trigger, string state, string clip, float length = 0.3f)
	{
		// The resting state ready loops for 1 second. The triggered state and its clip can carry
		// different names, as with zuoquan playing xiongmao_gongji_zuo_xin.
		return new RuntimeAnimatorController().AddState("ready", Clip("ready", 1, true))
			.AddState(state, Clip(clip, length), "ready").AddTransition(null, state, trigger);
	}

	/// <summary>The black fade: by default it clears the Image; the bool Fade darkens it.</summary>
	public static Animator Fade(Image black)
	{
		// alpha builds a drive callback that keeps the Image's RGB and sets alpha to p when
		// darkening or 1 - p when clearing. At p = 0.25, FadeOut gives 0.75 and FadeIn gives 0.25.
		Action<GameObject, float> alpha(bool darken) => (go, p) =>
		{
			var image = go.GetComponent<Image>();
			image.color = new Color(image.color.r, image.color.g, image.color.b, darken ? p : 1 - p);
		};
		// Both states last 0.5 seconds, and the Fade trigger moves from FadeOut to FadeIn.
		return Animate(black.gameObject, new RuntimeAnimatorController()
			.AddState("FadeOut", new AnimationClip { name = "FadeOut", length = 0.5f, drive = alpha(false) })
			.AddState("FadeIn", new AnimationClip { name = "FadeIn", length = 0.5f, drive = alpha(true) })
			.AddTransition("FadeOut", "FadeIn", "Fade"));
	}

	public static Image Black(GameObject parent)
	{
		var black = Img("Black", parent);
		// Alpha starts at 1, the value FadeOut begins from at p = 0.
		black.color = new Color(0, 0, 0, 1);
		return black;
	}

	static GameObject Prefab(GameObject go) { return EngineHost.Prefab(go); }

	/// <summary>Every public field of type T gets a placeholder named after the field.</summary>
	static void Fill<T>(object target, Func<string, T> make)
	{
		// GetFields with no flags returns public fields only, and the type test is exact. So
		// arrays such as AudioClip[] and fields declared with a derived type are skipped, while
		// every matching field is overwritten whatever it held.
		foreach (var field in target.GetType().GetFields().Where(f => f.FieldType == typeof(T))) field.SetValue(target, make(field.Name));
	}

	static GameObject Pose(string name, GameObject parent, RuntimeAnimatorController controller, bool active = true)
	{
		var pose = Obj(name, parent, active);
		Animate(pose, controller);
		// Every pose gets a MeshRenderer child named Face, which the ExpressionController lines in
		// GameRig look up.
		Add<MeshRenderer>("Face", pose);
		return pose;
	}

	static GameObject Note(string name)
	{
		var note = Obj(name);
		var controller = note.AddComponent<NoteController>();
		// RealBody and Shadow are the transforms of the Body and Shadow children; Ball gets no
		// field.
		controller.RealBody = Add<MeshRenderer>("Body", note).transform;
		controller.Shadow = Add<SpriteRenderer>("Shadow", note).transform;
		Add<MeshRenderer>("Ball", note);
		return Prefab(note);
	}

	static Image[] Digits(string name, GameObject parent, int count)
	{
		// Images are named name0 up to name(count - 1), so each index matches its suffix.
		return Enumerable.Range(0, count).Select(i => Img(name + i, parent)).ToArray();
	}

	/// <summary>The controller tagged "GameController" with what its GetComponent calls find beside it,
	/// every inspector field the code reads filled. T's component is added last, after its helpers.</summary>
	public static T GameRig<T>(GameObject canvas) where T : GameController
	{
		var root = Obj("GameController");
		root.tag = "GameController";
		// Four AudioSources sit on the root before any controller is added.
		for (int i = 0; i < 4; i++) root.AddComponent<AudioSource>();

		var avatar = root.AddComponent<AvatarController>();
		avatar.playerIdle = Pose("playerIdle", root, Loop("xiongmao_daiji", 0.6f));
		// Both hit poses start inactive and play their clip on the trigger hit.
		avatar.playerHitLeft = Pose("playerHitLeft", root, OnTrigger("hit", "zuoquan", "xiongmao_gongji_zuo_xin"), false);
		avatar.playerHitRight = Pose("playerHitRight", root, OnTrigger("hit", "youquan", "xiongmao_gongji_you_xin"), false);
		// From normal, combo1 enters 6Combo_1. From there, combo2 leads to the looping 6Combo_2
		// and combo4 to 6Combo_4. From 6Combo_2, combo3 leads to 6Combo_3 and combo5 to 6Combo_5,
		// and those last three pass normal with their clip.
		avatar.playerSkill = Pose("playerSkill", root, new RuntimeAnimatorController()
			.AddState("normal", Clip("normal", 1, true))
			.AddState("6Combo_1", Clip("6Combo_1", 0.3f)).AddState("6Combo_2", Clip("6Combo_2", 0.5f, true))
			.AddState("6Combo_3", Clip("6Combo_3", 0.4f), "normal").AddState("6Combo_4", Clip("6Combo_4", 0.4f), "normal")
			.AddState("6Combo_5", Clip("6Combo_5", 0.4f), "normal")
			.AddTransition("normal", "6Combo_1", "combo1").AddTransition("6Combo_1", "6Combo_2", "combo2")
			.AddTransition("6Combo_1", "6Combo_4", "combo4").AddTransition("6Combo_2", "6Combo_3", "combo3")
			.AddTransition("6Combo_2", "6Combo_5", "combo5"), false);
		avatar.playerSkill.AddComponent<SkillController>();

		var peiJue = root.AddComponent<PeiJueController>();
		peiJue.NormalDog = Obj("NormalDog", root);
		// NormalDog starts active; XiuJiRouDog and DuoShanDog start inactive. All three use the
		// trigger Hit.
		Animate(peiJue.NormalDog, OnTrigger("Hit", "peijue_gou", "peijue_gou"));
		peiJue.XiuJiRouDog = Obj("XiuJiRouDog", root, false);
		Animate(peiJue.XiuJiRouDog, OnTrigger("Hit", "peijue_gou01", "peijue_gou01", 0.6f));
		peiJue.DuoShanDog = Obj("DuoShanDog", root, false);
		Animate(peiJue.DuoShanDog, OnTrigger("Hit", "peijue_gou02", "peijue_gou02", 0.6f));

		var expression = root.AddComponent<ExpressionController>();
		expression.playerIdleMaterial = avatar.playerIdle.GetComponentInChildren<MeshRenderer>();
		// The hit poses are inactive, and Unity's GetComponentInChildren skips inactive objects by
		// default. Find instead reaches the Face child by the name Pose gives it.
		expression.playerHitLeftMaterial = avatar.playerHitLeft.transform.Find("Face").GetComponent<MeshRenderer>();
		expression.playerHitRightMaterial = avatar.playerHitRight.transform.Find("Face").GetComponent<MeshRenderer>();
		// Every public Texture2D field gets a 1x1 texture named after the field; the three
		// MeshRenderer fields above are another type and keep their values.
		Fill(expression, Tex);

		var ui = root.AddComponent<UIController>();
		var hud = Obj("HUD", canvas);
		ui.closeUIObj = new[] { hud };
		ui.ScoreImage = Digits("Score", hud, 6);
		ui.ComboImage = Digits("Combo", hud, 4);
		ui.levelImage = Digits("Level", hud, 2);
		// An empty prefix names the sprites 0 to 9, so numberSprite[d] is the art for digit d.
		ui.numberSprite = Arts("", 10);
		ui.lifeObj = Digits("Heart", hud, 10);
		// Only even hearts are taken: i = 0 to 4 picks lifeObj[0], [2], [4], [6] and [8], so
		// heartparent[3] is Heart6's RectTransform.
		ui.heartparent = Enumerable.Range(0, 5).Select(i => ui.lifeObj[i * 2].rectTransform).ToArray();
		ui.Leftredheart = Art("Leftredheart");
		ui.Rightredheart = Art("Rightredheart");
		ui.Leftgrayheart = Art("Leftgrayheart");
		ui.Rightgrayheart = Art("Rightgrayheart");
		ui.AddlifeEffect = Prefab(Img("AddlifeEffect", null).gameObject);
		ui.OnResumeGame = Img("OnResumeGame", canvas, null, false);
		ui.OnResumeGametext = Txt("CountDown", ui.OnResumeGame.gameObject);
		ui.OnResumeGametextAnimation = ui.OnResumeGametext.gameObject.AddComponent<Animation>();
		ui.OnResumeGametextAnimation.clip = Clip("OnResumeGameTextAnimation", 1);
		// PausePanel starts inactive; the Resume and Menu buttons are put inside it once T exists.
		ui.Continue_On = Obj("PausePanel", canvas, false);

		var buttons = root.AddComponent<ButtonManager>();
		// The A and B buttons are canvas Images carrying PlayBtn and ETCButton, and the host's
		// press A and press B commands reach them through ButtonManager.
		buttons.mPlayBtnA = Img("ButtonA", canvas).gameObject.AddComponent<PlayBtn>();
		buttons.mPlayBtnB = Img("ButtonB", canvas).gameObject.AddComponent<PlayBtn>();
		buttons.mPlayBtnA.gameObject.AddComponent<ETCButton>();
		buttons.mPlayBtnB.gameObject.AddComponent<ETCButton>();
		buttons.mPlayButton_A_normal = Art("mPlayButton_A_normal");
		buttons.mPlayButton_A_Press = Art("mPlayButton_A_Press");
		buttons.mPlayButton_B_normal = Art("mPlayButton_B_normal");
		buttons.mPlayButton_B_Press = Art("mPlayButton_B_Press");

		var game = root.AddComponent<T>();
		Btn("Pause", hud, game.OnPauseGameClickHandler);
		Btn("Resume", ui.Continue_On, game.OnResumeGameClickHandler);
		Btn("Menu", ui.Continue_On, game.OnReturnGameMenuScenceClick);
		game.Busketball = Note("Busketball");
		game.Vase = Note("Vase");
		game.Stone = Note("Stone");
		game.Stool = Note("Stool");
		game.LiuLian = Note("LiuLian");
		game.Pumpkin = Note("Pumpkin");
		game.ParticleBrick = Prefab(Obj("ParticleBrick"));
		var stool = Obj("ParticleStool");
		stool.AddComponent<AudioSource>();
		// ParticleStool carries its own AudioSource, and its BurstDestroySelf gets a 0.2 second
		// clip.
		stool.AddComponent<BurstDestroySelf>().beatsAudioClip = Sound("beatsAudioClip");
		game.ParticleStool = Prefab(stool);
		// This runs after the explicit assignments above, so each public AudioClip field of T,
		// declared or inherited, gets a 0.2 second clip named after the field. The AudioClip[] on
		// the next line is not touched by Fill.
		Fill(game, name => Sound(name));
		// DigitalHint1 to DigitalHint5 fill indices 0 to 4, each 0.3 seconds long.
		game.DigitalHintSoundClip = Enumerable.Range(1, 5).Select(i => Sound("DigitalHint" + i, 0.3f)).ToArray();
		game.PromptHitTexture = Enumerable.Range(0, 5).Select(i => Tex("PromptHit" + i)).ToArray();
		var prompt = Obj("PromptAnimationEffec01");
		Add<MeshRenderer>("Num", prompt);
		game.PromptAnimationEffec01prefab = Prefab(prompt);
		game.PromptAnimationEffec02prefab = Prefab(Obj("PromptAnimationEffec02"));
		game.QuickOrReady = Prefab(Add<SpriteRenderer>("QuickOrReady").gameObject);
		game.Quick_Sprite = Art("Quick_Sprite");
		game.Ready_Sprite = Art("Ready_Sprite");
		var hit = Obj("HitEffect");
		hit.AddComponent<daji_baodianDestroyself>();
		// The 0.3 second clip carries endEvent OnSetSelfActive, on the same object as
		// daji_baodianDestroyself.
		Animate(hit, new RuntimeAnimatorController().AddState("daji_baodian", new AnimationClip { name = "daji_baodian", length = 0.3f, endEvent = "OnSetSelfActive" }));
		game.HitEffectPrefab = Prefab(hit);
		// The same opaque Black image and Fade animator as the menu scene, on this canvas.
		game.black = Black(canvas);
		game.blackanim = Fade(game.black);
		return game;
	}
}
