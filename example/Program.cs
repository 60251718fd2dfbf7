using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: does Unity's part for the game's scripts. It boots the objects that live across scenes,
/// registers a builder per scene, and runs the game from typed commands, one a line:
/// wait S, press K, release K (F, J, Escape, and A, B for the on-screen buttons), click NAME,
/// slide NAME V, show, quit. An input takes one frame. The game's Debug output goes to standard output.
/// </summary>
public static class Host
{
	public static void Main()
	{
		Boot();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			if (!Execute(line, Console.Out)) break;
	}

	/// <summary>As the game's first scene would: the music engine with its MapController and the ads,
	/// kept across scenes, started by one frame; then GameMenu is loaded.</summary>
	public static void Boot()
	{
		EngineHost.RegisterScene("GameMenu", GameMenuScene.Build);
		EngineHost.RegisterScene("Game_Novice", NoviceScene.Build);
		EngineHost.RegisterScene("MainGame", MainGameScene.Build);
		EngineHost.Build(() =>
		{
			var music = new GameObject("MusicSynthController") { tag = "MusicSynthController" };
			var map = new GameObject("MapController") { tag = "MapController" };
			map.transform.SetParent(music.transform);
			map.AddComponent<MapController>()._nowPlaying = map.AddComponent<AudioSource>();
			music.AddComponent<MusicSynthController>();
			new GameObject("GoogleMobileAdsScript") { tag = "GoogleMobileAdsScript" }.AddComponent<GoogleMobileAdsScript>();
		});
		EngineHost.Frame();
		SceneManager.LoadScene("GameMenu");
		EngineHost.Frame();
	}

	/// <summary>Runs one command; false once the player quits.</summary>
	public static bool Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		output.WriteLine("> " + line.Trim());
		try
		{
			switch (words[0])
			{
				case "wait": EngineHost.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
				case "press": Key(words[1], true, output); EngineHost.Frame(); break;
				case "release": Key(words[1], false, output); EngineHost.Frame(); break;
				case "click": Click(string.Join(" ", words.Skip(1)), output); EngineHost.Frame(); break;
				case "slide": Slide(words[1], float.Parse(words[2], CultureInfo.InvariantCulture), output); EngineHost.Frame(); break;
				case "show": Show(output); break;
				case "quit": return false;
				default: throw new FormatException();
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			output.WriteLine("commands: wait S, press K (F, J, Escape, A, B), release K, click NAME, slide NAME V, show, quit");
		}
		catch (Exception e)
		{
			EngineHost.Errors.Add(e);
			Debug.LogError(e.ToString());
		}
		return !EngineHost.QuitRequested;
	}

	/// <summary>A and B do what their ETC button events do; other keys go to Input.</summary>
	static void Key(string key, bool down, TextWriter output)
	{
		if (key == "A" || key == "B")
		{
			var buttons = Components<ButtonManager>().FirstOrDefault();
			if (buttons == null) { output.WriteLine("no A and B buttons in this scene"); return; }
			(key == "A" ? buttons.mPlayBtnA : buttons.mPlayBtnB).isBtnPressing = down;
			if (key == "A") { if (down) buttons.OnPlayBtnAPressed(); else buttons.OnPlayBtnAReleased(); }
			else { if (down) buttons.OnPlayBtnBPressed(); else buttons.OnPlayBtnBReleased(); }
			return;
		}
		var code = (KeyCode)Enum.Parse(typeof(KeyCode), key, true);
		if (down) EngineHost.Press(code); else EngineHost.Release(code);
	}

	static T[] Components<T>()
	{
		return EngineHost.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
	}

	/// <summary>The active Button, Toggle or EventTrigger of that name, as a tap on it.</summary>
	static void Click(string name, TextWriter output)
	{
		var target = EngineHost.Live().LastOrDefault(g => g.name == name && g.activeInHierarchy
			&& (g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null || g.GetComponent<EventTrigger>() != null));
		if (target == null) { output.WriteLine("nothing to click named " + name); return; }
		var button = target.GetComponent<Button>();
		var toggle = target.GetComponent<Toggle>();
		if (button != null) { if (button.interactable) button.onClick.Invoke(); else output.WriteLine(name + " is not interactable"); }
		else if (toggle != null) toggle.isOn = !toggle.isOn;
		else foreach (var entry in target.GetComponent<EventTrigger>().triggers.Where(e => e.eventID == EventTriggerType.PointerClick))
				entry.callback.Invoke(new BaseEventData());
	}

	static void Slide(string name, float value, TextWriter output)
	{
		var target = EngineHost.Live().LastOrDefault(g => g.name == name && g.activeInHierarchy);
		if (target != null && target.GetComponent<Slider>() != null) target.GetComponent<Slider>().value = value;
		else if (target != null && target.GetComponent<ScrollRect>() != null) target.GetComponent<ScrollRect>().verticalNormalizedPosition = value;
		else output.WriteLine("nothing to slide named " + name);
	}

	/// <summary>The active scene's shown Texts and Images, with their text or sprite name.</summary>
	static void Show(TextWriter output)
	{
		output.WriteLine("scene " + SceneManager.GetActiveScene().name);
		foreach (var g in EngineHost.Live().Where(g => g.activeInHierarchy))
		{
			foreach (var text in g.GetComponents<Text>()) output.WriteLine("  " + g.name + ": \"" + text.text + "\"");
			foreach (var image in g.GetComponents<Image>()) output.WriteLine("  " + g.name + " [" + (image.sprite != null ? image.sprite.name : "") + "]");
		}
	}
}
