// Stands in for the Unity player loop: the one host-facing class (build list, resources, frames, input, pause and quit) and its lifecycle, Instantiate and destruction rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// The fixed step is constant; Unity starts at the same 0.02 seconds but lets
		/// Time.fixedDeltaTime change it.
		/// </summary>
		public const float FixedStep = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour owner, MethodInfo method, float time)> invokes = new List<(MonoBehaviour, MethodInfo, float)>();
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<Component> pending = new List<Component>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int activeScene = -1, requestedScene = -1;
		static int building;
		static float fixedTime;
		/// <summary>Exceptions thrown by the scripts' messages, logged and kept as the engine would go on.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		// As in the engine, the scripts run under the invariant culture whatever the system's locale; only Application.systemLanguage follows it.
		static Engine() { CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }

		public static void AddScene(string name, Action build) { scenes.Add((name, build)); }
		public static void AddResource(string path, Object asset) { resources[path] = asset; }
		/// <summary>Turns a built object into an asset (a prefab): never awake, found or unloaded; Instantiate copies it.</summary>
		public static T Prefab<T>(T root) where T : Object
		{
			GameObject go = root as GameObject ?? (root as Component).gameObject;
			go.asset = true;
			return root;
		}
		/// <summary>Builds what the action creates as one batch: serialized fields are set before Awake runs.</summary>
		public static void Build(Action create) { building++; try { create(); } finally { building--; } WakePending(); }
		public static void LoadScene(int index) { LoadNow(index); }

		public static void SetInput(Touch[] touches, Vector3 mousePosition, bool mouseButton, IEnumerable<KeyCode> keys)
		{
			Input.touchList = touches ?? new Touch[0];
			Input.mouse = mousePosition;
			Input.mouseDown = mouseButton;
			Input.keys = new HashSet<KeyCode>(keys ?? new KeyCode[0]);
		}

		public static void Frame(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			// Real time grows by the given delta, not by the wall clock as in Unity, so
			// WaitForSecondsRealtime follows the host's frames.
			Time.realtimeSinceStartup += deltaTime;
			StartPending();
			fixedTime += deltaTime;
			// Every whole fixed step owed is run, with no cap like Unity's maximum allowed
			// timestep; with a delta of 0.05, two FixedUpdates run and 0.01 carries over to the
			// next frame.
			while (fixedTime >= FixedStep)
			{
				fixedTime -= FixedStep;
				Time.deltaTime = FixedStep;
				Broadcast("FixedUpdate");
				Physics2D.Step(FixedStep);
			}
			Time.deltaTime = deltaTime;
			StartPending();
			Broadcast("Update");
			DG.Tweening.TweenRunner.Step(deltaTime);
			foreach (Coroutine co in coroutines.ToArray()) if (!co.done && co.Ready()) co.Step();
			coroutines.RemoveAll(c => c.done);
			foreach (var call in invokes.Where(i => i.time <= Time.time).ToArray())
			{
				invokes.Remove(call);
				if (Object.Alive(call.owner)) Call(call.owner, call.method, null);
			}
			Broadcast("LateUpdate");
			// OnGUI is sent once per frame; Unity may send it several times, once per GUI event.
			Broadcast("OnGUI");
			foreach (var entry in destroyQueue.Where(d => d.time <= Time.time).ToArray())
			{
				destroyQueue.Remove(entry);
				DestroyNow(entry.obj);
			}
			if (requestedScene >= 0) LoadNow(requestedScene);
		}

		public static void Pause(bool paused) { foreach (MonoBehaviour mb in Live()) Send(mb, "OnApplicationPause", paused); }
		public static void Quit() { foreach (MonoBehaviour mb in Live()) Send(mb, "OnApplicationQuit"); }

		/// <summary>Unloads everything, the kept objects too, for a fresh start in the same process.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null && !go.asset) DestroyNow(go);
			destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); pending.Clear(); Errors.Clear();
			activeScene = requestedScene = -1;
			SceneManager.ClearListeners();
			DG.Tweening.TweenRunner.KillAll();
			SetInput(null, Vector3.zero, false, null);
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) yield return mb;
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in Live())
				if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, message);
		}

		static void StartPending()
		{
			foreach (MonoBehaviour mb in Live())
				if (!mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					if (Send(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
				}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
			return methods[(type, name)] = found;
		}

		internal static object Send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo method = FindMethod(mb.GetType(), message);
			return method == null ? null : Call(mb, method, method.GetParameters().Length == 0 ? null : args);
		}

		static object Call(object target, MethodInfo method, object[] args)
		{
			try { return method.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine(e);
		}

		internal static void Added(Component c)
		{
			if (building > 0) pending.Add(c);
			else if (c.gameObject.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			Send(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
			// As Unity does, a starting object hears OnApplicationPause(false) after Awake.
			if (!mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnApplicationPause", false);
		}

		static void WakePending()
		{
			if (building > 0) return;
			Component[] batch = pending.ToArray();
			pending.Clear();
			foreach (Component c in batch) if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (nowActive && !mb.awoken) { if (building == 0) Wake(mb); }
				else if (mb.awoken && mb.enabled) Send(mb, nowActive ? "OnEnable" : "OnDisable");
				if (!nowActive) foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
		}

		static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.Skip(1).Reverse().ToArray()) DestroyNow(c);
				go.transform.parentTransform?.children.Remove(go.transform);
				objects.Remove(go);
				go.transform.destroyed = true;
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
					Send(mb, "OnDestroy");
					foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
					invokes.RemoveAll(i => i.owner == mb);
				}
				c.gameObject.components.Remove(c);
			}
			else if (obj is Transform t) { DestroyNow(t.gameObject); return; }
			obj.destroyed = true;
		}

		static void LoadNow(int index)
		{
			requestedScene = -1;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.dontDestroy && !go.asset) DestroyNow(go);
			activeScene = index;
			Build(scenes[index].build);
			SceneManager.RaiseLoaded(new Scene(index));
		}

		internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || go.transform.root.gameObject.asset || !(includeInactive || go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) yield return c;
			}
		}

		// Instantiate: copies the hierarchy; serialized fields that point into it are pointed at the copies.
		internal static Object Copy(Object original)
		{
			if (!(original is GameObject) && !(original is Component))
				return (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			building++;
			try
			{
				GameObject copy = CopyObject(source, null, map);
				copy.name = source.name + "(Clone)";
				foreach (var pair in map.ToArray())
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
			}
			finally { building--; }
			WakePending();
			return (Object)map[original];
		}

		static GameObject CopyObject(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
			if (source.transform is RectTransform sourceRect) ((RectTransform)copy.AddComponent(typeof(RectTransform))).sizeDelta = sourceRect.sizeDelta;
			Transform from = source.transform, to = copy.transform;
			to.localPosition = from.localPosition;
			to.localScale = from.localScale;
			to.localRotation = from.localRotation;
			to.parentTransform = parent;
			parent?.children.Add(to);
			map[source] = copy;
			map[from] = to;
			foreach (Component c in source.components.Skip(1))
			{
				var made = (Component)Activator.CreateInstance(c.GetType());
				made.go = copy;
				copy.components.Add(made);
				pending.Add(made);
				map[c] = made;
			}
			foreach (Transform child in from.children) CopyObject(child.gameObject, to, map);
			return copy;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				bool standIn = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (standIn || (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField)))
						f.SetValue(to, MapValue(f.GetValue(from), map));
			}
		}

		static object MapValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			if (value is Delegate d)
				return Delegate.Combine(d.GetInvocationList().Select(one =>
					one.Target != null && map.TryGetValue(one.Target, out object target) ? Delegate.CreateDelegate(one.GetType(), target, one.Method) : one).ToArray());
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list) copy.Add(MapValue(item, map));
				return copy;
			}
			if (!type.IsSerializable && !(value is Events.UnityEventBase)) return value;
			object made = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, made, type, map);
			return made;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForSecondsRealtime { internal readonly float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitFor;
		float resumeAt;
		int steppedFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		internal void Step()
		{
			steppedFrame = Time.frameCount;
			while (!done)
			{
				if (!Object.Alive(owner) || !owner.gameObject.activeInHierarchy) { done = true; return; }
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.Report(e); done = true; return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				waitFor = top.Current;
				if (waitFor is IEnumerator inner) { stack.Push(inner); continue; }
				if (waitFor is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				if (waitFor is WaitForSecondsRealtime r) resumeAt = Time.realtimeSinceStartup + r.seconds;
				return;
			}
		}

		internal bool Ready()
		{
			if (steppedFrame == Time.frameCount) return false;
			switch (waitFor)
			{
				case WaitForSeconds _: return Time.time >= resumeAt;
				case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= resumeAt;
				case Coroutine other: return other.done;
				case null: return true;
			}
			PropertyInfo isDone = waitFor.GetType().GetProperty("isDone");
			return isDone == null || (bool)isDone.GetValue(waitFor);
		}
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			Engine.resources.TryGetValue(path, out Object found);
			return found as T ?? (found as GameObject)?.GetComponent<T>();
		}
		/// <summary>
		/// Inactive objects are included, but prefabs and other assets are not, while Unity's
		/// FindObjectsOfTypeAll also returns loaded assets.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindAll(type, true).ToArray(); }
	}

	public enum TouchPhase { Began, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		internal static Touch[] touchList = new Touch[0];
		internal static Vector3 mouse;
		internal static bool mouseDown;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Gyroscope gyro { get; } = new Gyroscope();
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 is modelled; any other button reads as up.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }
	public struct Scene
	{
		internal Scene(int index) { buildIndex = index; }
		public int buildIndex { get; }
	}

	public static class SceneManager
	{
		public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static int sceneCountInBuildSettings { get { return Engine.scenes.Count; } }
		public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }
		public static void LoadScene(int sceneBuildIndex) { Engine.requestedScene = sceneBuildIndex; }
		internal static void RaiseLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
		internal static void ClearListeners() { sceneLoaded = null; }
	}
}
