// Stand-in for Unity's engine (UnityEngine): vectors, colours, time, input, player prefs, application,
// debug output, resources and scenes, on EngineHost's simulated clock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public static Quaternion Euler(float x, float y, float z)
		{
			double r = Math.PI / 360;
			double cx = Math.Cos(x * r), sx = Math.Sin(x * r), cy = Math.Cos(y * r), sy = Math.Sin(y * r), cz = Math.Cos(z * r), sz = Math.Sin(z * r);
			return new Quaternion((float)(sx * cy * cz + cx * sy * sz), (float)(cx * sy * cz - sx * cy * sz),
				(float)(cx * cy * sz - sx * sy * cz), (float)(cx * cy * cz + sx * sy * sz));
		}
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Cos(float f) { return (float)Math.Cos(f); }
	}

	public static class Time
	{
		public static float time { get { return (float)EngineHost.now; } }
		/// <summary>
		/// This is always one frame of the simulated clock, even inside FixedUpdate, where Unity
		/// gives the fixed step instead.
		/// </summary>
		public static float deltaTime { get { return EngineHost.FrameTime; } }
		/// <summary>
		/// This follows the simulated clock rather than wall-clock time as in Unity, so it stands
		/// still between frames.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)EngineHost.now; } }
	}

	public enum KeyCode { Escape = 27, F = 102, J = 106 }

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return EngineHost.held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return EngineHost.down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return EngineHost.up.Contains(key); }
	}

	public enum RuntimePlatform { LinuxPlayer = 13, Android = 11, IPhonePlayer = 8 }

	public static class Application
	{
		/// <summary>GAME_DATA_PATH moves both folders (the tests use a temporary one).</summary>
		public static string persistentDataPath { get { return Folder(Root()); } }
		public static string temporaryCachePath { get { return Folder(Path.Combine(Root(), "cache")); } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>
		/// The value is kept but ignored, because frames advance only as the host calls
		/// EngineHost.Frame.
		/// </summary>
		public static int targetFrameRate { get; set; }
		/// <summary>
		/// This only sets the flag that stops RunFrames; no OnApplicationQuit message is sent, as
		/// Unity would send.
		/// </summary>
		public static void Quit() { EngineHost.QuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		static string Root()
		{
			string root = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
			return string.IsNullOrEmpty(root) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RhythmGame") : root;
		}
		static string Folder(string path) { Directory.CreateDirectory(path); return path; }
	}

	public static class Debug
	{
		static void Write(string kind, object message) { EngineHost.Log.WriteLine("[" + Time.time.ToString("0.000", CultureInfo.InvariantCulture) + "] " + kind + message); }
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("warning: ", message); }
		public static void LogError(object message) { Write("error: ", message); }
	}

	/// <summary>Kept in prefs.txt in Application.persistentDataPath, one "kind key value" a line.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string File() { return Path.Combine(Application.persistentDataPath, "prefs.txt"); }
		internal static void Reload() { values = null; }
		static Dictionary<string, string> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (System.IO.File.Exists(File()))
				foreach (string line in System.IO.File.ReadAllLines(File()))
				{
					string[] parts = line.Split(new[] { '\t' }, 2);
					if (parts.Length == 2) values[parts[0]] = parts[1];
				}
			return values;
		}
		static string Get(string kind, string key) { return Values().TryGetValue(kind + ":" + key, out string v) ? v : null; }
		static void Set(string kind, string key, string value)
		{
			foreach (string other in new[] { "i", "f", "s" }) Values().Remove(other + ":" + key);
			Values()[kind + ":" + key] = value;
			// Each set rewrites prefs.txt at once, whereas Unity writes prefs to disk on quit or
			// on PlayerPrefs.Save.
			System.IO.File.WriteAllLines(File(), Values().Select(p => p.Key + "\t" + p.Value));
		}
		public static bool HasKey(string key) { return Values().Keys.Any(k => k.Substring(2) == key); }
		public static int GetInt(string key) { return int.Parse(Get("i", key) ?? "0", CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return float.Parse(Get("f", key) ?? "0", CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return Get("s", key) ?? ""; }
		public static void SetInt(string key, int value) { Set("i", key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set("f", key, value.ToString("R", CultureInfo.InvariantCulture)); }
		/// <summary>
		/// Line breaks become spaces so the value fits on one line of the file; Unity keeps them.
		/// </summary>
		public static void SetString(string key, string value) { Set("s", key, value.Replace("\n", " ")); }
	}

	public class HideInInspector : Attribute { }
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public sealed class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

	/// <summary>Files by name from the Resources folder next to the binaries: charts as .txt, audio as .wav.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (typeof(T) == typeof(TextAsset) && System.IO.File.Exists(file + ".txt"))
				return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = System.IO.File.ReadAllText(file + ".txt") };
			if (typeof(T) == typeof(AudioClip) && System.IO.File.Exists(file + ".wav"))
				return (T)(Object)AudioClip.FromWav(Path.GetFileName(path), System.IO.File.ReadAllBytes(file + ".wav"));
			// Only text and WAV audio are found here, and any other asset type gives null, where
			// Unity would load it.
			return null;
		}

		/// <summary>Done on the next frame, as a background load would be.</summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest { asset = Load<T>(path), doneAt = EngineHost.frame + 1 };
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
		public static Scene GetActiveScene() { return new Scene { name = EngineHost.ActiveScene }; }
	}
}

namespace UnityEngine.Rendering
{
	public class SortingGroup : Behaviour { public int sortingOrder; }
}
