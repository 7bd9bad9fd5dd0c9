// Stand-in for the Unity engine: not the engine, only the members that the game's scripts call,
// so that they build and run here. Engine.Step() plays the engine's loop.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static implicit operator bool(Object o)
		{
			return o != null;
		}
	}

	public class GameObject : Object
	{
		public string tag;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour)
			{
				Engine.behaviours.Add(component as MonoBehaviour);
			}
			Engine.Call(component, "Awake", null);
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component component in components)
			{
				if (component is T)
				{
					return component as T;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.objects.Find(o => o.tag == tag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component component in gameObject.components)
			{
				received |= Engine.Call(component, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				System.Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Schedule(routine);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
	}

	public class Collider : Component
	{
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 back
		{
			get { return new Vector3(0, 0, -1); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Mathf
	{
		public static float Pow(float f, float p)
		{
			return (float)System.Math.Pow(f, p);
		}

		public static float Abs(float f)
		{
			return System.Math.Abs(f);
		}

		public static float Floor(float f)
		{
			return (float)System.Math.Floor(f);
		}

		public static float Min(float a, float b)
		{
			return System.Math.Min(a, b);
		}

		public static float Max(params float[] values)
		{
			float max = values[0];
			foreach (float value in values)
			{
				max = System.Math.Max(max, value);
			}
			return max;
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		// The top is left out; an empty range gives its bottom.
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}

		// Both ends are in.
		public static float Range(float min, float max)
		{
			return min + (max - min) * generator.Next((1 << 24) + 1) / (1 << 24);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.WriteLine(message);
		}

		public static void ClearDeveloperConsole()
		{
			// A console window has nothing to clear here.
		}
	}

	// The engine's loop, no part of its API: what the engine does each physics step.
	public static class Engine
	{
		class Routine
		{
			public IEnumerator body;
			public float resumeAt;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static int started;
		static List<Routine> routines = new List<Routine>();

		// Adds a fixed step to the time, calls Start once on each new behaviour, FixedUpdate on
		// each behaviour in the order in which they were added, then resumes the coroutines due.
		public static void Step()
		{
			Time.time += Time.fixedDeltaTime;
			while (started < behaviours.Count)
			{
				Call(behaviours[started++], "Start", null);
			}
			for (int i = 0; i < behaviours.Count; i++)
			{
				Call(behaviours[i], "FixedUpdate", null);
			}
			List<Routine> due = routines.FindAll(r => r.resumeAt <= Time.time);
			routines.RemoveAll(due.Contains);
			foreach (Routine routine in due)
			{
				Schedule(routine.body);
			}
		}

		// Drops every object and coroutine, as loading a new scene does.
		public static void Clear()
		{
			objects.Clear();
			behaviours.Clear();
			started = 0;
			routines.Clear();
			Time.time = 0;
		}

		// Runs the routine up to its next yield, then keeps it until a WaitForSeconds has passed,
		// or for the next step.
		internal static void Schedule(IEnumerator body)
		{
			if (body.MoveNext())
			{
				WaitForSeconds wait = body.Current as WaitForSeconds;
				routines.Add(new Routine { body = body, resumeAt = Time.time + (wait != null ? wait.seconds : Time.fixedDeltaTime) });
			}
		}

		// Calls the method of that name, private ones too, if the component has one.
		internal static bool Call(Component component, string methodName, object value)
		{
			MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
			{
				return false;
			}
			object[] parameters = method.GetParameters().Length == 0 ? null : new object[] { value };
			method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, parameters, null);
			return true;
		}
	}
}
