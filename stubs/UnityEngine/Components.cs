// A stand-in for the Unity engine: the built-in components. Cameras project, sound and animation run
// on game time; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60.0f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5.0f;
		public int cullingMask = -1;
		public int eventMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The point on the view plane at depth 1 (perspective) or its half-size offset (orthographic).
		Vector3 ViewPoint(Vector3 screen)
		{
			float nx = 2.0f * screen.x / pixelWidth - 1.0f;
			float ny = 2.0f * screen.y / pixelHeight - 1.0f;
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(nx * h * aspect, ny * h, 1.0f);
		}

		public Ray ScreenPointToRay(Vector3 screen)
		{
			Vector3 v = ViewPoint(screen);
			Transform t = transform;
			if (orthographic) return new Ray(t.position + t.rotation * new Vector3(v.x, v.y, nearClipPlane), t.forward);
			return new Ray(t.position + t.rotation * (v * nearClipPlane), t.rotation * v);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			Vector3 v = ViewPoint(screen);
			Vector3 local = orthographic ? new Vector3(v.x, v.y, screen.z) : v * screen.z;
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float d = orthographic ? 1.0f : local.z;
			if (Math.Abs(d) < 1e-6f) d = 1e-6f;
			float nx = local.x / (d * h * aspect), ny = local.y / (d * h);
			return new Vector3((nx + 1.0f) * 0.5f * pixelWidth, (ny + 1.0f) * 0.5f * pixelHeight, local.z);
		}
	}

	public class FlareLayer : Behaviour
	{
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	public enum LightType { Spot, Directional, Point }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1.0f;
	}

	public enum AudioReverbPreset { Off = 0, Arena = 18, User = 27 }

	public class AudioReverbFilter : Behaviour
	{
		public AudioReverbPreset reverbPreset;
	}

	// Plays for the clip's length of game time; nothing is heard.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1.0f;
		public float pitch = 1.0f;
		public float pan;
		public bool loop;
		public bool bypassEffects;
		double startDsp = -1;
		float pausedAt = -1;

		public bool isPlaying
		{
			get
			{
				if (clip == null || startDsp < 0 || pausedAt >= 0) return false;
				double t = Time.dspClock - startDsp;
				return t >= 0 && (loop || t < clip.length);
			}
		}

		public float time
		{
			get
			{
				if (clip == null || startDsp < 0) return 0;
				if (pausedAt >= 0) return pausedAt;
				float t = (float)Math.Max(0, Time.dspClock - startDsp);
				return loop && clip.length > 0 ? t % clip.length : Math.Min(t, clip.length);
			}
			set { startDsp = Time.dspClock - value; }
		}

		public int timeSamples
		{
			get { return clip == null ? 0 : (int)(time * clip.frequency); }
		}

		public void Play() { startDsp = Time.dspClock; pausedAt = -1; }
		public void PlayScheduled(double dspTime) { startDsp = dspTime; pausedAt = -1; }
		public void Stop() { startDsp = -1; pausedAt = -1; }
		public void Pause() { if (isPlaying) pausedAt = time; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public bool castShadows;
		public bool receiveShadows;

		// The object's own copy of its material.
		public Material material
		{
			get
			{
				if (sharedMaterial == null) sharedMaterial = new Material();
				else if (!ownMaterial) sharedMaterial = new Material(sharedMaterial);
				ownMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
		bool ownMaterial;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		float[] weights = new float[0];

		public void SetBlendShapeWeight(int index, float value)
		{
			if (index >= weights.Length) Array.Resize(ref weights, index + 1);
			weights[index] = value;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			// The shared mesh itself is returned, so edits reach every filter that shares it;
			// Unity duplicates the mesh the first time this property is read.
			get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public enum ForceMode { Force = 0, Impulse = 1 }

	// No physics: an impulse sets the body moving and tumbling, drag brings it to rest, then it sleeps.
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public float mass = 1.0f;
		public float drag = 3.0f;
		Vector3 velocity;
		Vector3 spin;

		/// <summary>
		/// There is no gravity or collision here. A force also adds spin about a random axis in
		/// proportion to its size, which Unity's AddForce, acting at the centre of mass, never
		/// adds.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			float dt = mode == ForceMode.Impulse ? 1.0f : Time.deltaTime;
			velocity += force * (dt / mass);
			spin += Random.onUnitSphere * (force.magnitude * dt / mass * 720.0f);
		}

		public bool IsSleeping() { return isKinematic || (velocity.magnitude < 0.01f && spin.magnitude < 1.0f); }

		internal override void EngineUpdate(float dt)
		{
			if (isKinematic || IsSleeping()) return;
			transform.position += velocity * dt;
			transform.rotation = Quaternion.AngleAxis(spin.magnitude * dt, spin) * transform.rotation;
			float keep = Math.Max(0, 1.0f - drag * dt);
			velocity *= keep;
			spin *= keep;
		}
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool loop;
		public float time;
		public float startLifetime = 5.0f;
		public Color startColor = Color.white;
		/// <summary>
		/// No particles are ever emitted: the count stays 0, and Play and Stop do nothing.
		/// </summary>
		public int particleCount { get { return 0; } }

		public void Play() { }
		public void Stop() { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public Vector3 worldVelocity;
		public Vector3 localVelocity;
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[5];
	}

	public class RuntimeAnimatorController : Object
	{
		// The states the triggers lead to: trigger name -> state name.
		internal Dictionary<string, string> transitions = new Dictionary<string, string>();
		internal Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		internal string entry = string.Empty;
		internal int layers = 1;

		// A state of the controller with the clip it plays; the trigger leads to it.
		public void AddState(string state, string trigger, AnimationClip clip)
		{
			if (entry == string.Empty) entry = state;
			if (trigger != null) transitions[trigger] = state;
			clips[state] = clip;
		}

		internal virtual AnimationClip Clip(string state)
		{
			AnimationClip c;
			return clips.TryGetValue(state, out c) ? c : null;
		}
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		RuntimeAnimatorController original;
		Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return original; }
			set
			{
				original = value;
				if (value != null) { transitions = value.transitions; entry = value.entry; layers = value.layers; }
			}
		}

		// Replaces the clip that has this name wherever the original controller plays it.
		public AnimationClip this[string name]
		{
			get { AnimationClip c; return overrides.TryGetValue(name, out c) ? c : null; }
			set { overrides[name] = value; }
		}

		internal override AnimationClip Clip(string state)
		{
			AnimationClip c = original == null ? null : original.Clip(state);
			AnimationClip o;
			if (c != null && overrides.TryGetValue(c.name, out o) && o != null) return o;
			return c;
		}
	}

	public struct AnimatorStateInfo
	{
		public int nameHash;
		public float normalizedTime;
	}

	public struct AnimatorTransitionInfo
	{
	}

	// Triggers and Play choose the state; its clip runs on game time and sends its events.
	public class Animator : Behaviour
	{
		public float speed = 1.0f;
		RuntimeAnimatorController controller;
		HashSet<string> triggers = new HashSet<string>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string state = string.Empty;
		float stateTime;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set { controller = value; if (value != null && state == string.Empty) state = value.entry; }
		}

		public int layerCount { get { return controller == null ? 0 : controller.layers; } }

		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetLookAtPosition(Vector3 p) { }
		public void SetLookAtWeight(float w) { }

		// A clone has its own triggers and parameters, as each instance has in Unity.
		internal override object MemberwiseCloneInternal()
		{
			Animator a = (Animator)base.MemberwiseCloneInternal();
			a.triggers = new HashSet<string>(triggers);
			a.bools = new Dictionary<string, bool>(bools);
			return a;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			// Every layer reports the same state. The hash is string.GetHashCode of the state
			// name, which Play matches against; Unity keeps a state per layer and hashes with
			// Animator.StringToHash.
			info.nameHash = state.GetHashCode();
			AnimationClip c = controller == null ? null : controller.Clip(state);
			info.normalizedTime = c == null || c.length <= 0 ? 0 : Math.Max(stateTime, 0) / c.length;
			return info;
		}

		public void Play(int nameHash, int layer, float normalizedTime)
		{
			if (controller == null) return;
			foreach (string s in controller.clips.Keys)
			{
				if (s.GetHashCode() != nameHash) continue;
				state = s;
				AnimationClip c = controller.Clip(s);
				stateTime = c == null ? 0 : normalizedTime * c.length;
				if (stateTime <= 0) stateTime = -1;
			}
		}

		public void Update(float dt) { Advance(dt); }

		internal override void EngineUpdate(float dt) { if (enabled) Advance(dt * speed); }

		/// <summary>
		/// A pending trigger that names a transition jumps to its state from any current state and
		/// is used up. Values from SetBool drive nothing, unlike Unity, whose transitions leave
		/// given states and may test any parameter.
		/// </summary>
		void Advance(float dt)
		{
			if (controller == null) return;
			if (state == string.Empty) state = controller.entry;
			foreach (string trigger in new List<string>(triggers))
			{
				string next;
				if (!controller.transitions.TryGetValue(trigger, out next)) continue;
				triggers.Remove(trigger);
				state = next;
				stateTime = -1;
			}
			AnimationClip clip = controller.Clip(state);
			if (clip == null || dt <= 0) return;
			float from = stateTime;
			stateTime = Math.Max(stateTime, 0) + dt;
			// A looping clip starts again from its beginning, and its events with it.
			while (clip.wrapMode == WrapMode.Loop && clip.length > 0 && stateTime >= clip.length)
			{
				Fire(clip, from, clip.length);
				stateTime -= clip.length;
				from = -1;
			}
			Fire(clip, from, stateTime);
		}

		// Sends the events whose time lies in (from, to].
		void Fire(AnimationClip clip, float from, float to)
		{
			foreach (AnimationEvent e in clip.eventList.ToArray())
			{
				if (e.time > from && e.time <= to && !destroyed) gameObject.SendMessage(e.functionName, e.stringParameter);
			}
		}
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float speed = 1.0f;
		public float time;
	}

	// The legacy animation component: named clips, one playing at a time.
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState playing;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) { s = new AnimationState(); states[name] = s; }
				return s;
			}
		}

		public void AddClip(AnimationClip clip, string name) { this[name].clip = clip; }

		// Each copy plays its own clips.
		internal override object MemberwiseCloneInternal()
		{
			Animation a = (Animation)base.MemberwiseCloneInternal();
			a.states = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> s in states)
			{
				a[s.Key].clip = s.Value.clip;
				a[s.Key].speed = s.Value.speed;
			}
			a.playing = null;
			return a;
		}

		/// <summary>
		/// Any name succeeds, creating an empty state if needed; Unity returns false when no clip
		/// has that name. The clip then runs on past its length, as its wrap mode is never read.
		/// </summary>
		public bool Play(string name)
		{
			playing = this[name];
			playing.time = 0;
			return true;
		}

		internal override void EngineUpdate(float dt)
		{
			if (playing == null || playing.clip == null) return;
			float from = playing.time;
			playing.time += dt * playing.speed;
			foreach (AnimationEvent e in playing.clip.eventList.ToArray())
			{
				if (e.time > from && e.time <= playing.time) gameObject.SendMessage(e.functionName, e.stringParameter);
			}
		}
	}
}
