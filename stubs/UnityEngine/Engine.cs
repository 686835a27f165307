// Stand-in for the game engine itself: what it does around the scripts (scenes, the frame loop, messages, prefab
// cloning). The public members are what only a host calls (the example program and the tests), not engine API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();

		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		internal static readonly List<Collider2D> colliders = new List<Collider2D>();

		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();

		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		private static readonly List<Object> doomed = new List<Object>();

		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		private static int deferring;

		private static string pendingScene;

		private static Vector3 nextMouse;

		private static bool nextHeld;

		private static readonly List<KeyCode> nextKeys = new List<KeyCode>();

		/// <summary>Everything logged through Debug.Log.</summary>
		public static readonly List<string> log = new List<string>();

		/// <summary>Whether Debug.Log also prints to standard output.</summary>
		public static bool echo = true;

		public static string scene { get; private set; }

		// ---- host calls ----

		public static void registerScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>Destroys what was not kept by DontDestroyOnLoad and builds the named scene, then wakes it.</summary>
		public static void loadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go && go.transform.parent == null && !go.keep)
				{
					destroyNow(go);
				}
			}
			Physics2D.forget();
			scene = name;
			deferring++;
			try
			{
				scenes[name]();
			}
			finally
			{
				deferring--;
			}
			awakeAll(objects.ToArray());
		}

		/// <summary>Takes the object out of the scene: it gets no messages, and its clones are the live copies.</summary>
		public static void makePrefab(GameObject go)
		{
			go.prefab = true;
			foreach (Transform child in go.transform.children)
			{
				makePrefab(child.gameObject);
			}
		}

		public static void setScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>The mouse as it will be from the next frame on: a screen point and whether the button is held.</summary>
		public static void setMouse(Vector2 screenPoint, bool held)
		{
			nextMouse = screenPoint;
			nextHeld = held;
		}

		/// <summary>The key is down in the next frame only.</summary>
		public static void pressKey(KeyCode key)
		{
			nextKeys.Add(key);
		}

		public static void applicationPause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (running(b))
				{
					send(b, "OnApplicationPause", paused);
				}
			}
		}

		/// <summary>
		/// One frame: pending Starts, then (while time runs) FixedUpdate and a physics step, Update, OnGUI, and at the end
		/// the destroyed objects go and a requested scene loads.
		/// </summary>
		public static void frame()
		{
			Input.advance(nextMouse, nextHeld, nextKeys);
			nextKeys.Clear();
			Time.frameCount++;
			Time.deltaTime = Time.timeScale / 60f;
			Time.fixedDeltaTime = Time.deltaTime;
			startPending();
			if (Time.timeScale > 0f)
			{
				each("FixedUpdate");
				Physics2D.step(Time.fixedDeltaTime);
				startPending();
			}
			each("Update");
			each("OnGUI");
			foreach (Object o in doomed.ToArray())
			{
				destroyNow(o);
			}
			doomed.Clear();
			if (pendingScene != null)
			{
				string next = pendingScene;
				pendingScene = null;
				loadScene(next);
			}
		}

		/// <summary>Clears everything: objects, time, input, saved settings in memory, the log.</summary>
		public static void reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				destroyNow(go);
			}
			doomed.Clear();
			pendingScene = null;
			scene = null;
			nextKeys.Clear();
			nextHeld = false;
			Input.advance(Vector3.zero, false, nextKeys);
			Input.advance(Vector3.zero, false, nextKeys);
			Time.timeScale = 1f;
			Time.frameCount = 0;
			PlayerPrefs.forget();
			Physics2D.forget();
			Random.InitState(0);
			GUI.lastLabel = null;
			log.Clear();
		}

		// ---- what the engine does for the object model ----

		internal static void write(string line)
		{
			log.Add(line);
			if (echo)
			{
				Console.WriteLine(line);
			}
		}

		internal static void requestScene(string name)
		{
			pendingScene = name;
		}

		internal static void register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void added(Component c)
		{
			if (c is MonoBehaviour b)
			{
				behaviours.Add(b);
			}
			if (c is Collider2D col)
			{
				colliders.Add(col);
			}
			if (c is Rigidbody2D body)
			{
				bodies.Add(body);
			}
			if (deferring == 0 && c.gameObject.activeInHierarchy && !c.gameObject.prefab)
			{
				awaken(c);
			}
		}

		internal static void activated(GameObject go)
		{
			if (deferring == 0 && !go.prefab)
			{
				awakeAll(new[] { go });
			}
		}

		/// <summary>Is the component on a live, active object of the scene?</summary>
		internal static bool running(Component c)
		{
			return c && c.gameObject.activeInHierarchy && !c.gameObject.prefab;
		}

		internal static Camera mainCamera()
		{
			foreach (GameObject go in objects)
			{
				Camera cam = go.GetComponent<Camera>();
				if (cam != null && go.tag == "MainCamera" && go.activeInHierarchy && !go.prefab)
				{
					return cam;
				}
			}
			return null;
		}

		internal static GameObject find(string name)
		{
			return objects.Find(go => go && go.name == name && go.activeInHierarchy && !go.prefab);
		}

		internal static void destroyLater(Object o)
		{
			doomed.Add(o);
		}

		private static void destroyNow(Object o)
		{
			if (!o)
			{
				return;
			}
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
				{
					destroyNow(child.gameObject);
				}
				foreach (Component c in go.components.ToArray())
				{
					destroyNow(c);
				}
				go.transform.parent = null;
				objects.Remove(go);
			}
			else if (o is Component c)
			{
				c.gameObject.components.Remove(c);
				behaviours.Remove(c as MonoBehaviour);
				colliders.Remove(c as Collider2D);
				bodies.Remove(c as Rigidbody2D);
			}
			o.destroyed = true;
		}

		/// <summary>Awake, for every component not yet awoken on active objects of these hierarchies.</summary>
		private static void awakeAll(IEnumerable<GameObject> roots)
		{
			foreach (GameObject go in roots)
			{
				if (!go || !go.activeInHierarchy || go.prefab)
				{
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					if (!c.awoken && c)
					{
						awaken(c);
					}
				}
				List<GameObject> children = new List<GameObject>();
				foreach (Transform child in go.transform.children)
				{
					children.Add(child.gameObject);
				}
				awakeAll(children);
			}
		}

		private static void awaken(Component c)
		{
			c.awoken = true;
			if (c is MonoBehaviour b)
			{
				send(b, "Awake", null);
			}
		}

		private static void startPending()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started && b.awoken && b.enabled && running(b))
				{
					b.started = true;
					send(b, "Start", null);
				}
			}
		}

		private static void each(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && b.enabled && running(b))
				{
					send(b, message, null);
				}
			}
		}

		internal static void sendToObject(GameObject go, string message, object argument)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour b && b)
				{
					send(b, message, argument);
				}
			}
		}

		/// <summary>Finds the message by name, private or public, most-derived first, as the engine does.</summary>
		private static void send(MonoBehaviour b, string message, object argument)
		{
			Type type = b.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == message && m.GetParameters().Length <= 1)
						{
							method = m;
							break;
						}
					}
				}
				methods[(type, message)] = method;
			}
			if (method == null)
			{
				return;
			}
			try
			{
				method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		// ---- cloning ----

		/// <summary>
		/// Clones the whole hierarchy with its components' fields; fields that point inside the original point at the
		/// clone's own parts. Awake waits until the whole clone is built.
		/// </summary>
		internal static T instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			deferring++;
			GameObject clone;
			try
			{
				clone = cloneTree(source, null, map, pairs);
				clone.transform.localPosition = source.transform.position;
				clone.transform.localRotation = source.transform.rotation;
				foreach ((Component from, Component to) in pairs)
				{
					copyFields(from, to, map);
				}
			}
			finally
			{
				deferring--;
			}
			if (deferring == 0)
			{
				awakeAll(new[] { clone });
			}
			return (T)map[original];
		}

		private static GameObject cloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActive(source.activeSelf);
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null)
			{
				go.transform.parent = parent;
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				go.attach(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in source.transform.children)
			{
				cloneTree(child.gameObject, go.transform, map, pairs);
			}
			return go;
		}

		/// <summary>The engine's own state and the scripts' public fields, as the engine would serialise them.</summary>
		private static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsPublic || engineType)
					{
						f.SetValue(to, remap(f.GetValue(from), map));
					}
				}
			}
		}

		private static object remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(remap(item, map));
				}
				return copy;
			}
			return value;
		}
	}
}
