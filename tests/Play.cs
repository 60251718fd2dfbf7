using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the host does, in a data folder of its own, and plays it: typed commands, lookups
/// by name, and a player who punches each object on its beat.
/// </summary>
public abstract class Play
{
	static readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	[ModuleInitializer]
	internal static void UseTemporaryFolder() { Environment.SetEnvironmentVariable("GAME_DATA_PATH", data); }

	protected readonly StringWriter output = new StringWriter();

	protected Play()
	{
		EngineHost.Reset();
		if (Directory.Exists(data)) foreach (var file in Directory.GetFiles(data)) File.Delete(file);
		EngineHost.Log = output;
	}

	protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

	protected void Do(params string[] commands)
	{
		foreach (var command in commands) Host.Execute(command, output);
	}

	/// <summary>Boots and loads a scene straight away, as its first load from the menu would, and runs
	/// the frame in which its scripts start.</summary>
	protected void Open(string scene)
	{
		Host.Boot();
		if (scene != "GameMenu")
		{
			SceneManager.LoadScene(scene);
			EngineHost.Frame();
		}
		EngineHost.Frame();
	}

	protected static T Find<T>() { return EngineHost.Live().SelectMany(g => g.GetComponents<T>()).FirstOrDefault(); }
	protected static GameObject Named(string name) { return EngineHost.Live().LastOrDefault(g => g.name == name); }
	protected static string TextOf(string name) { return Named(name).GetComponent<Text>().text; }
	protected static string SpriteOf(string name) { return Named(name).GetComponent<Image>().sprite.name; }

	/// <summary>The shown digits of a row of digit images, such as Score0..Score5.</summary>
	protected static string Digits(string prefix, int count)
	{
		return string.Concat(Enumerable.Range(0, count).Select(i => Named(prefix + i)).Where(g => g.activeSelf).Select(g => g.GetComponent<Image>().sprite.name));
	}

	/// <summary>Punches each single object with A on its beat, and presses, holds and releases B on each
	/// skill note, until done or the time is up. skip picks objects to let fly by.</summary>
	protected void Punch(Func<bool> done, float seconds, Func<NoteControllerBase, bool> skip = null)
	{
		var game = Find<GameController>();
		NoteControllerBase held = null, passed = null;
		for (int frame = 0; frame < seconds * 60 && !done(); frame++)
		{
			float now = game.getCurrentPlayTime();
			if (held != null && held.accurateBtnReleasedTime - now <= EngineHost.FrameTime)
			{
				Do("release B");
				held = null;
				continue;
			}
			var note = game.noteList.FirstOrDefault();
			if (held == null && note != null && note != passed && note.accurateBeatTime - now <= EngineHost.FrameTime && game.GetMusicPlaying())
			{
				if (skip != null && skip(note)) { passed = note; continue; }
				bool skill = note.GOType == 5 || note.GOType == 6;
				Do(skill ? "press B" : "press A");
				if (skill) held = note; else Do("release A");
				continue;
			}
			EngineHost.Frame();
		}
	}
}
