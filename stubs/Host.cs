// Stand-in for the Unity engine: the host's part (scene, frame step, life cycle, serialization).
// Only example/ and tests/ call its public members; the scripts never do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>
		/// Every frame lasts exactly this long here, so Time.deltaTime never varies; in Unity the
		/// Update delta follows the real frame rate.
		/// </summary>
		public const float FrameTime = 0.02f;
		internal static List<GameObject> objects = new List<GameObject>();
		/// <summary>Layer names, by layer number; the user layers are set by the host.</summary>
		public static string[] layers = NewLayers();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static readonly Dictionary<Renderer, bool> inView = new Dictionary<Renderer, bool>();
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static string[] NewLayers()
		{
			string[] l = new string[32];
			l[0] = "Default";
			l[1] = "TransparentFX";
			l[2] = "Ignore Raycast";
			l[4] = "Water";
			l[5] = "UI";
			return l;
		}

		/// <summary>Unloads every object and starts an empty scene with fresh time, input and saved data.</summary>
		public static void NewScene()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects = new List<GameObject>();
			layers = NewLayers();
			inView.Clear();
			Physics.Reset();
			PlayerPrefs.ints.Clear();
			Input.touches = new Touch[0];
			Time.deltaTime = Time.time = Time.realtimeSinceStartup = 0;
			// A fixed seed repeats the same random sequence in every scene, whereas Unity seeds
			// its generator differently on each run.
			Random.generator = new System.Random(1);
		}

		/// <summary>An object kept out of the scene, to be cloned by Instantiate.</summary>
		public static GameObject Prefab(string name) { return new GameObject(name, false); }

		/// <summary>Sets a field, private or inherited, by name, as scene loading does.</summary>
		public static void SetField(object target, string name, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Members);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => g.activeInHierarchy).ToList(); }

		/// <summary>Runs frames of 0.02 s: FixedUpdate, triggers, Update, animations, LateUpdate, visibility.</summary>
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				Time.deltaTime = FrameTime;
				Time.time += FrameTime;
				Time.realtimeSinceStartup += FrameTime;
				Starts();
				// Exactly one FixedUpdate runs per frame here; Unity runs as many fixed steps as
				// the elapsed time calls for, which can be none or several.
				Each("FixedUpdate");
				Physics.CheckTriggers();
				Starts();
				Each("Update");
				foreach (Animation a in Live().SelectMany(g => g.components.OfType<Animation>()).Where(a => a.enabled)) a.Advance(FrameTime);
				Each("LateUpdate");
				CheckView();
			}
		}

		static List<MonoBehaviour> Scripts() { return Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }

		static void Starts()
		{
			foreach (MonoBehaviour mb in Scripts())
				if (mb.enabled && !mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					Send(mb, "Start", null, false);
				}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in Scripts())
				if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, message, null, false);
		}

		/// <summary>OnBecameInvisible when a renderer goes behind the main camera.</summary>
		static void CheckView()
		{
			Camera cam = Camera.main;
			if (cam == null) return;
			foreach (Renderer r in Live().SelectMany(g => g.components.OfType<Renderer>()).Where(r => r.enabled).ToList())
			{
				// Only lying behind the main camera's position counts as unseen here, and
				// OnBecameVisible is never sent; Unity tests renderer bounds against each camera's
				// view and sends both messages.
				bool seen = cam.transform.InverseTransformPoint(r.transform.position).z >= 0, was;
				if (inView.TryGetValue(r, out was) && was && !seen)
					foreach (MonoBehaviour mb in r.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(mb, "OnBecameInvisible", null, false);
				inView[r] = seen;
			}
		}

		internal static void SetActive(GameObject go, bool value, bool recursive)
		{
			var all = new List<GameObject>();
			Collect(go.transform, all);
			bool[] before = all.Select(g => g.activeInHierarchy).ToArray();
			go.activeSelf = value;
			if (recursive) foreach (GameObject g in all) g.activeSelf = value;
			for (int i = 0; i < all.Count; i++)
			{
				bool now = all[i].activeInHierarchy;
				if (before[i] == now) continue;
				foreach (MonoBehaviour mb in all[i].components.OfType<MonoBehaviour>().ToList())
				{
					if (now) Wake(mb);
					else if (mb.enabled && mb.awoken) Send(mb, "OnDisable", null, false);
				}
			}
		}

		static void Collect(Transform t, List<GameObject> all)
		{
			all.Add(t.gameObject);
			foreach (Transform c in t.children.ToList()) Collect(c, all);
		}

		/// <summary>Awake the first time a script's object is active, then OnEnable if it is enabled.</summary>
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake", null, false);
			}
			if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable", null, false);
		}

		/// <summary>Calls a message by name, private or inherited (the most derived wins), with its argument or none.</summary>
		internal static void Send(Behaviour target, string message, object arg, bool withArg)
		{
			var key = (target.GetType(), message, withArg);
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = target.GetType(); m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				{
					var found = t.GetMethods(Members).Where(x => x.Name == message).ToList();
					m = (withArg ? found.FirstOrDefault(x => x.GetParameters().Length == 1) : null)
						?? found.FirstOrDefault(x => x.GetParameters().Length == 0);
				}
				methods[key] = m;
			}
			if (m == null) return;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Members))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && (t.Attributes & TypeAttributes.Serializable) != 0
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		/// <summary>Unity's defaults: null strings, curves, arrays and serializable classes get an instance.</summary>
		internal static void FillSerialized(object obj, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				Type ft = f.FieldType;
				object v = f.GetValue(obj);
				if (v == null)
				{
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft == typeof(AnimationCurve) || IsSerializableClass(ft)) v = Activator.CreateInstance(ft, true);
					if (v != null) f.SetValue(obj, v);
				}
				if (v is Array a && IsSerializableClass(ft.GetElementType()))
				{
					for (int i = 0; i < a.Length; i++)
					{
						if (a.GetValue(i) == null) a.SetValue(Activator.CreateInstance(ft.GetElementType(), true), i);
						FillSerialized(a.GetValue(i), depth + 1);
					}
				}
				else if (v != null && IsSerializableClass(v.GetType())) FillSerialized(v, depth + 1);
			}
		}

		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
			{
				foreach (FieldInfo f in SerializedFields(pair.Key.GetType())) f.SetValue(pair.Value, CloneValue(f.GetValue(pair.Key), map));
				FillSerialized(pair.Value, 0);
			}
			SetActive(clone, source.activeSelf, false);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.activeSelf = parent != null && source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.SetParentRaw(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Skip(1))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static object CloneValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v != null && IsSerializableClass(v.GetType()))
			{
				object copy = Activator.CreateInstance(v.GetType(), true);
				foreach (FieldInfo f in SerializedFields(v.GetType())) f.SetValue(copy, CloneValue(f.GetValue(v), map));
				return copy;
			}
			return v;
		}
	}
}
