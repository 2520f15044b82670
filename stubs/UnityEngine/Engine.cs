// Stand-in for the Unity engine's static services (time, input, application, debug, physics) and for
// the host's player loop that drives the behaviours. Tests and the example play the host through
// PlayerLoop and the Input setters; no scene is loaded and no body is simulated.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; internal set; } = 1;
	}

	public enum KeyCode { Return, Escape, Tab, Alpha1, Alpha2, Alpha3, Space }

	// The input device: each key, button and axis holds what it was last set to.
	public static class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly HashSet<int> buttons = new HashSet<int>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey (KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButton (int button) { return buttons.Contains(button); }
		public static float GetAxis (string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0; }

		public static void SetKey (KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetMouseButton (int button, bool down) { if (down) buttons.Add(button); else buttons.Remove(button); }
		public static void SetAxis (string axisName, float value) { axes[axisName] = value; }
	}

	// No scene is loaded: the name asked for and a request to quit are only recorded.
	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static bool quitRequested { get; internal set; }

		public static void LoadLevel (string name) { loadedLevelName = name; }
		public static void Quit () { quitRequested = true; }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine(message); }
		public static void LogError (object message) { Console.WriteLine(message); }
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
	}

	public struct RaycastHit { }

	public struct LayerMask
	{
		private int mask;

		public static implicit operator int (LayerMask layerMask) { return layerMask.mask; }
		public static implicit operator LayerMask (int intVal) { return new LayerMask { mask = intVal }; }
	}

	// Only enabled BoxColliders on active objects block a line: axis-aligned boxes of their size
	// around the object's position plus center.
	public static class Physics
	{
		public static bool Linecast (Vector3 start, Vector3 end)
		{
			RaycastHit hitInfo;
			return Linecast(start, end, out hitInfo, ~0);
		}

		public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			hitInfo = new RaycastHit();
			foreach (GameObject gameObject in PlayerLoop.objects)
			{
				BoxCollider box = gameObject.GetComponent<BoxCollider>();
				if (box && box.enabled && gameObject.activeInHierarchy && (layerMask & (1 << gameObject.layer)) != 0 && Crosses(start, end, box))
					return true;
			}
			return false;
		}

		private static bool Crosses (Vector3 start, Vector3 end, BoxCollider box)
		{
			Vector3 centre = box.transform.position + box.center;
			float enter = 0, exit = 1;
			for (int axis = 0; axis < 3; axis++)
			{
				float from = start[axis], length = end[axis] - from;
				float low = centre[axis] - box.size[axis] / 2, high = centre[axis] + box.size[axis] / 2;
				if (Math.Abs(length) < 1e-9f)
				{
					if (from < low || from > high)
						return false;
					continue;
				}
				float t1 = (low - from) / length, t2 = (high - from) / length;
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
				if (enter > exit)
					return false;
			}
			return true;
		}
	}

	// The host's frame: Start once before a behaviour's first update, then FixedUpdate, Update, due
	// coroutines and LateUpdate, each for enabled behaviours on objects active in the hierarchy.
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		public static void Step (float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Run("Start");
			Run("FixedUpdate");
			Run("Update");
			foreach (Coroutine coroutine in coroutines.ToArray())
				if (coroutine.dueTime <= Time.time && Runs(coroutine.owner))
					coroutine.Resume();
			Run("LateUpdate");
		}

		public static void Reset ()
		{
			objects.Clear();
			coroutines.Clear();
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.keys.Clear();
			Input.buttons.Clear();
			Input.axes.Clear();
			Application.loadedLevelName = null;
			Application.quitRequested = false;
		}

		private static bool Runs (MonoBehaviour behaviour)
		{
			return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		private static void Run (string methodName)
		{
			foreach (GameObject gameObject in objects.ToArray())
				foreach (Component component in new List<Component>(gameObject.Components))
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour == null || !Runs(behaviour))
						continue;
					if (!behaviour.started)
					{
						behaviour.started = true;
						Invoke(behaviour, "Start", null);
					}
					if (methodName != "Start" && Runs(behaviour))
						Invoke(behaviour, methodName, null);
				}
		}

		internal static void Invoke (Component component, string methodName, object value)
		{
			MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return;
			object[] arguments = method.GetParameters().Length == 1 ? new[] { value } : null;
			method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, arguments, null);
		}
	}
}
