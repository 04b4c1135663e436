// Stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		private Transform ownTransform;

		public int layer;
		/// <summary>
		/// Any string is accepted here, whereas Unity throws when a tag that is not defined in the
		/// project is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.buildingAssets;
			ownTransform = new Transform();
			ownTransform.attach(this);
			components.Add(ownTransform);
			Engine.Register(this);
		}

		public Transform transform {
			get { return ownTransform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type type = Engine.FindType(className);
			return type == null ? null : AddComponent(type);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(required.m_Type0) == null) {
					AddComponent(required.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.attach(this);
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c) && !c.destroyed) {
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components) {
				if (c.GetType().Name == type && !c.destroyed) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			return transform.GetComponentsInChildren<T>();
		}

		/// <summary>
		/// The name must match exactly, and there is no notion of inactive objects; Unity skips
		/// inactive objects and reads a name containing '/' as a hierarchy path.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.SceneObjects()) {
				if (go.name == name) {
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		private GameObject owner;

		internal void attach(GameObject go)
		{
			owner = go;
		}

		public GameObject gameObject {
			get { return owner; }
		}

		public Transform transform {
			get { return owner.transform; }
		}

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>() where T : class
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return owner.GetComponent(type);
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			collect(owner.transform, found);
			return found.ToArray();
		}

		private static void collect<T>(Transform t, List<T> found) where T : class
		{
			foreach (Component c in t.gameObject.components) {
				T item = c as T;
				if (item != null && !c.destroyed) {
					found.Add(item);
				}
			}
			for (int i = 0; i < t.childCount; i++) {
				collect(t.GetChild(i), found);
			}
		}

		public Camera camera {
			get { return GetComponent<Camera>(); }
		}

		public Animation animation {
			get { return GetComponent<Animation>(); }
		}

		public AudioSource audio {
			get { return GetComponent<AudioSource>(); }
		}

		public Rigidbody rigidbody {
			get { return GetComponent<Rigidbody>(); }
		}

	}

	public class Behaviour : Component
	{
		private bool behaviourEnabled = true;

		public bool enabled {
			get { return behaviourEnabled; }
			// Only stores the flag: unlike Unity, this setter calls no OnEnable or OnDisable.
			set { behaviourEnabled = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}
}
