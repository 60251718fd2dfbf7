using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Loads a song's chart and audio by name from Resources and plays the audio on _nowPlaying;
/// MusicSynthController reads the chart and the song clock from here.
/// </summary>
public class MapController : MonoBehaviour {
	public AudioSource _nowPlaying;
	NoteData currentStage;
	string musicName;

	void Awake() {
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Loads the chart smName and the audio songName, and plays the audio from its start.
	/// </summary>
	public void playSampleAudio(string songName, string smName) {
		currentStage = ParseChart(Resources.Load<TextAsset>(smName).text);
		musicName = songName;
		_nowPlaying.clip = Resources.Load<AudioClip>(songName);
		_nowPlaying.time = 0;
		_nowPlaying.Play();
	}

	/// <summary>
	/// Reads "#OFFSET:seconds;", "#BPMS:0.000=bpm;" and "#NOTES:" followed by bars separated by
	/// commas, each bar one NotesValue a line, ending with ";".
	/// </summary>
	public static NoteData ParseChart(string text) {
		NoteData data = new NoteData();
		foreach (string part in text.Split(';')) {
			string tag = part.Trim();
			int colon = tag.IndexOf(':');
			if (!tag.StartsWith("#") || colon < 0) {
				continue;
			}
			string value = tag.Substring(colon + 1).Trim();
			switch (tag.Substring(1, colon - 1).Trim().ToUpperInvariant()) {
				case "OFFSET":
					data.offset = float.Parse(value, CultureInfo.InvariantCulture);
					break;
				case "BPMS":
					data.bpm = float.Parse(value.Substring(value.IndexOf('=') + 1), CultureInfo.InvariantCulture);
					break;
				case "NOTES":
					foreach (string bar in value.Split(',')) {
						List<Notes> notes = new List<Notes>();
						foreach (string line in bar.Split('\n')) {
							if (line.Trim().Length > 0) {
								notes.Add(new Notes { NotesValue = line.Trim() });
							}
						}
						data.bars.Add(notes);
					}
					break;
			}
		}
		return data;
	}

	public NoteData getCurrentStage() {
		return currentStage;
	}

	public float GetOneBeatTime() {
		return 60f / currentStage.bpm;
	}

	public float getCurrentOffset() {
		return currentStage == null ? 0 : currentStage.offset;
	}

	public float getSongTimer() {
		return _nowPlaying.time;
	}

	public bool GetMusicPlaying() {
		return _nowPlaying.isPlaying;
	}

	public void PausePlay() {
		_nowPlaying.Pause();
	}

	public void ResumePlay() {
		_nowPlaying.UnPause();
	}

	public void MusicStop() {
		_nowPlaying.Stop();
	}

	public void SetVolume(float volume) {
		_nowPlaying.volume = volume;
	}

	public void SetMusicPitch(float pitch) {
		_nowPlaying.pitch = pitch;
	}

	public void SetLoop(bool loop) {
		_nowPlaying.loop = loop;
	}

	public string GetMusicName() {
		return musicName;
	}

	/// <summary>
	/// Loads the clip at path in the background and calls done once it is loaded.
	/// </summary>
	public void LoadSingleAsset(string path, Action done) {
		StartCoroutine(LoadAsset(path, done));
	}

	IEnumerator LoadAsset(string path, Action done) {
		ResourceRequest request = Resources.LoadAsync<AudioClip>(path);
		yield return request;
		if (done != null) {
			done();
		}
	}
}
