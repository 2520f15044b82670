// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform and the
// behaviour classes), with only the members that src/ calls and the host's part that PlayerLoop
// drives. It is not Unity: no scene, serializer or editor is behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string ownName;
		public virtual string name { get { return ownName; } set { ownName = value; } }

		public static implicit operator bool (Object exists) { return (object)exists != null; }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public T GetComponent<T> () { return gameObject.GetComponent<T>(); }
		public Component GetComponent (string type) { return gameObject.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		// Runs the routine up to its first yield at once; PlayerLoop resumes it when it is due.
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			coroutine.Resume();
			return coroutine;
		}

		public static void print (object message) { Debug.Log(message); }
	}

	public class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal float dueTime;
		private readonly IEnumerator routine;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal void Resume ()
		{
			PlayerLoop.coroutines.Remove(this);
			if (!routine.MoveNext())
				return;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			dueTime = Time.time + (wait != null ? wait.seconds : 0);
			PlayerLoop.coroutines.Add(this);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored: AddComponent adds no required component here, unlike Unity, which
		/// adds it as well.
		/// </summary>
		public RequireComponent (Type requiredComponent) { }
	}

	public class GameObject : Object
	{
		private readonly List<Component> components = new List<Component>();
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }

		public GameObject (string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform>();
			PlayerLoop.objects.Add(this);
		}

		internal bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal IEnumerable<Component> Components { get { return components; } }

		/// <summary>
		/// Only the flag changes here; Unity also sends OnDisable or OnEnable to the object's
		/// behaviours.
		/// </summary>
		public void SetActive (bool value) { activeSelf = value; }

		// Public List fields left null get an empty list, as the serializer gives objects of a scene.
		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) == null)
					field.SetValue(component, Activator.CreateInstance(field.FieldType));
			components.Add(component);
			return component;
		}

		public T GetComponent<T> ()
		{
			foreach (Component component in components)
				if (component is T found)
					return found;
			return default(T);
		}

		public Component GetComponent (string type)
		{
			return components.Find(component => component.GetType().Name == type);
		}

		/// <summary>
		/// A method that no component has is skipped silently here; Unity by default logs an error
		/// when a message finds no receiver.
		/// </summary>
		public void SendMessage (string methodName, object value = null)
		{
			foreach (Component component in components.ToArray())
				PlayerLoop.Invoke(component, methodName, value);
		}
	}

	public class Transform : Component, IEnumerable
	{
		private readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		/// <summary>
		/// A plain world position: moving a parent does not move its children here, unlike Unity.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public void Rotate (float xAngle, float yAngle, float zAngle)
		{
			rotation = rotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
		}

		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}

		public IEnumerator GetEnumerator () { return children.ToArray().GetEnumerator(); }
	}
}
