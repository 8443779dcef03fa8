// Stand-in for the Unity engine (UnityEngine): objects, components, the frame loop and the scene
// wiring a prefab would bring. Only what the game's scripts call; no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates enough of the Unity engine for the game's scripts to run without a renderer.
	/// GameObjects keep their components in a list and register in a global scene list. A stepped
	/// frame loop calls Awake, Start, Update and LateUpdate by reflection. AddComponent also fills
	/// a component's public reference fields with new child objects, which Unity does not do.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class Object
	{
		internal bool m_destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.m_destroyed;
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull)
				return aNull == bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Destruction takes effect at once here, whereas Unity defers it until after the current
		/// frame's Update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (!o)
				return;
			if (o is GameObject)
			{
				((GameObject)o)._Destroy();
				return;
			}
			o.m_destroyed = true;
			if (o is Component)
				((Component)o).gameObject.m_components.Remove((Component)o);
		}

		public static void DestroyObject(Object o) { Destroy(o); }

		/// <summary>
		/// This does nothing here, unlike Unity, where the object survives loading a new scene;
		/// EngineLoop.Clear destroys it like any other object.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (GameObject go in GameObject.s_all.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				if (go is T)
					list.Add((T)(Object)go);
				foreach (Component c in go.m_components)
				{
					if (c is T)
						list.Add((T)(Object)c);
				}
			}
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
	}

	public sealed class Coroutine { }

	public class WaitForSeconds
	{
		public WaitForSeconds(float seconds) { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;

		// Runs the routine to its end at once; waits pass no time.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Stack<IEnumerator> stack = new Stack<IEnumerator>();
			stack.Push(routine);
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
					stack.Pop();
				else if (top.Current is IEnumerator)
					stack.Push((IEnumerator)top.Current);
			}
			return new Coroutine();
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = EngineLoop.FindMethod(GetType(), methodName);
			return StartCoroutine((IEnumerator)method.Invoke(this, null));
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> s_all = new List<GameObject>();
		internal List<Component> m_components = new List<Component>();
		private bool m_activeSelf = true;

		public int layer;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			Transform t = new Transform();
			t.m_gameObject = this;
			m_components.Add(t);
			s_all.Add(this);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return m_activeSelf && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Unity also calls OnEnable and OnDisable when activation changes; this stub only calls
		/// Awake on behaviours that have not woken yet.
		/// </summary>
		public void SetActive(bool value)
		{
			m_activeSelf = value;
			if (activeInHierarchy)
				EngineLoop.AwakePending(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)SceneWiring.Add(this, typeof(T), new List<Type>());
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
			{
				if (c is T)
					return (T)(object)c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			_Collect(this, list, includeInactive);
			return list.ToArray();
		}

		static void _Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_components)
			{
				if (c is T)
					list.Add((T)(object)c);
			}
			foreach (Transform child in go.transform.m_children)
				_Collect(child.gameObject, list, includeInactive);
		}

		// Calls the named method on every component of this object that has one.
		public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is ignored, so a missing receiver passes silently, whereas
			// Unity reports an error under RequireReceiver; only methods without parameters are
			// called.
			foreach (Component c in m_components.ToArray())
			{
				MethodInfo method = EngineLoop.FindMethod(c.GetType(), methodName);
				if (method != null && method.GetParameters().Length == 0)
					method.Invoke(c, null);
			}
		}

		internal void _Destroy()
		{
			foreach (Transform child in transform.m_children.ToArray())
				child.gameObject._Destroy();
			foreach (Component c in m_components.ToArray())
			{
				if (c is MonoBehaviour && ((MonoBehaviour)c).m_awoken)
					EngineLoop.Call(c, "OnDestroy");
				c.m_destroyed = true;
			}
			m_destroyed = true;
			if (transform.parent != null)
				transform.parent.m_children.Remove(transform);
			s_all.Remove(this);
		}
	}

	public class Transform : Component
	{
		internal List<Transform> m_children = new List<Transform>();
		private Transform m_parent;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Position is the parent's position plus the local offset; unlike Unity, the parent's
		/// rotation and scale play no part.
		/// </summary>
		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		// The world position stays when the parent changes.
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 world = position;
				if (m_parent != null)
					m_parent.m_children.Remove(this);
				m_parent = value;
				if (m_parent != null)
					m_parent.m_children.Add(this);
				position = world;
			}
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index) { return m_children[index]; }
	}

	/// <summary>
	/// The engine's frame loop: Start before a behaviour's first Update, then Update and LateUpdate
	/// on every active behaviour. Hosts step it.
	/// </summary>
	public static class EngineLoop
	{
		public static void Step(int frames = 1)
		{
			for (int f = 0; f < frames; f++)
			{
				List<MonoBehaviour> live = _Live();
				foreach (MonoBehaviour b in live)
				{
					if (b.m_started || !b)
						continue;
					b.m_started = true;
					Call(b, "Start");
				}
				foreach (MonoBehaviour b in live)
				{
					if (b)
						Call(b, "Update");
				}
				foreach (MonoBehaviour b in live)
				{
					if (b)
						Call(b, "LateUpdate");
				}
				Time.time += Time.deltaTime;
			}
		}

		static List<MonoBehaviour> _Live()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.s_all.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_components)
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.m_awoken)
						list.Add(b);
				}
			}
			return list;
		}

		internal static void AwakePending(GameObject go)
		{
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>())
			{
				if (b.m_awoken)
					continue;
				b.m_awoken = true;
				Call(b, "Awake");
			}
		}

		public static void Call(Component c, string methodName)
		{
			MethodInfo method = FindMethod(c.GetType(), methodName);
			if (method == null)
				return;
			object result = method.Invoke(c, null);
			if (result is IEnumerator && c is MonoBehaviour)
				((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
		}

		public static MethodInfo FindMethod(Type type, string methodName)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length == 0)
						return m;
				}
			}
			return null;
		}

		/// <summary>Destroys every object, as a new scene would.</summary>
		public static void Clear()
		{
			foreach (GameObject go in GameObject.s_all.ToArray())
				go._Destroy();
			GameObject.s_all.Clear();
		}
	}

	/// <summary>
	/// Scene stand-in: a component arrives with its public Component and GameObject fields set to
	/// new child objects, the way a prefab brings its references, and its arrays empty.
	/// </summary>
	static class SceneWiring
	{
		internal static Component Add(GameObject go, Type type, List<Type> chain)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.m_gameObject = go;
			go.m_components.Add(c);
			chain.Add(type);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.GetValue(c) != null)
					continue;
				Type ft = field.FieldType;
				if (ft.IsArray)
				{
					field.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					continue;
				}
				if (!typeof(Component).IsAssignableFrom(ft) && ft != typeof(GameObject))
					continue;
				if (ft.IsAbstract || chain.Contains(ft))
					continue;
				GameObject child = new GameObject(field.Name);
				child.transform.parent = go.transform;
				if (ft == typeof(GameObject))
					field.SetValue(c, child);
				else if (ft == typeof(Transform))
					field.SetValue(c, child.transform);
				else
					field.SetValue(c, Add(child, ft, chain));
			}
			chain.Remove(type);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && go.activeInHierarchy && chain.Count == 0)
				EngineLoop.AwakePending(go);
			return c;
		}
	}
}
