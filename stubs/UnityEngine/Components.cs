// Part of the headless stand-in for the Unity engine (UnityEngine), not Unity's code: renderers, materials, textures, animations, audio, lights, particles and rigidbodies that hold their values and draw nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// ---------------- assets ----------------

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		private Shader(string name) { this.name = name; }

		/// <summary>The shader of that name; the same object for the same name.</summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader)) shaders[name] = shader = new Shader(name);
			return shader;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "New Material";
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			shader = source.shader;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;

		protected Texture() { }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Font : Object
	{
	}

	public class AnimationClip : Object
	{
		/// <summary>Length in seconds.</summary>
		public float length;
	}

	// ---------------- rendering ----------------

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		// The copy this renderer made for itself; a clone made by Instantiate makes its own.
		[NonSerialized] private Material ownMaterial;

		/// <summary>
		/// This renderer's own material: the first read copies the shared material (or makes a
		/// default one), so changing it does not change other renderers.
		/// </summary>
		public Material material
		{
			get
			{
				if (ownMaterial == null || ownMaterial != sharedMaterial)
				{
					ownMaterial = sharedMaterial != null
						? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }
						: new Material(Shader.Find("Diffuse"));
					sharedMaterial = ownMaterial;
				}
				return ownMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownMaterial = null;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	// ---------------- animation ----------------

	/// <summary>
	/// One clip's playback in an Animation. While playing, time runs with scaled game time
	/// (Time.time) times speed; a clip stops by itself at its end and rewinds to 0.
	/// </summary>
	public class AnimationState
	{
		public readonly AnimationClip clip;
		public string name;

		private float speedValue = 1f;
		private bool playing;
		private float startTime;   // Time.time when the playhead was last set
		private float startOffset; // playhead at startTime
		private float stoppedTime; // playhead while not playing

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		public float length { get { return clip != null ? clip.length : 0f; } }

		public float speed
		{
			get { return speedValue; }
			set
			{
				float t = time;
				speedValue = value;
				time = t;
			}
		}

		public float time
		{
			get
			{
				Refresh();
				return playing ? startOffset + (Time.time - startTime) * speedValue : stoppedTime;
			}
			set
			{
				Refresh();
				if (playing) { startOffset = value; startTime = Time.time; }
				else stoppedTime = value;
			}
		}

		/// <summary>True while the state plays; setting it starts or halts it where it is.</summary>
		public bool enabled
		{
			get { return IsPlaying(); }
			set
			{
				if (value) Play();
				else { float t = time; playing = false; stoppedTime = t; }
			}
		}

		internal bool IsPlaying()
		{
			Refresh();
			return playing;
		}

		internal void Play()
		{
			Refresh();
			if (playing) return;
			startOffset = stoppedTime;
			startTime = Time.time;
			playing = true;
		}

		internal void Stop()
		{
			playing = false;
			stoppedTime = 0f;
		}

		// Ends the play once the playhead has run past the clip's end.
		private void Refresh()
		{
			if (!playing) return;
			float t = startOffset + (Time.time - startTime) * speedValue;
			bool ended = speedValue > 0f ? t >= length : speedValue < 0f && t <= 0f;
			if (ended) Stop();
		}
	}

	/// <summary>Holds named clips and plays them by the clock; nothing moves.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] private AnimationClip[] clips = new AnimationClip[0];
		[SerializeField] private string[] clipNames = new string[0];
		[NonSerialized] private List<AnimationState> states;

		public void AddClip(AnimationClip clip, string newName)
		{
			Array.Resize(ref clips, clips.Length + 1);
			Array.Resize(ref clipNames, clipNames.Length + 1);
			clips[clips.Length - 1] = clip;
			clipNames[clipNames.Length - 1] = newName;
			if (states != null && FindState(newName) == null) states.Add(new AnimationState(clip, newName));
		}

		/// <summary>The state of that name, or null.</summary>
		public AnimationState this[string name] { get { States(); return FindState(name); } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States()) if (s.IsPlaying()) return true;
				return false;
			}
		}

		/// <summary>Plays the first clip added.</summary>
		public bool Play()
		{
			List<AnimationState> all = States();
			return all.Count > 0 && Play(all[0].name);
		}

		/// <summary>Plays the named clip from where it stands and stops the others.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states) if (s != state) s.Stop();
			state.Play();
			return true;
		}

		public void Stop() { foreach (AnimationState s in States()) s.Stop(); }

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null) state.Stop();
		}

		public void Rewind() { foreach (AnimationState s in States()) s.time = 0f; }

		public void Rewind(string name)
		{
			AnimationState state = this[name];
			if (state != null) state.time = 0f;
		}

		/// <summary>Applies the current playheads to the objects; nothing to apply here.</summary>
		public void Sample() { }

		public IEnumerator GetEnumerator() { return States().ToArray().GetEnumerator(); }

		private List<AnimationState> States()
		{
			if (states == null)
			{
				states = new List<AnimationState>();
				for (int i = 0; i < clips.Length; i++)
					if (FindState(clipNames[i]) == null) states.Add(new AnimationState(clips[i], clipNames[i]));
			}
			return states;
		}

		private AnimationState FindState(string name)
		{
			foreach (AnimationState s in states) if (s.name == name) return s;
			return null;
		}
	}

	// ---------------- audio ----------------

	/// <summary>Plays nothing; isPlaying is true from Play until Stop.</summary>
	public class AudioSource : Behaviour
	{
		public bool loop;
		public float volume = 1f;
		[NonSerialized] private bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	// ---------------- particles ----------------

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public float minEnergy = 3f;
		public float maxEnergy = 3f;
		public float minEmission = 50f;
		public float maxEmission = 50f;
		public Vector3 rndVelocity;
		public float rndAngularVelocity;
		public bool rndRotation;
	}

	public class ParticleAnimator : Component
	{
		public float sizeGrow;
		public Vector3 force;
	}

	/// <summary>Emits nothing; time runs with Time.time from Play, up to duration.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		[NonSerialized] private bool playing;
		[NonSerialized] private float startTime;
		[NonSerialized] private float startOffset;

		public bool isPlaying { get { return playing; } }

		public float time
		{
			get { return playing ? Math.Min(startOffset + Time.time - startTime, duration) : startOffset; }
			set { startOffset = value; startTime = Time.time; }
		}

		public void Play()
		{
			if (playing) return;
			startTime = Time.time;
			playing = true;
		}

		public void Stop()
		{
			startOffset = time;
			playing = false;
		}
	}

	// ---------------- physics ----------------

	/// <summary>
	/// There is no physics world: forces change the velocities, nothing moves, and the body comes
	/// to rest (velocities read zero) SettleTime seconds of game time after it was last pushed.
	/// </summary>
	public class Rigidbody : Component
	{
		public const float SettleTime = 1f;

		public float mass = 1f;
		private Vector3 linearVelocity;
		private float pushedAt;

		private bool Settled { get { return Time.time - pushedAt >= SettleTime; } }

		public Vector3 velocity
		{
			get { return Settled ? Vector3.zero : linearVelocity; }
			set { linearVelocity = value; pushedAt = Time.time; }
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += Change(force, mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			pushedAt = Time.time;
		}

		private Vector3 Change(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Impulse: return f / mass;
				case ForceMode.VelocityChange: return f;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				default: return f * Time.fixedDeltaTime / mass;
			}
		}
	}
}
