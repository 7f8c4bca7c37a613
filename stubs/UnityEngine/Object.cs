// Stand-in of the Unity engine: objects, components and the transform hierarchy. Not the real engine.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original); }
		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		/// <summary>Active scene objects' components of type T.</summary>
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return Engine.Live().SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		// Unity's rule: a destroyed object equals null.
		public static bool operator ==(Object a, Object b)
		{
			return ReferenceEquals(a, b) || (a is null ? b.destroyed : b is null && a.destroyed);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		bool active = true;
		public Transform transform { get; }

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component, new() { return (T)Attach(new T()); }
		internal Component Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>Itself first, then its children, depth first.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			// This stub searches inactive objects as well, unlike Unity, which returns a component
			// only from an active GameObject.
			T found = GetComponent<T>();
			foreach (Transform child in transform.children)
			{
				if (found is not null) break;
				found = child.gameObject.GetComponentInChildren<T>();
			}
			return found;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[System.NonSerialized] internal bool started;

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}

	/// <summary>Position is the parent's position plus the local one; children are enumerable as in Unity.</summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// The parent's rotation and scale are ignored here, unlike Unity, which applies them.
			get { return _parent is null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent is null ? value : value - _parent.position; }
		}

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 world = position;
			_parent?.children.Remove(this);
			_parent = parent;
			parent?.children.Add(this);
			if (worldPositionStays) position = world;
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}
}
