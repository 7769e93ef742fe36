// Stand-in for the Unity engine: objects, components, behaviours and the frame loop.
// Not Unity: no rendering, no rigidbodies; just enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	public class GameObject
	{
		public string name;
		public string tag = "Untagged";
		public int layer;
		internal List<Component> components = new List<Component>();
		bool activeSelfValue = true;

		public GameObject(string name = "GameObject", params Type[] components)
		{
			this.name = name;
			this.components.Add(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			this.components[0].gameObject = this;
			Engine.objects.Add(this);
			foreach (Type type in components)
			{
				if (type != typeof(RectTransform))
					AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeSelfValue; }
			set { SetActive(value); }
		}

		/// <summary>
		/// No OnEnable or OnDisable is sent in this stub, unlike Unity; activating also wakes every
		/// not yet awoken behaviour now active anywhere, not only this object's.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelfValue = value;
			if (value)
				Engine.WakeAll();
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)components.FirstOrDefault(c => c is T);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!components.Any(c => require.m_Type0.IsInstanceOfType(c)))
					AddComponent(require.m_Type0);
			}
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			Engine.WakeAll();
			return component;
		}
	}

	public class Component
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public string tag
		{
			get { return gameObject.tag; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(string methodName)
		{
			IEnumerator routine = (IEnumerator)Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null);
			Engine.Coroutine coroutine = new Engine.Coroutine { owner = this, name = methodName, routine = routine };
			Engine.coroutines.Add(coroutine);
			Engine.Step(coroutine);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.coroutines.RemoveAll(c => c.owner == this && c.name == methodName);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Vector3 eulerAngles;
		Transform parentValue;

		public Transform parent
		{
			get { return parentValue; }
			set
			{
				Vector3 world = position;
				parentValue = value;
				position = world;
			}
		}

		// Children follow their parent's position; rotation and scale don't carry over to it.
		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
			set { localPosition = parentValue == null ? value : value - parentValue.position; }
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 scale = parentValue == null ? new Vector3(1f, 1f, 1f) : parentValue.lossyScale;
				return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
			}
		}

		public void Rotate(Vector3 eulers)
		{
			eulerAngles = eulerAngles + eulers;
		}

		public void Translate(Vector3 translation)
		{
			position = position + translation;
		}
	}

	public class RectTransform : Transform
	{
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// The frame loop, in Unity's order: Start, trigger enters, Update, then the coroutines due.
	public static class Engine
	{
		internal class Coroutine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator routine;
			public float wakeTime;
			public int lastFrame;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int frameCount;

		// Runs one frame of deltaTime seconds.
		public static void RunFrame(float deltaTime)
		{
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (MonoBehaviour behaviour in Running())
			{
				if (!behaviour.started)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			// Only trigger enters are sent here; Unity also sends OnTriggerStay2D and
			// OnTriggerExit2D and runs FixedUpdate and LateUpdate, which this loop never calls.
			TriggerEnters();
			foreach (MonoBehaviour behaviour in Running())
			{
				if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
					Call(behaviour, "Update");
			}
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				// Coroutines keep stepping after their owner's object is deactivated, unlike
				// Unity, which stops them then.
				if (coroutine.lastFrame < frameCount && Time.time >= coroutine.wakeTime && coroutines.Contains(coroutine))
					Step(coroutine);
			}
			Input.EndFrame();
		}

		// Empties the world, as loading another scene does: each awake behaviour gets OnDestroy.
		public static void Clear()
		{
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>().Where(b => b.awoken))
				Call(behaviour, "OnDestroy");
			objects.Clear();
			coroutines.Clear();
			touching.Clear();
			Input.EndFrame();
		}

		internal static List<T> All<T>() where T : Component
		{
			return objects.SelectMany(o => o.components).OfType<T>().ToList();
		}

		static List<MonoBehaviour> Running()
		{
			return All<MonoBehaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy).ToList();
		}

		internal static void WakeAll()
		{
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>())
			{
				if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy)
				{
					behaviour.awoken = true;
					Call(behaviour, "Awake");
				}
			}
		}

		static void TriggerEnters()
		{
			List<Collider2D> colliders = All<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					// No Rigidbody2D is needed for a trigger pair here, while Unity sends trigger
					// messages only when one of the two has one.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds))
						now.Add((a, b));
				}
			}
			foreach ((Collider2D a, Collider2D b) in now.Where(p => !touching.Contains(p)).ToList())
			{
				foreach (MonoBehaviour behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList())
					Call(behaviour, "OnTriggerEnter2D", b);
				foreach (MonoBehaviour behaviour in b.gameObject.components.OfType<MonoBehaviour>().ToList())
					Call(behaviour, "OnTriggerEnter2D", a);
			}
			touching = now;
		}

		internal static void Step(Coroutine coroutine)
		{
			coroutine.lastFrame = frameCount;
			if (!coroutine.routine.MoveNext())
			{
				coroutines.Remove(coroutine);
				return;
			}
			WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
			coroutine.wakeTime = Time.time + (wait != null ? wait.seconds : 0f);
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			MethodInfo method;
			if (!methods.TryGetValue((type, name), out method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
				}
				methods[(type, name)] = method;
			}
			return method;
		}

		// Calls a message as Unity does: an exception is logged and the frame goes on.
		static void Call(MonoBehaviour behaviour, string message, params object[] args)
		{
			MethodInfo method = FindMethod(behaviour.GetType(), message, args.Length);
			if (method == null)
				return;
			try
			{
				method.Invoke(behaviour, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}
	}
}
