// Stand-in for the Unity engine's player loop (not a Unity class): the example and the tests drive the
// engine only through Host – scenes and prefabs built in code, frames, clicks, input and a text "screen".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Behaviour> heldList = new List<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static int building, running;
		static string pendingLevel;

		public static event Action Resetting;

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		// Runs builder with Awake/OnEnable held back; they are sent at the next frame, click or level load,
		// unless the object is registered as a prefab first.
		public static GameObject Build(Func<GameObject> builder)
		{
			building++;
			try { return builder(); } finally { building--; }
		}

		public static void RegisterPrefab(string resourcePath, GameObject prefab)
		{
			if (prefab.transform.parentRaw != null) prefab.transform.SetParentRaw(null);
			MarkPrefab(prefab);
			prefabs[resourcePath] = prefab;
		}

		static void MarkPrefab(GameObject go)
		{
			go.prefab = true;
			objects.Remove(go);
			foreach (Component c in go.components) {
				Behaviour b = c as Behaviour;
				if (b == null) continue;
				heldList.Remove(b);
				b.held = b.live = false;
				StopCoroutines(b as MonoBehaviour);
			}
			foreach (Transform child in go.transform.children) MarkPrefab(child.gameObject);
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		public static bool Click(string objectName)
		{
			Flush();
			running++;
			try { return ClickNow(objectName); } finally { running--; }
		}

		static bool ClickNow(string objectName)
		{
			GameObject go = GameObject.Find(objectName);
			if (go == null) {
				Debug.Log("Click: no active object " + objectName);
				return false;
			}
			foreach (Component c in go.components)
				if (c.BlocksClick) {
					Debug.Log("Click: " + objectName + " is disabled");
					return false;
				}
			UICamera.selectedObject = go;
			bool sent = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) sent |= Send((Behaviour)c, "OnClick", null);
			return sent;
		}

		public static void PressKey(KeyCode key) { Input.keys.Add(key); }
		public static void PressButton(string name) { Input.buttons.Add(name); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void PressGUIButton(string label) { GUI.PendingPress = label; }
		public static void TypeText(string text) { GUI.PendingText = text; }

		// The "screen": active objects whose name starts with the prefix, with their components' states,
		// then the IMGUI texts of the last frame.
		public static string Describe(string namePrefix = "")
		{
			var sb = new StringBuilder();
			foreach (GameObject go in objects.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy || !go.name.StartsWith(namePrefix ?? "", StringComparison.Ordinal)) continue;
				var parts = new List<string>();
				foreach (Component c in go.components) {
					string d = c.destroyed ? null : c.Describe();
					if (d != null) parts.Add(d);
				}
				sb.Append(go.name).Append(parts.Count > 0 ? ": " + string.Join("; ", parts) : "").Append('\n');
			}
			foreach (string t in GUI.LastFrameTexts) sb.Append("GUI: ").Append(t).Append('\n');
			return sb.ToString();
		}

		public static void Reset()
		{
			if (Resetting != null) Resetting();
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentRaw == null) DestroyNow(go);
			objects.Clear();
			pendingDestroys.Clear();
			heldList.Clear();
			coroutines.Clear();
			building = running = 0;
			pendingLevel = null;
			Time.Reset();
			AudioListener.volume = 1f;
			Input.EndFrame();
			Input.axes.Clear();
			GUI.LastFrameTexts = new List<string>();
			GUI.PendingPress = GUI.PendingText = null;
			Physics.touching.Clear();
			Resources.cache.Clear();
			Application.loadedLevelName = "";
			PlayerPrefs.DeleteAll();
		}

		// Called from a message (a frame or a click), the level loads at the end of the frame, as in Unity;
		// called by the host between frames, at once.
		internal static void LoadLevel(string name)
		{
			Action builder;
			if (!scenes.TryGetValue(name, out builder)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it is not registered");
				return;
			}
			if (running > 0) {
				pendingLevel = name;
				return;
			}
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentRaw == null && !go.keep) DestroyNow(go);
			pendingDestroys.RemoveAll(p => !Object.Alive(p.Key));
			Time.timeSinceLevelLoad = 0;
			Application.loadedLevelName = name;
			building++;
			running++;
			try { builder(); } catch (Exception e) { Debug.LogError(e); } finally { building--; }
			try { Flush(); } finally { running--; }
			if (pendingLevel != null && running == 0) LoadLevel(pendingLevel);
		}

		static void Frame()
		{
			if (pendingLevel != null) LoadLevel(pendingLevel);
			running++;
			try { FrameNow(); } finally { running--; }
			if (pendingLevel != null) LoadLevel(pendingLevel);
		}

		/// <summary>
		/// A frame sends no FixedUpdate, unlike Unity, which calls it on its fixed time step. OnGUI
		/// is sent once a frame, while Unity sends it once for each GUI event, so at least for
		/// layout and for repaint.
		/// </summary>
		static void FrameNow()
		{
			Flush();
			Time.Advance(1f / 60f);
			for (int pass = 0; pass < 10 && ForLive(null, false); pass++) { }
			Physics.UpdateTriggers();
			ForLive("Update", true);
			RunCoroutines(false);
			ForLive("LateUpdate", true);
			GUI.BeginFrame();
			ForLive("OnGUI", true);
			GUI.EndFrame();
			RunCoroutines(true);
			foreach (var p in pendingDestroys.ToArray())
				if (p.Value <= Time.time + 1e-5f) {
					pendingDestroys.Remove(p);
					DestroyNow(p.Key);
				}
			Input.EndFrame();
		}

		// Sends message to every started, enabled behaviour of the active objects; with message null,
		// sends Start to those not started yet and tells whether there were any.
		static bool ForLive(string message, bool started)
		{
			bool any = false;
			foreach (GameObject go in objects.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					Behaviour b = c as Behaviour;
					if (b == null || !b.live || b.destroyed || b.started != started) continue;
					if (message == null) {
						b.started = any = true;
						Send(b, "Start", null);
					} else Send(b, message, null);
				}
			}
			return any;
		}

		internal static void Added(Behaviour b)
		{
			if (building > 0) {
				b.held = true;
				heldList.Add(b);
			} else Refresh(b);
		}

		static void Flush()
		{
			while (building == 0 && heldList.Count > 0) {
				Behaviour[] held = heldList.ToArray();
				heldList.Clear();
				foreach (Behaviour b in held) b.held = false;
				foreach (Behaviour b in held) Refresh(b);
			}
		}

		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour) Refresh((Behaviour)c);
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		// Brings a behaviour's messages up to date with its object's activity and its enabled flag.
		internal static void Refresh(Behaviour b)
		{
			if (b.held || b.destroyed || b.dying || b.go.prefab) return;
			if (!b.awoken && b.go.activeInHierarchy) {
				b.awoken = true;
				Send(b, "Awake", null);
			}
			bool want = b.awoken && b.enabledRaw && !b.destroyed && b.go.activeInHierarchy;
			if (want && !b.live) {
				b.live = true;
				Send(b, "OnEnable", null);
			} else if (!want && b.live) {
				b.live = false;
				Send(b, "OnDisable", null);
			}
			if (!b.go.activeInHierarchy) StopCoroutines(b as MonoBehaviour);
		}

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o) || o.dying) return;
			GameObject go = o as GameObject;
			if (o is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			o.dying = true;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform)) DestroyNow(c);
				go.transform.SetParentRaw(null);
				go.transform.destroyed = true;
				objects.Remove(go);
			} else if (o is Component) {
				Component c = (Component)o;
				Behaviour b = c as Behaviour;
				if (b != null) {
					StopCoroutines(b as MonoBehaviour);
					if (b.live) {
						b.live = false;
						Send(b, "OnDisable", null);
					}
					if (b.awoken) Send(b, "OnDestroy", null);
				}
				c.go.components.Remove(c);
			}
			o.destroyed = true;
		}

		// Calls the named method (any access, on the class or a base class, no parameter or one) of the
		// behaviour; an exception is logged. True when the behaviour has the method.
		internal static bool Send(Behaviour b, string message, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null) return false;
			try {
				object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				// Any message that returns an IEnumerator starts a coroutine here, Awake, Update
				// and LateUpdate included. Unity does this for Start and some event messages, but
				// not for Awake, Update or LateUpdate.
				if (r is IEnumerator && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, (IEnumerator)r);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			} catch (Exception e) {
				Debug.LogError(e);
			}
			return true;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + "|" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) {
						found = m;
						break;
					}
			methods[key] = found;
			return found;
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
				foreach (Type t in all)
					if (found == null && t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) found = t;
			}
			if (found != null) types[name] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy || owner.go.prefab) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			if (owner == null) return;
			foreach (Coroutine co in coroutines)
				if (co.owner == owner) co.done = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done || co.endOfFrame != endOfFrame || (!endOfFrame && co.lastFrame == Time.frameCount)) continue;
				if (!Object.Alive(co.owner) || !co.owner.go.activeInHierarchy) {
					co.done = true;
					continue;
				}
				if (Time.time < co.waitUntil - 1e-4f) continue;
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// Runs the coroutine to its next yield and notes what it waits for.
		static void Step(Coroutine co)
		{
			co.lastFrame = Time.frameCount;
			co.endOfFrame = false;
			co.waitUntil = 0;
			bool moved;
			try {
				moved = co.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogError(e);
				co.done = true;
				return;
			}
			if (!moved) {
				co.done = true;
				return;
			}
			object cur = co.routine.Current;
			// Any other yielded value waits just one frame here, a started Coroutine included,
			// unlike Unity, which waits until a yielded coroutine has finished.
			if (cur is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)cur).seconds;
			else if (cur is WaitForEndOfFrame) co.endOfFrame = true;
		}
	}
}
