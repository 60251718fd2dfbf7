/*
 * Drives a MusicSynthController over the levels' songs and over charts written at test time, and
 * checks the beat, half-beat, next-bar, start and end events it reports to a recording listener.
 * Music builds the scene objects the controller needs, and WriteChart writes a chart and a silent
 * WAV under one name. One controller serves every song in a test, so each song gets a fresh
 * Listener, set as gameController before StartPlay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MusicEngineTests : Play
{
	class Listener : IMusicBeatsListener
	{
		public readonly List<string> heard = new List<string>();
		public MusicSynthController music;
		/// <summary>
		/// Each entry carries the play time rounded to three decimals, so expected strings such as
		/// "beat 1.1 at 0.25" compare exactly.
		/// </summary>
		void Hear(string what) { heard.Add(what + " at " + Math.Round(music.GetCurrentPlayTime(), 3)); }
		/// <summary>
		/// Only beat 3 appends the next beat, which is beat 0 of the following bar with that bar's
		/// first value, as in "beat 1.3 then 0=2".
		/// </summary>
		public void OnBeat(int wavIndex, int beatIndex, int value, int nextBeatIndex, int nextBeatValue) { Hear("beat " + wavIndex + "." + beatIndex + (beatIndex == 3 ? " then " + nextBeatIndex + "=" + nextBeatValue : "")); }
		public void OnHalfBeat(int wavIndex, int beatIndex, int value) { Hear("half " + wavIndex + "." + beatIndex + "=" + value); }
		public void OnMusicStart() { heard.Add("start"); }
		public void OnMusicEnd(int optFlag) { heard.Add("end"); }
		public void OnMusicLoop(int loopIndex, float optRate) { }
		public void OnMusicNextWave(List<Notes> notes, List<Notes> NextNotes) { Hear("next " + First(notes) + " " + First(NextNotes)); }
		/// <summary>
		/// Gives "none" for a null bar and "empty" for a bar with no notes.
		/// </summary>
		static string First(List<Notes> bar) { return bar == null ? "none" : bar.Count == 0 ? "empty" : bar[0].NotesValue; }
	}

	/// <summary>Bars 0 to count - 1 of a chart, bar n starting with the value n and ending with n7.</summary>
	static IEnumerable<string> Bars(int count) { return Enumerable.Range(0, count).Select(n => n + "\n0\n0\n0\n0\n0\n0\n" + (n * 10 + 7)); }

	/// <summary>A chart of the test's own at 240 bpm (a bar a second), with 6.25 s of audio.</summary>
	static void WriteChart(string name, IEnumerable<string> bars)
	{
		string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		// Offset 0 and 240 bpm make a beat 0.25 s and a four-beat bar one second; bars are joined
		// by commas and closed by a semicolon.
		File.WriteAllText(Path.Combine(folder, name + ".txt"), "#OFFSET:0.000;\n#BPMS:0.000=240.000;\n#NOTES:\n" + string.Join(",\n", bars) + "\n;\n");
		int samples = 6250;
		var wav = new MemoryStream();
		var w = new BinaryWriter(wav);
		// Mono 8-bit PCM at 1000 samples a second, so 6250 samples give 6.25 s, each at the
		// unsigned midpoint 128; the RIFF size is 36 header bytes plus the data.
		w.Write("RIFF".ToCharArray()); w.Write(36 + samples); w.Write("WAVEfmt ".ToCharArray());
		w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(1000); w.Write(1000); w.Write((short)1); w.Write((short)8);
		w.Write("data".ToCharArray()); w.Write(samples); w.Write(Enumerable.Repeat((byte)128, samples).ToArray());
		File.WriteAllBytes(Path.Combine(folder, name + ".wav"), wav.ToArray());
	}

	static MusicSynthController Music()
	{
		MusicSynthController music = null;
		EngineHost.Build(() =>
		{
			var map = new GameObject("MapController") { tag = "MapController" };
			map.AddComponent<MapController>()._nowPlaying = map.AddComponent<AudioSource>();
			music = new GameObject("MusicSynthController") { tag = "MusicSynthController" }.AddComponent<MusicSynthController>();
		});
		return music;
	}

	[Fact]
	public void EverySongOfTheConfigsPlaysItsLastBarAndEnds()
	{
		var music = Music();
		foreach (BaseConfig config in new BaseConfig[] { new MenuLevelConfig(), new DelayNoviceLevelConfig(), new NoviceLevelConfig(), new LevelConfig() })
		{
			config.InitConfig();
			for (int level = 1; level <= config.GetLevelCount(); level++)
			{
				var listener = new Listener { music = music };
				music.gameController = listener;
				music.StartPlay(config.GetLevelDataWithLevel(level));
				int bars = music.GetMapcontroller().getCurrentStage().bars.Count;
				EngineHost.RunSeconds(bars * 4 * music.GetBeatTime());
				// Wav indexes run up to bars - 1, so this checks that the final bar's last
				// half-beat was reported.
				Assert.Contains(listener.heard, h => h.StartsWith("half " + (bars - 1) + ".7="));
				Assert.Equal("end", listener.heard.Last());
			}
		}
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ReportsBeatsBarsAndTheEndOnTheChartsTimingAndRewindsThreeBars()
	{
		WriteChart("TestChart", Bars(7));
		var music = Music();
		var listener = new Listener { music = music };
		music.gameController = listener;
		music.StartPlay(new LevelData { SongName = "TestChart", SmName = "TestChart", Volume = 1 });

		EngineHost.RunSeconds(1.1f);
		// Play opens on bar 1, whose first value is 1. Half-beats come every 0.125 s, so the
		// second one shows at 0.133.
		Assert.Equal(new[] { "start", "beat 1.0 at 0.017", "half 1.0=1 at 0.017", "next 1 2 at 0.017", "half 1.1=0 at 0.133", "beat 1.1 at 0.25",
			"half 1.2=0 at 0.25" }, listener.heard.Take(7));
		Assert.Contains("half 1.7=17 at 0.883", listener.heard);
		Assert.Contains("beat 1.3 then 0=2 at 0.767", listener.heard);
		Assert.Contains(listener.heard, h => h.StartsWith("beat 2.0 at 1.0"));
		// Next-bar events come once per pair of bars, so bars 3 and 4 are announced only near the
		// end of bar 2.
		Assert.DoesNotContain(listener.heard, h => h.StartsWith("next 3"));

		EngineHost.RunSeconds(1);
		Assert.Contains("next 3 4 at 1.883", listener.heard);

		EngineHost.RunSeconds(2.5f);
		// After 4.6 s the target wave is 5; BackForSeconds moves it back three, to 2, and the
		// audio time back 3 s.
		Assert.Equal(5, music.GetTargetWaveIndex());
		float before = music.GetMapcontroller()._nowPlaying.time;
		music.BackForSeconds();
		Assert.Equal(2, music.GetTargetWaveIndex());
		Assert.Equal(before - 3, music.GetMapcontroller()._nowPlaying.time, 3);

		listener.heard.Clear();
		EngineHost.RunSeconds(6);
		// The rewind replays the announcement of bars 3 and 4. With 7 bars nothing follows bars 5
		// and 6, so the last event reads none none.
		Assert.Equal(new[] { "next 3 4 at 1.883", "next 5 6 at 3.883", "next none none at 5.883" }, listener.heard.Where(h => h.StartsWith("next")));
		Assert.Equal(new[] { "end" }, listener.heard.Where(h => h == "end"));
		Assert.False(music.GetMusicPlaying());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ChartsOfTwoBarsOrEndingInAnEmptyBarPlayToTheirEnd()
	{
		WriteChart("TwoBars", Bars(2));
		WriteChart("EmptyLastBar", Bars(3).Concat(new[] { "" }));
		var music = Music();
		// Two bars leave bar 1 without a partner; with an empty fourth bar, bar 3 reports empty.
		foreach (var chart in new[] { ("TwoBars", "next 1 none at 0.017"), ("EmptyLastBar", "next empty none at 1.883") })
		{
			var listener = new Listener { music = music };
			music.gameController = listener;
			music.StartPlay(new LevelData { SongName = chart.Item1, SmName = chart.Item1, Volume = 1 });
			EngineHost.RunSeconds(7);
			Assert.Contains(chart.Item2, listener.heard);
			Assert.Equal("end", listener.heard.Last());
		}
		Assert.Empty(EngineHost.Errors);
	}
}
