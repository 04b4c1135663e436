// Stand-in for the Unity engine: the host side. It keeps the scene's objects, runs the message
// methods found by name, the coroutines and the frame (Frame), loads scenes through a
// builder that the host hands in, and clones hierarchies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal interface IYieldDone
	{
		bool Done { get; }
	}

	public class YieldInstruction {}

	public sealed class WaitForEndOfFrame : YieldInstruction {}

	public sealed class Coroutine : YieldInstruction
	{
		internal bool finished;
	}

	public class AsyncOperation : YieldInstruction, IYieldDone
	{
		internal bool done;

		public bool isDone {
			get { return done; }
		}

		bool IYieldDone.Done {
			get { return done; }
		}
	}

	public static class Engine
	{
		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public object waitingOn;
			public Coroutine handle;
			public int frame;
		}

		private class State
		{
			public bool awoken;
			public bool started;
		}

		internal static bool buildingAssets;
		private static bool buildingScene;
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Component> toAwake = new List<Component>();
		private static readonly List<Component> toStart = new List<Component>();
		private static readonly Dictionary<Component, State> states = new Dictionary<Component, State>();
		private static readonly List<Object> toDestroy = new List<Object>();
		private static List<Routine> routines = new List<Routine>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static float fixedTime;
		private static int pendingLevel = -1;
		private static AsyncOperation pendingOperation;

		/// <summary>
		/// Builds the objects of a scene, by build index. Handed in by the host.
		/// </summary>
		public static Action<int> SceneBuilder;

		/// <summary>
		/// Runs build with every GameObject it creates made an asset: not in the scene, and no
		/// message until a copy is instantiated.
		/// </summary>
		public static void AsAsset(Action build)
		{
			bool previous = buildingAssets;
			buildingAssets = true;
			try {
				build();
			} finally {
				buildingAssets = previous;
			}
		}

		/// <summary>
		/// A placeholder 3D object: a unit cube mesh centred on its origin, and a renderer with one
		/// material of that name.
		/// </summary>
		public static GameObject Cube(string name, string material)
		{
			GameObject go = new GameObject(name);
			Mesh mesh = new Mesh();
			Vector3[] vertices = new Vector3[8];
			for (int i = 0; i < 8; i++) {
				vertices[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
			}
			mesh.vertices = vertices;
			mesh.triangles = new int[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
			go.AddComponent<MeshFilter>().mesh = mesh;
			Material m = new Material(Shader.Find("Diffuse"));
			m.name = material;
			go.AddComponent<MeshRenderer>().material = m;
			return go;
		}

		/// <summary>
		/// Destroys the current scene, builds scene index and wakes its objects.
		/// </summary>
		public static void LoadScene(int index)
		{
			foreach (GameObject go in SceneObjects()) {
				if (go.transform.parent == null) {
					DestroyNow(go);
				}
			}
			Application.loadedLevel = index;
			buildingScene = true;
			try {
				SceneBuilder(index);
			} finally {
				buildingScene = false;
			}
			awakePending();
		}

		internal static void Register(GameObject go)
		{
			if (!go.isAsset) {
				objects.Add(go);
			}
		}

		public static List<GameObject> SceneObjects()
		{
			List<GameObject> alive = new List<GameObject>();
			foreach (GameObject go in objects) {
				if (!go.destroyed) {
					alive.Add(go);
				}
			}
			return alive;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				foreach (Type type in assembly.GetTypes()) {
					if (type.Name == name && typeof(Component).IsAssignableFrom(type)) {
						return type;
					}
				}
			}
			return null;
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.isAsset) {
				return;
			}
			states[c] = new State();
			toAwake.Add(c);
			if (!buildingScene) {
				awakePending();
			}
		}

		private static void awakePending()
		{
			while (toAwake.Count > 0) {
				Component c = toAwake[0];
				toAwake.RemoveAt(0);
				if (c.destroyed) {
					continue;
				}
				states[c].awoken = true;
				toStart.Add(c);
				Send(c, "Awake");
			}
		}

		private static MethodInfo find(Type type, string message)
		{
			string key = type.FullName + ":" + message;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method)) {
				for (Type t = type; t != null && t != typeof(Component); t = t.BaseType) {
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (method != null) {
						break;
					}
				}
				methods[key] = method;
			}
			return method;
		}

		/// <summary>
		/// Calls a message method; an exception is logged and the frame goes on.
		/// </summary>
		public static void Send(Component c, string message)
		{
			MethodInfo method = find(c.GetType(), message);
			if (method == null) {
				return;
			}
			try {
				object result = method.Invoke(c, null);
				IEnumerator routine = result as IEnumerator;
				// Any message method that returns IEnumerator runs as a coroutine here, Awake and
				// Update too, while Unity does this only for some messages such as Start.
				if (routine != null && c is MonoBehaviour) {
					StartCoroutine((MonoBehaviour)c, routine);
				}
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		/// <summary>
		/// Calls a method by name with one string, as UnitySendMessage does, on every component
		/// of the object that has it.
		/// </summary>
		public static void SendMessage(GameObject go, string method, string value)
		{
			foreach (Component c in go.components.ToArray()) {
				MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(string) }, null);
				if (m != null) {
					try {
						m.Invoke(c, new object[] { value });
					} catch (TargetInvocationException e) {
						Debug.LogException(e.InnerException);
					}
				}
			}
		}

		/// <summary>
		/// Only destruction and enabled are checked; the GameObject's active state is not, unlike
		/// Unity, which sends no Update to components of an inactive object.
		/// </summary>
		private static bool active(Component c)
		{
			if (c.destroyed) {
				return false;
			}
			Behaviour b = c as Behaviour;
			return b == null || b.enabled;
		}

		private static List<Component> live()
		{
			List<Component> all = new List<Component>();
			foreach (GameObject go in objects) {
				if (!go.destroyed) {
					all.AddRange(go.components);
				}
			}
			return all;
		}

		private static void broadcast(string message)
		{
			foreach (Component c in live()) {
				State s;
				if (active(c) && states.TryGetValue(c, out s) && s.started) {
					Send(c, message);
				}
			}
		}

		/// <summary>
		/// One frame: pending Starts, FixedUpdate, Update, coroutines, LateUpdate, the cameras' render
		/// messages, end-of-frame coroutines, pending Destroys and a pending scene load.
		/// </summary>
		public static void Frame()
		{
			Time.beginFrame();
			awakePending();
			while (toStart.Count > 0) {
				Component[] starting = toStart.ToArray();
				toStart.Clear();
				foreach (Component c in starting) {
					if (!c.destroyed) {
						states[c].started = true;
						Send(c, "Start");
					}
				}
			}
			fixedTime += Time.deltaTime;
			// There is no cap on the catch-up: a long frame runs as many FixedUpdates as whole
			// fixed steps fit in it, unlike Unity, which limits the frame's time by
			// Time.maximumDeltaTime.
			while (fixedTime >= Time.fixedDeltaTime) {
				fixedTime -= Time.fixedDeltaTime;
				broadcast("FixedUpdate");
			}
			broadcast("Update");
			resume(false);
			broadcast("LateUpdate");
			foreach (Camera camera in Camera.allCameras) {
				foreach (Component c in camera.gameObject.components.ToArray()) {
					if (active(c)) {
						Send(c, "OnPreRender");
						Send(c, "OnPostRender");
					}
				}
			}
			resume(true);
			destroyPending();
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				LoadScene(level);
				pendingOperation.done = true;
			}
			Input.endFrame();
		}

		internal static AsyncOperation RequestLevel(int index)
		{
			pendingLevel = index;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		/// <summary>
		/// True while a coroutine waits on a download or a load.
		/// </summary>
		public static bool Busy {
			get {
				foreach (Routine r in routines) {
					if (r.waitingOn is IYieldDone && !r.owner.destroyed) {
						return true;
					}
				}
				return pendingLevel >= 0 || WWW.downloadsInProgress > 0;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine();
			r.owner = owner;
			r.body = body;
			r.handle = new Coroutine();
			r.frame = Time.frameCount;
			step(r);
			if (!r.handle.finished) {
				routines.Add(r);
			}
			return r.handle;
		}

		private static void step(Routine r)
		{
			try {
				if (r.body.MoveNext()) {
					r.waitingOn = r.body.Current;
					return;
				}
			} catch (Exception e) {
				Debug.LogException(e);
				// A coroutine that fails never ends, as in the engine: whoever waits on it waits on.
				r.waitingOn = null;
				r.body = null;
				return;
			}
			r.handle.finished = true;
		}

		private static bool ready(Routine r, bool endOfFrame)
		{
			object w = r.waitingOn;
			if (w is WaitForEndOfFrame) {
				return endOfFrame;
			}
			if (endOfFrame) {
				return false;
			}
			Coroutine c = w as Coroutine;
			if (c != null) {
				return c.finished;
			}
			IYieldDone d = w as IYieldDone;
			if (d != null) {
				return d.Done;
			}
			return true;
		}

		private static void resume(bool endOfFrame)
		{
			List<Routine> current = routines;
			routines = new List<Routine>();
			List<Routine> keep = new List<Routine>();
			foreach (Routine r in current) {
				if (r.owner.destroyed) {
					continue;
				}
				if (r.body != null && (r.frame < Time.frameCount || endOfFrame) && ready(r, endOfFrame)) {
					step(r);
				}
				if (!r.handle.finished && r.body != null) {
					keep.Add(r);
				}
			}
			keep.AddRange(routines);
			routines = keep;
		}

		internal static void DestroyLater(Object obj)
		{
			if (obj && !toDestroy.Contains(obj)) {
				toDestroy.Add(obj);
			}
		}

		private static void destroyPending()
		{
			while (toDestroy.Count > 0) {
				Object obj = toDestroy[0];
				toDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) {
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null) {
				go.transform.setParent(null);
				destroyTree(go);
			} else if (component is Transform) {
				DestroyNow(component.gameObject);
			} else if (component != null) {
				destroyComponent(component);
				component.gameObject.components.Remove(component);
			} else {
				obj.destroyed = true;
				obj.OnObjectDestroyed();
			}
		}

		private static void destroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) {
				destroyTree(child.gameObject);
			}
			foreach (Component c in go.components.ToArray()) {
				destroyComponent(c);
			}
			go.destroyed = true;
			go.OnObjectDestroyed();
			objects.Remove(go);
		}

		private static void destroyComponent(Component c)
		{
			State s;
			if (states.TryGetValue(c, out s)) {
				if (s.awoken) {
					Send(c, "OnDestroy");
				}
				states.Remove(c);
			}
			c.destroyed = true;
			c.OnObjectDestroyed();
			routines.RemoveAll(r => r.owner == (object)c);
		}

		/// <summary>
		/// Instantiate: clones the whole hierarchy of a GameObject or a component's GameObject.
		/// </summary>
		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject;
			Component sourceComponent = original as Component;
			if (sourceComponent != null) {
				source = sourceComponent.gameObject;
			}
			if (source == null) {
				return cloneAsset(original);
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			bool wasBuilding = buildingScene;
			buildingScene = true;
			GameObject copy;
			try {
				copy = cloneTree(source, null, map);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<object, object> pair in map) {
					Component from = pair.Key as Component;
					if (from != null && !(from is Transform)) {
						copyFields(from, (Component)pair.Value, map);
					}
				}
				Transform t = copy.transform;
				Transform s = source.transform;
				t.localPosition = s.position;
				t.localRotation = s.rotation;
				t.localScale = s.lossyScale;
			} finally {
				buildingScene = wasBuilding;
			}
			if (!buildingScene) {
				awakePending();
			}
			return sourceComponent != null ? (Object)map[sourceComponent] : copy;
		}

		private static GameObject cloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.setParent(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) {
					continue;
				}
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				made.attach(copy);
				copy.components.Add(made);
				map[c] = made;
			}
			foreach (Transform child in source.transform.children) {
				cloneTree(child.gameObject, copy.transform, map);
			}
			foreach (Component c in copy.components) {
				if (!(c is Transform)) {
					ComponentAdded(c);
				}
			}
			return copy;
		}

		private static Object cloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			copyFields(original, copy, new Dictionary<object, object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		/// <summary>
		/// Public fields of the project's scripts are copied (not interface or delegate ones, which
		/// the engine does not serialise); an engine component copies all its state. References
		/// into the cloned hierarchy are pointed at the clone.
		/// </summary>
		private static void copyFields(Object from, Object to, Dictionary<object, object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool engineField = engineType || f.DeclaringType.Assembly == typeof(Engine).Assembly;
					// Private fields marked SerializeField are skipped here, unlike Unity, which
					// copies them on Instantiate.
					if (!engineField && (!f.IsPublic || f.IsNotSerialized)) {
						continue;
					}
					if (!engineField && (f.FieldType.IsInterface || typeof(Delegate).IsAssignableFrom(f.FieldType))) {
						continue;
					}
					if (f.IsInitOnly) {
						continue;
					}
					f.SetValue(to, remap(f.GetValue(from), map));
				}
			}
		}

		private static object remap(object value, Dictionary<object, object> map)
		{
			if (value == null) {
				return null;
			}
			object mapped;
			if (map.TryGetValue(value, out mapped)) {
				return mapped;
			}
			Array array = value as Array;
			if (array != null) {
				Array copy = (Array)array.Clone();
				if (!copy.GetType().GetElementType().IsValueType) {
					for (int i = 0; i < copy.Length; i++) {
						copy.SetValue(remap(copy.GetValue(i), map), i);
					}
				}
				return copy;
			}
			// Other references are shared, so a public List or a serializable class held by a
			// script is one instance for original and clone, unlike Unity, which gives the clone
			// its own copy.
			return value;
		}
	}
}
