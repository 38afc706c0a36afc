// Stand-in for UnityEngine.GameObject: components, active state, tag, Find, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeState = true, activeCache = true, keepOnLoad;
		Transform trans;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			trans = new Transform();
			trans.go = this;
			this.components.Add(trans);
			EngineHost.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return trans; } }
		public bool activeSelf { get { return activeState; } }
		public bool activeInHierarchy { get { return activeState && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			activeState = value;
			EngineHost.updateActive(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = EngineHost.newComponent(this, type);
			EngineHost.wake(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components) if (c is T) found.Add((T)c);
			return found.ToArray();
		}
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> found = new List<T>();
			collect(trans, found, includeInactive);
			return found.ToArray();
		}
		static void collect<T>(Transform t, List<T> found, bool includeInactive) where T : Component
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			found.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform child in t) collect(child, found, includeInactive);
		}

		/// <summary>
		/// A name containing '/' is compared whole in this stub, while Unity reads such a name as a
		/// path down the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.objects) if (!go.destroyed && go.activeInHierarchy && go.name == name) return go;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, while Unity throws a UnityException.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineHost.objects) if (!go.destroyed && go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			EngineHost.noReceiver(methodName, EngineHost.send(this, methodName, value), options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			EngineHost.noReceiver(methodName, broadcast(trans, methodName), options);
		}
		static bool broadcast(Transform t, string methodName)
		{
			bool received = EngineHost.send(t.gameObject, methodName, null);
			for (int i = 0; i < t.childCount; i++) received |= broadcast(t.GetChild(i), methodName);
			return received;
		}
	}
}
