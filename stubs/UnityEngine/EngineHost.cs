// Stand-in for the Unity player's own loop: the scene's registry, message dispatch, copying, coroutines and the host's entries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Collider> colliders = new List<Collider>();
		internal static List<Rigidbody> bodies = new List<Rigidbody>();
		internal static bool loading;
		internal static bool quitRequested;

		class Routine { public MonoBehaviour owner; public IEnumerator body; public float resumeAt; public int startFrame; }
		static List<Routine> routines = new List<Routine>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// Every line the game logs, and where it goes as well (the console unless the host says otherwise).
		public static readonly List<string> Log = new List<string>();
		public static Action<string> Output = Console.WriteLine;

		public static bool QuitRequested { get { return quitRequested; } }

		// The live objects of the scene, for the host to find what it taps.
		public static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (go && !go.isAsset) yield return go;
		}

		// Builds a scene as Unity loads one: the references are set before any Awake or OnEnable runs.
		public static void Load(Action build)
		{
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (GameObject go in objects.ToArray())
				if (go && !go.isAsset && go.transform.parent == null && go.activeInHierarchy) ActivationChanged(go, true);
		}

		// Runs one frame: Start for new behaviours, Update, coroutines, then physics.
		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> live = LiveBehaviours();
			foreach (MonoBehaviour b in live)
				if (!b.started && IsLive(b)) { b.started = true; Send(b, "Start"); }
			foreach (MonoBehaviour b in live)
				if (b.started && IsLive(b)) Send(b, "Update");
			foreach (Routine r in routines.ToArray())
			{
				if (!r.owner || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
				if (r.startFrame == Time.frameCount || Time.time < r.resumeAt) continue;
				Advance(r);
			}
			// Unity runs its physics step before Update in a frame; here physics comes last, after
			// Start, Update and coroutines, and it uses the frame's scaled delta.
			Physics.Step(Time.deltaTime);
			Input.EndFrame();
		}

		// Clears the whole stand-in for the next run or test: scene, time, input, prefs in memory and singletons.
		public static void Reset()
		{
			objects.Clear(); components.Clear(); colliders.Clear(); bodies.Clear(); routines.Clear(); Log.Clear();
			Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
			quitRequested = false;
			Input.Reset(); PlayerPrefs.Reset(); Resources.Reset(); Physics.Reset();
			AVSimpleUI.AVMsgBox.Reset(); AVInAppUnity.Reset(); AVAdMobManager.Reset();
			AVGooglePlayInterface.Reset(); AVHouseAdManager.Reset(); GoogleAnalytics.Reset();
		}

		internal static void Print(string line)
		{
			Log.Add(line);
			if (Output != null) Output(line);
		}

		internal static bool IsLive(MonoBehaviour b)
		{
			return b && b.enabled && !b.gameObject.isAsset && b.gameObject.activeInHierarchy;
		}

		internal static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && IsLive(b)) live.Add(b);
			}
			return live;
		}

		internal static void Track(Component c)
		{
			components.Add(c);
			if (c is Collider) colliders.Add((Collider)c);
			if (c is Rigidbody) bodies.Add((Rigidbody)c);
		}

		// Calls a message by name on a MonoBehaviour, at any access level, with or without its argument.
		internal static void Send(Component c, string name, object arg = null)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (!b) return;
			Type type = b.GetType();
			string key = type.FullName + "." + name;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1) { method = m; break; }
				methods[key] = method;
			}
			if (method == null) return;
			try
			{
				object result = method.Invoke(b, method.GetParameters().Length == 0 ? null : new object[] { arg });
				if (result is IEnumerator) StartCoroutine(b, (IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(type.Name + "." + name + ": " + e.InnerException);
			}
		}

		internal static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
			if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
		}

		// Runs Awake and OnEnable, or OnDisable, down the part of the hierarchy whose active state changed.
		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (loading || go.isAsset) return;
			foreach (Component c in go.components.ToArray())
			{
				if (nowActive) Wake(c);
				else if (c is MonoBehaviour && ((MonoBehaviour)c).enabled) Send(c, "OnDisable");
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
		}

		internal static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Send(c, "OnDestroy");
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
		}

		internal static void MarkAsset(GameObject go)
		{
			go.isAsset = true;
			foreach (Transform child in go.transform.children) MarkAsset(child.gameObject);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body, startFrame = Time.frameCount };
			routines.Add(r);
			Advance(r);
		}

		static void Advance(Routine r)
		{
			if (!r.body.MoveNext()) { routines.Remove(r); return; }
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			// Unity treats a yielded IEnumerator as a nested coroutine and waits for it to finish;
			// here any yielded value other than WaitForSeconds, nested enumerators included, just
			// resumes the routine next frame without running that value.
			r.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
		}

		internal static Bounds BoxBounds(Transform t, Vector3 size)
		{
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				corners[i] = t.TransformPoint(Vector3.Scale(corner, size));
			}
			return Bounds.FromPoints(corners);
		}

		// Instantiate: copies the whole hierarchy; references into the copied hierarchy point to the copies.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (!loading && copy.activeSelf) ActivationChanged(copy, true);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.active = source.active;
			map[source] = copy;
			Transform from = source.transform, to = copy.transform;
			map[from] = to;
			to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component made = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(made);
				map[c] = made;
			}
			foreach (Transform child in from.children)
				CopyTree(child.gameObject, map).transform.SetParentRaw(to);
			return copy;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Unity's Instantiate copies only serialized fields, so a private field
					// without SerializeField starts from its initializer in Unity's copy; here
					// every instance field is copied, private ones included, except NonSerialized
					// and delegate fields.
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (o != null && map.TryGetValue(o, out mapped)) return mapped;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// Generic lists become new lists with remapped items, but any other object, such as a
			// Dictionary, is shared by reference with the original; Unity does not serialize
			// dictionaries, so its copy gets the field's initializer value instead.
			return value;
		}
	}
}
