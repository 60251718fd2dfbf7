// Stand-in for Unity's engine (UnityEngine): audio, animators and legacy animations on EngineHost's clock,
// and what only draws (materials, textures, sprites, renderers, particles), which holds its values and nothing more.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the audio and animation state that moves in Tick on EngineHost's clock: an AudioSource
	/// advances its time by pitch, an Animator walks a RuntimeAnimatorController's states and
	/// transitions, driving clip values and sending end events, and a legacy Animation counts down
	/// a clip's length.
	/// </summary>
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}

		/// <summary>The length comes from the WAV header: the data chunk's size over the byte rate.</summary>
		internal static AudioClip FromWav(string name, byte[] wav)
		{
			int byteRate = BitConverter.ToInt32(wav, 28);
			for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
				if (System.Text.Encoding.ASCII.GetString(wav, at, 4) == "data")
					return new AudioClip { name = name, length = (float)BitConverter.ToInt32(wav, at + 4) / byteRate };
			throw new FormatException(name + ".wav has no data chunk");
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1, pitch = 1;
		[NonSerialized] bool playing, paused;
		[NonSerialized] float position;

		public float time { get { return position; } set { position = value; } }
		public bool isPlaying { get { return playing && !paused; } }
		public void Play()
		{
			playing = clip != null;
			paused = false;
			position = 0;
		}
		public void Pause() { paused = playing; }
		public void UnPause() { paused = false; }
		public void Stop() { playing = paused = false; position = 0; }
		/// <summary>
		/// Plays nothing in this stub, unlike Unity, which plays the clip once over whatever the
		/// source is already playing.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { }

		/// <summary>Time moves with the clock times pitch; at the clip's end it stops, back at 0, unless looping.</summary>
		internal override void Tick(float dt)
		{
			if (!isPlaying) return;
			position += dt * pitch;
			if (position < clip.length) return;
			if (loop) position -= clip.length;
			else Stop();
		}
	}

	/// <summary>A clip may drive one value over its length (drive gets the progress 0..1) and may name a
	/// method that its end calls on the object's scripts, as an animation event does.</summary>
	public class AnimationClip : Object
	{
		public float length;
		public bool loop;
		public Action<GameObject, float> drive;
		public string endEvent;
	}

	/// <summary>States with a clip and the state that follows its end; the first state is the default.
	/// Transitions go from a state (null for any) on a trigger or a bool.</summary>
	public class RuntimeAnimatorController : Object
	{
		internal class State { public string name, next; public AnimationClip clip; }
		internal class Transition { public string from, to, parameter; public bool value; }
		internal readonly List<State> states = new List<State>();
		internal readonly List<Transition> transitions = new List<Transition>();

		public AnimationClip[] animationClips { get { return states.Where(s => s.clip != null).Select(s => s.clip).Distinct().ToArray(); } }
		public RuntimeAnimatorController AddState(string name, AnimationClip clip, string next = null)
		{
			states.Add(new State { name = name, clip = clip, next = next });
			return this;
		}
		public RuntimeAnimatorController AddTransition(string from, string to, string parameter, bool value = true)
		{
			transitions.Add(new Transition { from = from, to = to, parameter = parameter, value = value });
			return this;
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string state;
		public float normalizedTime { get; }
		internal AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }
		public bool IsName(string name) { return state == name; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1;
		[NonSerialized] RuntimeAnimatorController.State current;
		[NonSerialized] float normalized;
		[NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();

		/// <summary>On activation it starts again from its default state with its parameters reset.</summary>
		internal override void OnEngineEnable()
		{
			bools.Clear();
			triggers.Clear();
			Enter(runtimeAnimatorController.states[0].name);
		}

		void Enter(string state)
		{
			current = runtimeAnimatorController.states.First(s => s.name == state);
			normalized = 0;
		}

		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); normalized = normalizedTime; }
		public void PlayInFixedTime(string stateName, int layer, float fixedTime)
		{
			Enter(stateName);
			normalized = current.clip != null && current.clip.length > 0 ? fixedTime / current.clip.length : 0;
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(current.name, normalized); }

		internal override void Tick(float dt)
		{
			foreach (var t in runtimeAnimatorController.transitions)
			{
				if (t.from != null && t.from != current.name) continue;
				bool go = triggers.Remove(t.parameter) || t.to != current.name && bools.TryGetValue(t.parameter, out bool b) && b == t.value;
				if (go) { Enter(t.to); break; }
			}
			AnimationClip clip = current.clip;
			float before = normalized;
			normalized += clip != null && clip.length > 0 ? dt * speed / clip.length : 1;
			if (clip != null && clip.drive != null) clip.drive(gameObject, clip.loop ? normalized % 1 : Math.Min(normalized, 1));
			if (before < 1 && normalized >= 1)
			{
				if (clip != null && clip.endEvent != null)
					foreach (var script in GetComponents<MonoBehaviour>()) EngineHost.Send(script, clip.endEvent);
				if (current.next != null && (clip == null || !clip.loop)) Enter(current.next);
			}
		}
	}

	/// <summary>Legacy Animation: plays its clips by name on the clock.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public AnimationClip[] clips = new AnimationClip[0];
		[NonSerialized] AnimationClip playing;
		[NonSerialized] float elapsed;

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			playing = clips.Concat(new[] { clip }).FirstOrDefault(c => c != null && c.name == animation);
			elapsed = 0;
			return playing != null;
		}
		public void Stop() { playing = null; }

		internal override void Tick(float dt)
		{
			if (playing == null) return;
			elapsed += dt;
			if (elapsed >= playing.length && !playing.loop) playing = null;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader here, unlike Unity, which returns null for a name it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue;
		[NonSerialized] public readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public void SetTexture(string property, Texture texture) { values[property] = texture; }
		public void SetColor(string property, Color color) { values[property] = color; }
		public void SetTextureOffset(string property, Vector2 offset) { values[property + "_Offset"] = offset; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name }; }
	}

	public class Renderer : Component
	{
		Material shownMaterial;
		public Material material
		{
			// An unset material here is a new one with no shader, whereas Unity hands back a
			// per-renderer copy of the shared material.
			get { return shownMaterial ?? (shownMaterial = new Material(null)); }
			set { shownMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; }
	public class ParticleSystemRenderer : Renderer { public Vector3 pivot; }

	public class ParticleSystem : Component
	{
		public class EmissionModule { public float rateOverTime; }
		public class ForceOverLifetimeModule { public float x, y, z; }
		public class MainModule { public float startRotation, startSpeed; }
		public class VelocityOverLifetimeModule { public float x, y, z; }
		public EmissionModule emission { get; } = new EmissionModule();
		public ForceOverLifetimeModule forceOverLifetime { get; } = new ForceOverLifetimeModule();
		public MainModule main { get; } = new MainModule();
		public VelocityOverLifetimeModule velocityOverLifetime { get; } = new VelocityOverLifetimeModule();
		/// <summary>
		/// Emits nothing here, unlike Unity; the modules are also classes whose fields only hold
		/// values, where Unity's are structs that write into the system.
		/// </summary>
		public void Play() { }
	}

	/// <summary>Only compiles: the game calls it on Android alone, which this platform is not.</summary>
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { throw new NotSupportedException("Android only"); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
