// Stand-in for Unity's GameObject: components, active state, tags, layers, messages, written from src/'s calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, assetFlag, keepOnLoad, dying;
		readonly Transform tr;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			Attach(tr);
			Runtime.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here; Unity's layer setter rejects values outside 0 to 31 with an
		/// error.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string can be set here; Unity throws when assigning a tag that is not defined in the
		/// tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool CompareTag(string t) { return tag == t; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
		internal bool IsAsset { get { return tr.root.gameObject.assetFlag; } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Runtime.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb) Runtime.behaviours.Add(mb);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type t = Runtime.FindComponentType(className);
			if (t == null)
			{
				Debug.LogError("The referenced script (" + className + ") is missing");
				return null;
			}
			return AddComponent(t);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return tr;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("Can't add component '" + type.Name + "' to " + name + " because it is abstract or not a component.");
				return null;
			}
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			Attach(c);
			if (c is MonoBehaviour mb) Runtime.Refresh(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, c => { if (c is T t) list.Add(t); });
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(this, includeInactive, c => { if (type.IsInstanceOfType(c)) list.Add(c); });
			return list.ToArray();
		}

		static void Collect(GameObject g, bool includeInactive, Action<Component> add)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
				if (!c.destroyed) add(c);
			foreach (Transform child in g.tr.children.ToArray())
				Collect(child.gameObject, includeInactive, add);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Runtime.Send(this, methodName, value, false) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Runtime.Send(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			string rest = string.Join("/", parts, 1, parts.Length - 1);
			foreach (GameObject g in Runtime.objects.ToArray())
			{
				if (g.name != parts[0] || g.destroyed || g.IsAsset || (name.StartsWith("/") && g.tr.parent != null)) continue;
				Transform t = rest.Length == 0 ? g.tr : g.tr.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, and null from FindWithTag, unlike
		/// Unity, which throws a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject g in Runtime.objects)
				if (g.tag == tag && !g.destroyed && !g.IsAsset && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
	}
}
