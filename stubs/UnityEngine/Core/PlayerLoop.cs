// The stand-in's player loop (not a Unity API): it does what the Unity player does between the scripts.
// The start (play/) and the tests drive it: they register scenes and prefabs, load the first scene,
// run frames of exactly 1/30 s, and feed the input (PressKey, HoldKey, TypeText).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		sealed class BuildContext
		{
			internal bool asset;
			internal List<Component> created = new List<Component>();
		}

		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<BuildContext> builds = new List<BuildContext>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> delayedDestroys = new List<KeyValuePair<Object, double>>();
		static int pendingLevel = -1;
		static double fixedAccumulator;
		static bool anyDestroyed;

		internal static int loadedLevel;
		internal static string loadedLevelName = "";

		public static bool QuitRequested { get; internal set; }

		// Every log line, as written to standard output ("Warning: ..." and "Error: ..." prefixed); Reset clears the handlers.
		public static event Action<string> Logged;

		// Other parts of the stand-in may clear their own state here when a test calls Reset.
		internal static event Action Resetting;

		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static void RegisterPrefab(string resourcePath, Func<GameObject> build)
		{
			prefabBuilders[resourcePath] = build;
		}

		public static void LoadFirstScene()
		{
			LoadScene(0);
		}

		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				List<GameObject> list = new List<GameObject>();
				foreach (GameObject go in gameObjects)
				{
					if (!go.destroyed && !go.isAsset)
					{
						list.Add(go);
					}
				}
				return list;
			}
		}

		// Runs code in build mode (no Awake/OnEnable), then Awake and OnEnable of what it created, in creation order.
		public static T Build<T>(Func<T> build)
		{
			return RunBuild(build, false);
		}

		public static void PressKey(KeyCode key)
		{
			Input.pendingPresses.Add(key);
		}

		public static void HoldKey(KeyCode key, bool down)
		{
			Input.pendingHolds.Add(new KeyValuePair<KeyCode, bool>(key, down));
		}

		public static void TypeText(string text)
		{
			foreach (char c in text)
			{
				Input.typed.Enqueue(c);
			}
		}

		public static void RunSeconds(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 30.0 - 1e-4);
			for (int i = 0; i < frames && !QuitRequested; i++)
			{
				Frame();
			}
		}

		public static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.live && !mb.started)
				{
					RunStart(mb);
				}
			}
			FixedSteps();
			foreach (Component c in components.ToArray())
			{
				if (c.engine && !c.destroyed && !c.pending && c.m_GameObject.activeCached && !c.m_GameObject.isAsset && (!(c is Behaviour b) || b.enabled))
				{
					try
					{
						c.EngineUpdate();
					}
					catch (Exception e)
					{
						Debug.LogException(e, c);
					}
				}
			}
			Send(t => t.Update, true);
			Scheduler.RunInvokes();
			Scheduler.ResumeAfterUpdate();
			Send(t => t.LateUpdate, false);
			GUI.BeginFrame();
			Send(t => t.OnGUI, false);
			Scheduler.ResumeEndOfFrame();
			Application.EndOfFrame();
			ProcessDestroys();
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadScene(level);
			}
			if (anyDestroyed)
			{
				anyDestroyed = false;
				gameObjects.RemoveAll(o => o.destroyed);
				components.RemoveAll(o => o.destroyed);
				behaviours.RemoveAll(o => o.destroyed);
			}
		}

		public static void Reset()
		{
			foreach (GameObject go in gameObjects)
			{
				go.destroyed = true;
			}
			foreach (Component c in components)
			{
				c.destroyed = true;
			}
			gameObjects.Clear();
			components.Clear();
			behaviours.Clear();
			builds.Clear();
			scenes.Clear();
			prefabBuilders.Clear();
			prefabs.Clear();
			destroyQueue.Clear();
			delayedDestroys.Clear();
			pendingLevel = -1;
			fixedAccumulator = 0;
			anyDestroyed = false;
			loadedLevel = 0;
			loadedLevelName = "";
			QuitRequested = false;
			Scheduler.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Screen.Reset();
			QualitySettings.Reset();
			Cursor.Reset();
			Resources.Reset();
			Application.Reset();
			Resetting?.Invoke();
			Logged = null;
		}

		static void FixedSteps()
		{
			if (Time.fixedDeltaTime <= 0f)
			{
				return;
			}
			fixedAccumulator += Time.exactDeltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-7)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Send(t => t.FixedUpdate, true);
				Physics.Step();
				Time.inFixedStep = false;
				Scheduler.ResumeFixed();
			}
		}

		// A per-frame message to every live behaviour; Start first where it hasn't run (or skip it till next frame).
		static void Send(Func<MessageTable, System.Reflection.MethodInfo> pick, bool startFirst)
		{
			// Behaviours get each message in the order they were registered; in Unity, the order
			// between scripts is set only by the script execution order settings and is otherwise
			// undefined.
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.live)
				{
					continue;
				}
				if (!mb.started)
				{
					if (!startFirst)
					{
						continue;
					}
					RunStart(mb);
					if (!mb.live)
					{
						continue;
					}
				}
				MessageTable.Call(mb, pick(mb.Messages));
			}
		}

		static void RunStart(MonoBehaviour mb)
		{
			mb.started = true;
			if (MessageTable.Call(mb, mb.Messages.Start) is IEnumerator routine)
			{
				mb.StartCoroutine(routine);
			}
		}

		internal static bool BuildingAsset { get { return builds.Count > 0 && builds[builds.Count - 1].asset; } }

		// A build inside a build joins the outer one; an asset (prefab) build never wakes what it made.
		static T RunBuild<T>(Func<T> build, bool asset)
		{
			if (!asset && builds.Count > 0)
			{
				return build();
			}
			BuildContext ctx = new BuildContext { asset = asset };
			builds.Add(ctx);
			T result;
			try
			{
				result = build();
			}
			finally
			{
				builds.Remove(ctx);
			}
			if (!asset)
			{
				foreach (Component c in ctx.created)
				{
					c.pending = false;
				}
				// Awake and OnEnable therefore follow creation order across objects, an order
				// Unity does not promise.
				foreach (Component c in ctx.created)
				{
					Activate(c);
				}
			}
			return result;
		}

		internal static void Register(GameObject go)
		{
			gameObjects.Add(go);
		}

		internal static void Register(Component c)
		{
			components.Add(c);
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
			}
			if (builds.Count > 0 && !builds[builds.Count - 1].asset)
			{
				c.pending = true;
				builds[builds.Count - 1].created.Add(c);
			}
		}

		// Awake (once) and OnEnable for a behaviour whose object is active, unless it is being built or is an asset.
		internal static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb is null || mb.destroyed || mb.pending || mb.m_GameObject.isAsset || !mb.m_GameObject.activeCached)
			{
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				MessageTable.Call(mb, mb.Messages.Awake);
			}
			if (mb.enabled && !mb.live && !mb.destroyed && mb.m_GameObject.activeCached)
			{
				mb.live = true;
				MessageTable.Call(mb, mb.Messages.OnEnable);
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb.live)
			{
				mb.live = false;
				MessageTable.Call(mb, mb.Messages.OnDisable);
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.enabled)
			{
				Activate(mb);
			}
			else
			{
				Disable(mb);
			}
		}

		// Recomputes activeInHierarchy under go, then sends OnEnable/OnDisable (Awake first if new) to what changed.
		internal static void RefreshActive(GameObject go)
		{
			List<GameObject> changed = new List<GameObject>();
			CollectActiveChanges(go.m_Transform, changed);
			foreach (GameObject g in changed)
			{
				if (g.destroyed)
				{
					continue;
				}
				foreach (Component c in g.components.ToArray())
				{
					if (g.activeCached)
					{
						Activate(c);
					}
					else if (c is MonoBehaviour mb)
					{
						Disable(mb);
						Scheduler.Stop(mb);
					}
				}
			}
		}

		static void CollectActiveChanges(Transform t, List<GameObject> changed)
		{
			GameObject go = t.m_GameObject;
			bool now = go.activeSelfFlag && (t.m_Parent is null || t.m_Parent.m_GameObject.activeCached);
			if (now != go.activeCached)
			{
				go.activeCached = now;
				changed.Add(go);
			}
			foreach (Transform child in t.children)
			{
				CollectActiveChanges(child, changed);
			}
		}

		internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeCached && !go.isAsset)
			{
				foreach (Component c in go.components.ToArray())
				{
					System.Reflection.MethodInfo m = c is MonoBehaviour mb && !mb.destroyed ? MessageTable.FindSend(mb.GetType(), methodName, value) : null;
					if (m != null)
					{
						received = true;
						MessageTable.Call((MonoBehaviour)c, m, MessageTable.Args(m, value));
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Live, active, non-asset objects of a type (GameObjects or components), in creation order.
		internal static IEnumerable<Object> FindLive(Type type)
		{
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				for (int i = 0; i < gameObjects.Count; i++)
				{
					GameObject go = gameObjects[i];
					if (!go.destroyed && !go.isAsset && go.activeCached)
					{
						yield return go;
					}
				}
			}
			for (int i = 0; i < components.Count; i++)
			{
				Component c = components[i];
				if (!c.destroyed && type.IsInstanceOfType(c) && !c.m_GameObject.isAsset && c.m_GameObject.activeCached)
				{
					yield return c;
				}
			}
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (t > 0f)
			{
				delayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.exactTime + t));
			}
			else
			{
				destroyQueue.Add(obj);
			}
		}

		static void ProcessDestroys()
		{
			for (int i = 0; i < delayedDestroys.Count; i++)
			{
				if (Time.exactTime >= delayedDestroys[i].Value - 1e-6)
				{
					destroyQueue.Add(delayedDestroys[i].Key);
					delayedDestroys.RemoveAt(i--);
				}
			}
			for (int i = 0; i < destroyQueue.Count; i++)
			{
				DestroyNow(destroyQueue[i]);
			}
			destroyQueue.Clear();
		}

		// OnDisable, then OnDestroy (parents before children), then the objects count as null.
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			anyDestroyed = true;
			if (obj is GameObject go)
			{
				List<GameObject> all = new List<GameObject>();
				CollectHierarchy(go.m_Transform, all);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
					{
						if (c is MonoBehaviour mb)
						{
							Disable(mb);
						}
					}
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
					{
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
						{
							MessageTable.Call(mb, mb.Messages.OnDestroy);
						}
					}
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components)
					{
						c.destroyed = true;
					}
					g.destroyed = true;
				}
				go.m_Transform.m_Parent?.children.RemoveAll(c => ReferenceEquals(c, go.m_Transform));
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					if (mb.awoken)
					{
						MessageTable.Call(mb, mb.Messages.OnDestroy);
					}
				}
				c.destroyed = true;
				c.m_GameObject.components.RemoveAll(x => ReferenceEquals(x, c));
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void CollectHierarchy(Transform t, List<GameObject> all)
		{
			all.Add(t.m_GameObject);
			foreach (Transform child in t.children)
			{
				CollectHierarchy(child, all);
			}
		}

		internal static bool RequestLoad(int index)
		{
			if (index < 0 || index >= scenes.Count)
			{
				return false;
			}
			pendingLevel = index;
			return true;
		}

		internal static int SceneIndex(string name)
		{
			return scenes.FindIndex(s => s.Key == name);
		}

		// Destroys every scene object not kept by DontDestroyOnLoad, then builds the scene and wakes it.
		static void LoadScene(int index)
		{
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError("Scene index " + index + " is not registered.");
				return;
			}
			foreach (GameObject go in gameObjects.ToArray())
			{
				if (!go.destroyed && !go.isAsset && go.m_Transform.m_Parent is null && !go.dontDestroyOnLoad)
				{
					DestroyNow(go);
				}
			}
			loadedLevel = index;
			loadedLevelName = scenes[index].Key;
			Time.LevelLoaded();
			RunBuild(() =>
			{
				scenes[index].Value();
				return 0;
			}, false);
		}

		// A registered prefab, built the first time it is asked for; it stays an asset outside the scene.
		internal static GameObject LoadPrefab(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject prefab) && !prefab.destroyed)
			{
				return prefab;
			}
			if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build))
			{
				return null;
			}
			prefab = RunBuild(build, true);
			if (prefab is not null)
			{
				prefab.name = path.Substring(path.LastIndexOf('/') + 1);
				prefabs[path] = prefab;
			}
			return prefab;
		}

		internal static IEnumerable<string> PrefabPaths { get { return prefabBuilders.Keys; } }

		internal static void RaiseLog(string line)
		{
			Logged?.Invoke(line);
		}

		internal static void ApplicationQuit()
		{
			if (QuitRequested)
			{
				return;
			}
			QuitRequested = true;
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.awoken && !mb.destroyed)
				{
					MessageTable.Call(mb, mb.Messages.OnApplicationQuit);
				}
			}
		}
	}
}
