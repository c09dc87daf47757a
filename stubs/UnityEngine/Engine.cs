// Stand-in for the Unity player loop: scenes, the object lifecycle (Awake, OnEnable, Start, Update,
// coroutines, Invoke, LateUpdate, OnDisable, OnDestroy), deferred destroys, prefabs and the settings
// that point the engine at this machine. The host and the tests drive it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Settings for this machine
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "mystalker");
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string ServerRoot = Path.Combine(AppContext.BaseDirectory, "server");
		public static int ScreenWidth = 1080, ScreenHeight = 1920;
		public static HashSet<string> InstalledApps = new HashSet<string>();
		public static float DeltaTime = 1f / 30f;
		public static Action<string> Output = Console.WriteLine;
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>Every URL requested with WWW.</summary>
		public static readonly List<string> Requests = new List<string>();

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly List<Component> pendingWake = new List<Component>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static bool sceneLoading, buildingAsset;
		static string levelToLoad;

		/// <summary>Called once a frame after the coroutines (the tween plug-in advances here).</summary>
		public static event Action OnFrame;

		public static bool Quitting { get; internal set; }

		/// <summary>Forgets every object, prefab, scene and key: a new start of the player.</summary>
		public static void Reset()
		{
			roots.Clear(); behaviours.Clear(); destroyQueue.Clear(); prefabs.Clear(); scenes.Clear(); keys.Clear();
			pendingWake.Clear(); OpenedUrls.Clear(); Requests.Clear(); InstalledApps.Clear();
			levelToLoad = null; Quitting = false; sceneLoading = buildingAsset = false;
			Time.frameCount = 0;
			PlayerPrefs.Reload();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Builds a scene: its components wake only once the whole scene stands, as a loaded scene does.</summary>
		public static void LoadScene(Action build)
		{
			sceneLoading = true;
			try { build(); }
			finally { sceneLoading = false; }
			List<Component> wake = pendingWake.ToList();
			pendingWake.Clear();
			foreach (Component c in wake)
				if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
		}

		internal static void LoadLevel(string name) { levelToLoad = name; }

		/// <summary>Builds a prefab: an asset object, not live, registered under its Resources path.</summary>
		public static GameObject BuildPrefab(string path, Func<GameObject> build)
		{
			bool saved = buildingAsset;
			buildingAsset = true;
			try { GameObject go = build(); prefabs[path] = go; return go; }
			finally { buildingAsset = saved; }
		}

		public static void PressKey(KeyCode key) { keys.Add(key); }

		/// <summary>Every live MonoBehaviour of that type, in creation order.</summary>
		public static List<T> FindAll<T>() { return behaviours.Where(b => !b.destroyed && b.gameObject.activeInHierarchy).OfType<T>().ToList(); }

		public static IEnumerable<GameObject> LiveObjects() { return roots.ToList().SelectMany(r => r.transform.Tree()); }

		public static void RunFrames(int count) { for (int i = 0; i < count && !Quitting; i++) RunFrame(); }

		public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / DeltaTime - 1e-4)); }

		public static void RunFrame()
		{
			Time.deltaTime = DeltaTime;
			Time.frameCount++;
			foreach (MonoBehaviour b in Active())
				if (!b.started && b.awoken && b.enabled && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
			foreach (MonoBehaviour b in Active())
				if (b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
			foreach (MonoBehaviour b in Active())
			{
				// A coroutine resumes from the frame after the one it started in.
				foreach (Coroutine c in b.coroutines.ToList()) if (c.startFrame != Time.frameCount) Step(c, DeltaTime);
				for (int i = 0; i < b.invokes.Count; i++)
				{
					var inv = b.invokes[i];
					if (inv.Value - DeltaTime > 1e-5f) { b.invokes[i] = new KeyValuePair<string, float>(inv.Key, inv.Value - DeltaTime); continue; }
					b.invokes.RemoveAt(i--);
					// A name with no matching method is dropped silently here, where Unity logs an
					// error that the method could not be called.
					FindMethod(b.GetType(), inv.Key)?.Invoke(b, null);
				}
			}
			OnFrame?.Invoke();
			foreach (MonoBehaviour b in Active())
				if (b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, "LateUpdate");
			FlushDestroys();
			keys.Clear();
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				foreach (GameObject root in roots.ToList()) if (!root.keepOnLoad) Object.Destroy(root);
				LoadScene(scenes[name]);
			}
		}

		static List<MonoBehaviour> Active() { return behaviours.Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToList(); }

		/// <summary>Sends OnApplicationPause(paused) to every live MonoBehaviour that has it.</summary>
		public static void SendPause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToList()) if (!b.destroyed) Send(b, "OnApplicationPause", paused);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
			return methods[key] = found;
		}

		internal static void Send(Component c, string message, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), message);
			if (m == null) return;
			object result;
			try { result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); return; }
			// Any message returning IEnumerator, Update included, is run as a coroutine here;
			// Unity does this for Start but ignores an enumerator returned by Update.
			if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
		}

		internal static void Wake(Component c)
		{
			if (sceneLoading) { pendingWake.Add(c); return; }
			if (!(c is MonoBehaviour b) || b.destroyed) return;
			if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void Registered(Component c)
		{
			if (c is MonoBehaviour b && !c.gameObject.isAsset) behaviours.Add(b);
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (sceneLoading) return;
			foreach (GameObject g in go.transform.Tree().ToList())
			{
				if (g.activeInHierarchy != nowActive) continue;
				foreach (Component c in g.components.ToList())
				{
					if (nowActive) Wake(c);
					else if (c is MonoBehaviour b && b.awoken)
					{
						if (b.enabled) Send(b, "OnDisable");
						b.StopAllCoroutines();
					}
				}
			}
		}

		/// <summary>Runs a coroutine until its next yield that waits.</summary>
		internal static void Step(Coroutine c, float elapsed = 0)
		{
			if (c.done) return;
			if (c.waiting is WaitForSeconds) { c.waitLeft -= elapsed; if (c.waitLeft > 1e-5f) return; }
			if (c.waiting is Coroutine inner && !inner.done) return;
			if (c.waiting is WWW www && !www.isDone) return;
			c.waiting = null;
			while (c.stack.Count > 0 && !c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e.ToString()); more = false; c.stack.Clear(); }
				if (!more) { if (c.stack.Count > 0) c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (y is WaitForSeconds w) { c.waiting = w; c.waitLeft = w.seconds; return; }
				if (y is Coroutine co && !co.done) { c.waiting = co; return; }
				c.waiting = y;
				return;
			}
			c.done = true;
			c.owner?.coroutines.Remove(c);
		}

		static void FlushDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch)
				{
					if (o.destroyed) continue;
					// A Transform passed to Destroy is only marked destroyed and stays on its
					// object here, whereas Unity refuses to destroy a Transform and logs an error.
					if (o is GameObject go) DestroyTree(go);
					else if (o is Component c && !(c is Transform)) DestroyComponent(c);
					else o.destroyed = true;
				}
			}
		}

		static void DestroyTree(GameObject go)
		{
			List<GameObject> all = go.transform.Tree().ToList();
			foreach (GameObject g in all)
				foreach (Component c in g.components.ToList()) DestroyComponent(c);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			roots.Remove(go);
			foreach (GameObject g in all) g.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour b)
			{
				if (b.awoken && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
				if (b.awoken) Send(b, "OnDestroy");
				b.StopAllCoroutines();
				behaviours.Remove(b);
			}
			if (!(c is Transform)) c.gameObject.components.Remove(c);
			c.destroyed = true;
		}

		// Instantiate: copies the tree, then the components' fields, re-pointing references inside the tree.
		internal static GameObject Copy(GameObject source)
		{
			bool saved = buildingAsset;
			buildingAsset = false;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy;
			try { copy = CopyTree(source, null, map, pairs); }
			finally { buildingAsset = saved; }
			copy.name = source.name + "(Clone)";
			foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
			foreach (GameObject g in copy.transform.Tree().ToList())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToList()) Wake(c);
			return copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name) { layer = src.layer };
			go.activeSelf_ = src.activeSelf_;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParentLocal(parent);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.rotation = src.transform.rotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components.Skip(1))
			{
				Component n = go.AddComponentInternal(c.GetType());
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform.children.ToList()) CopyTree(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(MonoBehaviour) };

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
			// Every declared instance field is copied here, private and unserialized ones too, and
			// a reference such as a List is shared by original and clone; Unity's Instantiate
			// copies only serialized fields, gives serialized collections their own copy and
			// leaves other fields at their defaults.
			for (Type t = from.GetType(); t != null && !engineBases.Contains(t) && t != typeof(Behaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(from);
					if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
					else if (v is Object[] arr)
					{
						Array a = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
						for (int i = 0; i < arr.Length; i++)
							a.SetValue(arr[i] != null && map.TryGetValue(arr[i], out Object m) ? m : arr[i], i);
						v = a;
					}
					f.SetValue(to, v);
				}
		}
	}
}
