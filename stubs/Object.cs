/*
 * Stand-in of the Unity engine's objects, not Unity itself: Object, GameObject, Component, Transform
 * and MonoBehaviour with only the members the game calls. A destroyed object equals null and is false,
 * as in Unity. Positions add up through the parents; rotation and scale never reach the children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return o is Object && this == (Object)o;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).clone();
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			Engine.addRoot(copy);
			Engine.wake(copy);
			return copy;
		}

		public static void Destroy(Object obj, float t = 0)
		{
			if (obj != null)
				Engine.destroyLater(obj, t);
		}

		public static void DestroyObject(Object obj, float t = 0)
		{
			Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj != null)
				Engine.kill(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			((GameObject)obj).kept = true;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		private static int made;
		private readonly int order = ++made;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name = "GameObject") : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (inScene)
				Engine.addRoot(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			if (value)
				Engine.wake(this);
			else
				foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>(true))
					b.isOn = false;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		internal List<T> GetComponents<T>()
		{
			return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c);
		}

		public T GetComponentInChildren<T>()
		{
			List<T> all = GetComponentsInChildren<T>(false);
			return all.Count > 0 ? all[0] : default(T);
		}

		internal List<T> GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> all = new List<T>();
			if (!includeInactive && !activeSelf)
				return all;
			foreach (Component c in components)
				if (c is T)
					all.Add((T)(object)c);
			foreach (Transform child in transform)
				all.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			return all;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Engine.wake(this);
			return c;
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>(false))
				Engine.call(b, methodName);
		}

		// Of several with that name, the newest, so a piece that is being destroyed yields to its successor.
		public static GameObject Find(string name)
		{
			GameObject found = null;
			foreach (GameObject g in Engine.objects(false))
				if (g.name == name && (found == null || g.order > found.order))
					found = g;
			return found;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects(false).FindAll(g => g.tag == tag).ToArray();
		}

		internal GameObject clone()
		{
			GameObject copy = new GameObject(name, false);
			copy.tag = tag;
			copy.activeSelf = activeSelf;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.localEulerAngles = transform.localEulerAngles;
			for (int i = 1; i < components.Count; i++)
			{
				Component c = components[i].copy();
				c.gameObject = copy;
				copy.components.Add(c);
			}
			foreach (Transform child in transform)
			{
				GameObject childCopy = child.gameObject.clone();
				childCopy.transform.setParent(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		// Unity copies a script's public fields into the clone and leaves the rest at their start values.
		internal virtual Component copy()
		{
			if (!(this is MonoBehaviour))
				return (Component)MemberwiseClone();
			Component c = (Component)Activator.CreateInstance(GetType());
			foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.DeclaringType.Assembly != typeof(Component).Assembly)
					f.SetValue(c, f.GetValue(this));
			return c;
		}
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				setParent(value);
				position = world;
			}
		}

		internal void setParent(Transform value)
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			else
				Engine.roots.Remove(gameObject);
			parentTransform = value;
			if (value != null)
				value.children.Add(this);
			else
				Engine.addRoot(gameObject);
		}

		public void Translate(float x, float y, float z)
		{
			position = position + new Vector3(x, y, z);
		}

		public Transform Find(string name)
		{
			return children.Find(c => c.name == name);
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, isOn, started;

		public void StartCoroutine(string methodName)
		{
			Engine.startCoroutine(this, (IEnumerator)Engine.call(this, methodName));
		}

		public void StartCoroutine(string methodName, object value)
		{
			Engine.startCoroutine(this, (IEnumerator)Engine.call(this, methodName, value));
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
