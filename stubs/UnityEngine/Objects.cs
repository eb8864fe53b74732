// A stand-in for the Unity engine: objects, the scene graph and the MonoBehaviour lifecycle.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	public enum Space { World, Self }

	public class Object
	{
		public string name = string.Empty;
		public HideFlags hideFlags;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed;
			bool bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		internal virtual object MemberwiseCloneInternal() { return MemberwiseClone(); }

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if (go != null) return Scene.Clone(go, go.transform.localPosition, go.transform.localRotation);
			Component c = original as Component;
			if (c != null)
			{
				GameObject clone = Scene.Clone(c.gameObject, c.transform.localPosition, c.transform.localRotation);
				return clone.GetComponent(c.GetType());
			}
			Object copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = original as GameObject;
			if (go != null) return Scene.Clone(go, position, rotation);
			Object o = Instantiate(original);
			Component c = o as Component;
			if (c != null) { c.transform.position = position; c.transform.rotation = rotation; }
			return o;
		}

		// Removed at the end of the frame.
		public static void Destroy(Object o)
		{
			if ((object)o == null) return;
			Scene.pendingDestroy.Add(o);
		}

		public static void DestroyImmediate(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null) { go.DestroyNow(); return; }
			Component c = o as Component;
			// A Transform is removed here like any other component. Unity refuses to destroy a
			// Transform on its own and logs an error instead.
			if (c != null) { c.gameObject.RemoveComponent(c); return; }
			o.destroyed = true;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		// An asset (prefab) is not in the scene: its components don't run until it is instantiated.
		internal bool isAsset;
		Transform trans;

		public int layer;


		public GameObject(string name)
		{
			this.name = name;
			trans = new Transform();
			trans.gameObjectValue = this;
			components.Add(trans);
			Scene.objects.Add(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset) return false;
				for (Transform t = trans; t != null; t = t.parent) if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy) Scene.ActiveChanged(this, !was);
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectValue = this;
			components.Add(c);
			if (activeInHierarchy) Scene.Wake(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T) list.Add((T)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive)) list.Add((T)c);
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(type, includeInactive, list);
			return list.ToArray();
		}

		void Collect(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeSelfValue) return;
			foreach (Component c in components) if (type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform child in trans.children) child.gameObject.Collect(type, includeInactive, list);
		}

		/// <summary>
		/// When no component has the method, Scene.Call finds nothing and the message is dropped
		/// silently. Unity's SendMessage, with its default RequireReceiver option, logs an error in
		/// that case.
		/// </summary>
		public void SendMessage(string method, object value)
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null) Scene.Call(m, method, value);
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Scene.objects) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		internal void RemoveComponent(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null && m.awoken)
			{
				if (m.enabledValue && activeInHierarchy) Scene.Call(m, "OnDisable", null);
				Scene.Call(m, "OnDestroy", null);
			}
			c.destroyed = true;
			components.Remove(c);
		}

		internal void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in trans.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) if (!(c is Transform)) RemoveComponent(c);
			trans.parent = null;
			destroyed = true;
			trans.destroyed = true;
			Scene.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue.transform; } }
		public Renderer renderer { get { return gameObjectValue.renderer; } }
		public Light light { get { return gameObjectValue.light; } }

		public T GetComponent<T>() where T : Component { return gameObjectValue.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return gameObjectValue.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObjectValue.GetComponentsInChildren<T>(); }

		// Engine work done each frame after Update (animation, sound).
		internal virtual void EngineUpdate(float dt) { }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (value == enabledValue) return;
				enabledValue = value;
				MonoBehaviour m = this as MonoBehaviour;
				if (m != null && m.awoken && gameObject.activeInHierarchy) Scene.Call(m, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
	}

	public class Transform : Component
	{
		internal Transform parentValue;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentValue; }
			set
			{
				if (parentValue == value) return;
				// World position and rotation are kept across the reparent, but localScale is left
				// as is, so world scale changes under a scaled parent. Unity's parent setter keeps
				// world scale too.
				Vector3 p = position;
				Quaternion r = rotation;
				bool was = gameObject.activeInHierarchy;
				if ((object)parentValue != null) parentValue.children.Remove(this);
				parentValue = value;
				if ((object)value != null)
				{
					value.children.Add(this);
					if (value.gameObject.isAsset) Scene.MarkAsset(gameObject);
				}
				position = p;
				rotation = r;
				if (was != gameObject.activeInHierarchy) Scene.ActiveChanged(gameObject, !was);
			}
		}

		public Quaternion rotation
		{
			get { return (object)parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = (object)parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 position
		{
			get { return (object)parentValue == null ? localPosition : parentValue.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
			set { localPosition = (object)parentValue == null ? value : parentValue.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return (object)parentValue == null ? m : parentValue.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Rotate(Vector3 euler, Space space)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}


		// The old form: turns about an axis through the object's own position, by radians.
		public void RotateAround(Vector3 axis, float radians) { RotateAround(position, axis, radians * Mathf.Rad2Deg); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	// The scene: every live GameObject, the lifecycle messages and the end-of-frame destruction.
	internal static class Scene
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		// While the host builds a scene, Awake waits until the whole scene is there.
		internal static List<Component> deferred;

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Method(Type t, string name)
		{
			string key = t.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type s = t; s != null && m == null; s = s.BaseType)
			{
				foreach (MethodInfo mi in s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
				}
			}
			methods[key] = m;
			return m;
		}

		internal static void Call(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return;
			// An exception thrown by the message is rethrown to the caller, which stops any loop
			// that sent it (ActiveChanged, SendMessage). Unity logs such exceptions and goes on
			// with the remaining objects.
			try
			{
				m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void Wake(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null || m.awoken) return;
			if (deferred != null) { deferred.Add(c); return; }
			m.awoken = true;
			Call(m, "Awake", null);
			if (m.enabledValue && !m.destroyed && m.gameObject.activeInHierarchy) Call(m, "OnEnable", null);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null) continue;
				if (nowActive)
				{
					if (!m.awoken) Wake(m);
					else if (m.enabledValue) Call(m, "OnEnable", null);
				}
				else if (m.awoken && m.enabledValue) Call(m, "OnDisable", null);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelfValue) ActiveChanged(child.gameObject, nowActive);
			}
		}

		internal static void MarkAsset(GameObject go)
		{
			go.isAsset = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children) MarkAsset(child.gameObject);
		}

		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> todo = new List<Component>();
			GameObject root = CloneTree(original, null, map, todo);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			foreach (Component c in todo) Remap(c, map);
			if (root.activeInHierarchy)
			{
				foreach (Component c in todo) if (c.gameObject.activeInHierarchy) Wake(c);
			}
			return root;
		}

		static GameObject CloneTree(GameObject o, Transform parent, Dictionary<Object, Object> map, List<Component> todo)
		{
			GameObject g = new GameObject(o.name);
			g.layer = o.layer;
			g.activeSelfValue = o.activeSelfValue;
			map[o] = g;
			map[o.transform] = g.transform;
			g.transform.localPosition = o.transform.localPosition;
			g.transform.localRotation = o.transform.localRotation;
			g.transform.localScale = o.transform.localScale;
			if (parent != null)
			{
				g.transform.parentValue = parent;
				parent.children.Add(g.transform);
			}
			foreach (Component c in o.components)
			{
				if (c is Transform) continue;
				// MemberwiseClone copies every field, private and non-serialized ones included.
				// Unity's Instantiate copies only serialized fields and leaves the rest at their
				// initial values.
				Component k = (Component)c.MemberwiseCloneInternal();
				k.gameObjectValue = g;
				MonoBehaviour m = k as MonoBehaviour;
				if (m != null) { m.awoken = false; m.started = false; }
				g.components.Add(k);
				map[c] = k;
				todo.Add(k);
			}
			foreach (Transform child in o.transform.children) CloneTree(child.gameObject, g.transform, map, todo);
			return g;
		}

		// Fields that point into the original now point into the clone; arrays are copied.
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					Object u = v as Object;
					Object to;
					if (u != null && map.TryGetValue(u, out to)) f.SetValue(c, to);
					Array a = v as Array;
					// Only one-dimensional arrays get a fresh copy, so List fields and other
					// nested objects stay shared between clone and original. Unity's serialized
					// copy gives the clone its own.
					if (a != null && a.Rank == 1)
					{
						Array copy = (Array)a.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							Object e = copy.GetValue(i) as Object;
							if (e != null && map.TryGetValue(e, out to)) copy.SetValue(to, i);
						}
						f.SetValue(c, copy);
					}
				}
			}
		}

		internal static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) Object.DestroyImmediate(o);
			}
		}
	}
}
