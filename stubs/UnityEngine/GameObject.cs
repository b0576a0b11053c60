// Stand-in for UnityEngine.GameObject (Unity engine): a named, layered object holding components, active or
// not; activation sends the components' Awake/OnEnable/OnDisable through Host.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfRaw = true, prefab, keep;
		Transform trans;
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			trans = new Transform();
			trans.go = this;
			this.components.Add(trans);
			Host.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return trans; } }
		public bool activeSelf { get { return activeSelfRaw; } }
		public bool activeInHierarchy
		{
			get { return activeSelfRaw && (trans.parentRaw == null || trans.parentRaw.gameObject.activeInHierarchy); }
		}
		// Obsolete alias: reads the state in the hierarchy, sets like SetActive.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfRaw == value) return;
			activeSelfRaw = value;
			Host.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform child in trans.children.ToArray()) child.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		internal static Component NewComponent(Type t)
		{
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return (Component)Activator.CreateInstance(t, true);
			// No constructor runs, so a behaviour's enabled flag is set by hand.
			Component c = (Component)RuntimeHelpers.GetUninitializedObject(t);
			if (c is Behaviour b) b.enabledRaw = true;
			return c;
		}

		public Component AddComponent(Type t)
		{
			if (t == typeof(Transform) || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) {
				Debug.LogError("AddComponent: cannot add " + t);
				return null;
			}
			// Only the first type named by each RequireComponent is added here, unlike Unity,
			// which also adds the second and third types the attribute can name.
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = NewComponent(t);
			c.go = this;
			components.Add(c);
			if (c is Behaviour) Host.Added((Behaviour)c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Host.FindType(className);
			if (t == null) {
				Debug.LogError("AddComponent: no class named " + className);
				return null;
			}
			return AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() { return Typed<T>(Gather(typeof(T), false, false)); }

		public Component GetComponentInChildren(Type type)
		{
			List<Component> all = Gather(type, true, false);
			return all.Count > 0 ? all[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Typed<T>(Gather(typeof(T), true, includeInactive)); }

		static T[] Typed<T>(List<Component> found)
		{
			var arr = new T[found.Count];
			for (int i = 0; i < found.Count; i++) arr[i] = (T)(object)found[i];
			return arr;
		}

		// Components of the type on this object (and its children, depth first; inactive ones skipped
		// unless asked).
		List<Component> Gather(Type type, bool children, bool includeInactive, List<Component> found = null)
		{
			found = found ?? new List<Component>();
			if (children && !includeInactive && !activeInHierarchy) return found;
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			if (children)
				foreach (Transform child in trans.children) child.gameObject.Gather(type, true, includeInactive, found);
			return found;
		}

		// Finds an active scene object by name (a path "a/b" names a child).
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Host.objects.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy || go.name != parts[0] || (name.StartsWith("/") && go.trans.parentRaw != null)) continue;
				Transform t = go.trans;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}
}
