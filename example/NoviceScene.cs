/*
 * Builds the novice scene on a GameRig with NoviceGameController. It adds the counts text, the
 * two-row beat strip, the faces, eight markers under one ImageEffect, and the coaching panel.
 * NoviceGameController and NoviceEvaluateController are wired to each other, and the delay panel
 * starts hidden.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// The Game_Novice scene: the game rig with NoviceGameController, the coaching dialogue and the
/// latency panel (NoviceEvaluateController), the beat strip with its eight markers (ImageEffect),
/// the smile and cry faces, the sets count and Skip.
/// </summary>
public static class NoviceScene
{
	public static void Build()
	{
		var canvas = Obj("Canvas");
		var novice = GameRig<NoviceGameController>(canvas);
		novice.countstext = Txt("Counts", canvas);
		var strip = Obj("BeatStrip", canvas);
		novice.rectTransformparrent = (RectTransform)strip.transform;
		novice.Firstchide = (RectTransform)Obj("FirstRow", strip).transform;
		// The rows sit at y = 100 and y = -100, both from x = 40, the same spots as the first
		// marker of each row below.
		novice.Firstchide.anchoredPosition3D = new Vector3(40, 100, 0);
		novice.Thefifthchide = (RectTransform)Obj("SecondRow", strip).transform;
		novice.Thefifthchide.anchoredPosition3D = new Vector3(40, -100, 0);
		// Face is built with no parent; only the Image found on the object EngineHost.Prefab
		// returns is kept.
		novice.HintInformation = EngineHost.Prefab(Img("Face", null).gameObject).GetComponent<Image>();
		novice.LaughFacesprite = Art("Smile");
		novice.CryFacesprite = Art("Cry");
		novice.NormalFacesprite = Art("NormalFace");
		// Skip and, below, Replay get empty listeners, so a click runs nothing through them.
		novice.Skipbutton = Btn("Skip", canvas, () => { });

		var markers = Obj("Markers", canvas);
		for (int i = 0; i < 8; i++)
		{
			var marker = Img("Marker" + i, markers, "normal");
			// Markers 0 to 3 form the top row and 4 to 7 the bottom, 140 apart from x = 40. For
			// example, Marker5 has i % 4 = 1, giving x = 180 and y = -100, and Marker3 lands at x
			// = 460, y = 100.
			marker.rectTransform.anchoredPosition3D = new Vector3(40 + i % 4 * 140, i < 4 ? 100 : -100, 0);
			marker.gameObject.AddComponent<Novice>();
			// Each marker gets the hit and the normal clip of 0.2 seconds, and no default clip.
			marker.gameObject.AddComponent<Animation>().clips = new[] { Clip("NoviceHitAnimation", 0.2f), Clip("NoviceNomalAnimation", 0.2f) };
		}
		var effect = markers.AddComponent<ImageEffect>();
		effect.APressed = Art("APressed");
		effect.BPressed = Art("BPressed");
		effect.BPresseding = Art("BPresseding");
		effect.BReleased = Art("BReleased");
		effect.normal = Art("normal");
		novice.imageEffect = effect;

		var coach = Obj("NoviceEvaluate", canvas);
		var evaluate = coach.AddComponent<NoviceEvaluateController>();
		novice.noviceEvaluateController = evaluate;
		// The two controllers point at each other, set one right after the other.
		evaluate.gameController = novice;
		evaluate.EevaluatePanel = Img("DialoguePanel", coach);
		evaluate.EvaluateText = Txt("Dialogue", evaluate.EevaluatePanel.gameObject);
		evaluate.EvaluatePlayerimage = Img("Coach", evaluate.EevaluatePanel.gameObject);
		evaluate.EvaluatePlayersprites = Arts("Coach", 10);
		Btn("Next", evaluate.EevaluatePanel.gameObject, evaluate.EvaluateButtonOnClick);
		evaluate.againNoviceButton = Btn("Replay", canvas, () => { });
		evaluate.EvaluateAnimation = coach.AddComponent<Animation>();
		evaluate.EvaluateAnimation.clip = Clip("EvaluateMoveAniamtionforward", 0.4f);
		// clip is the forward move and also first in clips, with the backward move second.
		evaluate.EvaluateAnimation.clips = new[] { evaluate.EvaluateAnimation.clip, Clip("EvaluateMoveAniamtionbackward", 0.4f) };
		// The delay panel starts inactive with its slider, text and OK button inside. The slider
		// listener drops the value and just calls OnSliderValueChange.
		evaluate.SetDelayTimePanel = Img("DelayPanel", coach, null, false);
		evaluate.TimeDelaySlider = Add<Slider>("DelaySlider", evaluate.SetDelayTimePanel.gameObject);
		evaluate.TimeDelaySlider.onValueChanged.AddListener(v => evaluate.OnSliderValueChange());
		evaluate.TimeDelaySliderText = Txt("DelayText", evaluate.SetDelayTimePanel.gameObject);
		Btn("OK", evaluate.SetDelayTimePanel.gameObject, evaluate.OnSetDelayOKClick);
		// The light starts on art named LightClose, which is a different Sprite object from
		// LightingSpreteClose because each Art call makes a new one.
		evaluate.LightingImage = Img("Light", canvas, "LightClose");
		evaluate.LightingSpreteOpen = Art("LightOpen");
		evaluate.LightingSpreteClose = Art("LightClose");
	}
}
