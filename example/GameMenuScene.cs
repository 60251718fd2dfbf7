/*
 * Builds the menu scene's objects with the Scenes helpers and wires them to MenuController, which
 * is created first. The three buttons are bound to its show methods before the panels they open
 * are assigned. Each panel builder creates its panel inactive under the canvas and attaches the
 * panel's own component. It then connects the panel's buttons, toggles and slider to that
 * component and returns the panel for MenuController to hold. The black Image and the Fade
 * animator on it end up in menu.black and menu.anim.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// The GameMenu scene: the panda and the title on the beat, the black fade, and the Settings,
/// Leaderboard and Rate panels with their buttons.
/// </summary>
public static class GameMenuScene
{
	public static void Build()
	{
		var canvas = Obj("Canvas");
		var root = Obj("MenuController");
		root.tag = "GameController";
		var menu = root.AddComponent<MenuController>();
		menu.Idleani = Animate(Obj("Panda"), Loop("xiongmao_daiji"));

		var title = Obj("TitleText");
		Animate(title, Loop("kaichang_wenzi"));
		var tap = Txt("Title", title, "Tap to start");
		// The EventTrigger gets no entries here. The host's click command finds this text by that
		// component and invokes whatever PointerClick entries it holds at that time.
		tap.gameObject.AddComponent<EventTrigger>();
		var blink = tap.gameObject.AddComponent<FontBlinking>();
		blink.loadingText = tap;
		blink.minOpacity = 0.2f;
		blink.r = 0.4f;
		// title is handed to EngineHost.Prefab only after its Title text, EventTrigger and
		// FontBlinking are attached.
		menu.kaichangwenzifprefab = EngineHost.Prefab(title);

		// These delegates are bound to menu now but run only when clicked. That is why
		// menu.Setting and the other panels can still be assigned on the lines below.
		Btn("SettingButton", canvas, menu.ShowSetting);
		Btn("LeaderBoardButton", canvas, menu.ShowLeaderBoard);
		Btn("RateButton", canvas, menu.ShowComment);
		menu.Setting = Settings(canvas);
		menu.LeaderBoard = LeaderBoard(canvas);
		menu.Comment = Rate(canvas);
		// Black is opaque at creation; the FadeOut state of the animator built by Fade lowers its
		// alpha.
		menu.black = Black(canvas);
		menu.anim = Fade(menu.black);
	}

	static GameObject Settings(GameObject canvas)
	{
		// Inactive at creation, so the whole Settings panel and everything under it stays hidden
		// until something activates it.
		var panel = Obj("SettingPanel", canvas, false);
		var left = Img("Image_Left", panel, "A");
		left.rectTransform.anchoredPosition = new Vector2(-100, 0);
		var right = Img("Image_Right", panel, "B");
		right.rectTransform.anchoredPosition = new Vector2(100, 0);
		var group = panel.AddComponent<ToggleGroup>();
		var on = Toggle("ToggleOn", panel, group, true);
		var off = Toggle("ToggleOff", panel, group, false);
		var slider = Add<Slider>("DelaySlider", panel);
		var delay = Txt("CurrentDelay", panel);
		var settings = panel.AddComponent<SettingPanel>();
		settings.Image_Left = left;
		settings.Image_Right = right;
		settings.ToggleOn = on;
		settings.ToggleOff = off;
		settings.slider = slider;
		settings.CurrentDelay = delay;
		// Each foreach iteration captures its own toggle, so ToggleOn's listener passes ToggleOn
		// and ToggleOff's passes ToggleOff. Both fire on any change, including a toggle turning
		// off, and the bool is not passed on.
		foreach (var toggle in new[] { on, off }) toggle.onValueChanged.AddListener(v => settings.ChangeToggleInput(toggle));
		// The slider's new value is dropped here; SettingPanel gets only the call.
		slider.onValueChanged.AddListener(v => settings.SliderChanggeValue());
		Btn("ChangeAB", panel, settings.ChangeAB);
		Btn("CloseSetting", panel, settings.ClosePanel);
		return panel;
	}

	/// <summary>A toggle with MenuToggleController showing its check image while it is on.</summary>
	static Toggle Toggle(string name, GameObject parent, ToggleGroup group, bool on)
	{
		var toggle = Img(name, parent).gameObject.AddComponent<Toggle>();
		// isOn is set before the group and any listener are attached, so this starting value calls
		// no listener that this file adds.
		toggle.isOn = on;
		toggle.group = group;
		// The check child starts active only for a toggle built on, matching isOn; afterwards the
		// MenuToggleController listener receives it on every change.
		var check = Img(name + "Check", toggle.gameObject, "Check", on).gameObject;
		var controller = toggle.gameObject.AddComponent<MenuToggleController>();
		toggle.onValueChanged.AddListener(v => controller.OnToggleChangeed(check));
		return toggle;
	}

	static GameObject Row(string name, GameObject parent)
	{
		var row = Obj(name, parent);
		Txt("Text_Ranking", row);
		Txt("Text_Name", row);
		Txt("Text_Score", row);
		Img("Image", row);
		return row;
	}

	static GameObject LeaderBoard(GameObject canvas)
	{
		var panel = Obj("LeaderBoardPanel", canvas, false);
		var scroll = Add<ScrollRect>("Scroll", panel);
		var content = Obj("Content", scroll.gameObject);
		var group = panel.AddComponent<ToggleGroup>();
		var board = panel.AddComponent<LeaderBoardUI>();
		board.contentRect = (RectTransform)content.transform;
		board.contentSizeFitter = content.AddComponent<ContentSizeFitter>();
		board.ItemParent = content;
		board.ScrollRect = scroll;
		board.Shade = Obj("Shade", panel);
		// ScoreItem is built with no parent and handed to EngineHost.Prefab, while MyItem stays in
		// the panel; both get the same four children from Row.
		board.ScoreItem = EngineHost.Prefab(Row("ScoreItem", null));
		board.MyItem = Row("MyItem", panel);
		board.toggleGroup = group;
		board.dayToggle = Add<Toggle>("Daily", panel);
		board.WeekToggle = Add<Toggle>("Weekly", panel);
		board.AllTimeToggle = Add<Toggle>("AllTime", panel);
		// All three toggles share one ToggleGroup; none of them is set on here.
		foreach (var toggle in new[] { board.dayToggle, board.WeekToggle, board.AllTimeToggle }) toggle.group = group;
		// Each listener passes its own toggle, whether it turned on or off.
		board.dayToggle.onValueChanged.AddListener(v => board.SelectDaily(board.dayToggle));
		board.WeekToggle.onValueChanged.AddListener(v => board.SelectWeekly(board.WeekToggle));
		board.AllTimeToggle.onValueChanged.AddListener(v => board.SelectAllTime(board.AllTimeToggle));
		Btn("CloseLeaderBoard", panel, board.ClosePanel);
		return panel;
	}

	static GameObject Rate(GameObject canvas)
	{
		var panel = Obj("RatePanel", canvas, false);
		var rate = panel.AddComponent<CommentPanel>();
		// RedStar and GrayStar are loose sprites; neither is attached to an object here.
		rate.RedStar = Art("RedStar");
		rate.GrayStar = Art("GrayStar");
		// Range(1, 5) yields 1 to 5, so the button Star3 calls OnAppStoreStartClick(3) and its
		// Image is StarImage[2]. ToArray creates all five buttons right here.
		rate.StarImage = Enumerable.Range(1, 5).Select(i => Btn("Star" + i, panel, () => rate.OnAppStoreStartClick(i)).GetComponent<Image>()).ToArray();
		rate.RateUs = Txt("RateUs", panel);
		Btn("Submit", panel, rate.SubmitAppScore);
		Btn("Nora", panel, rate.DownloadNora);
		Btn("PerfectPiano", panel, rate.DownloadPerfectPiano);
		Btn("CloseRate", panel, rate.ClosePanel);
		return panel;
	}
}
