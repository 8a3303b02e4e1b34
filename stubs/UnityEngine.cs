// Stand-in for the Unity engine (UnityEngine): a plain object model with only the members that src/
// calls, and no rendering or sound. The frame loop, messages, coroutines and overlap tests that
// drive it are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		internal virtual bool gone { get { return destroyed; } }

		internal static bool Alive(Object o)
		{
			return o is not null && !o.gone;
		}

		/// <summary>A destroyed object compares equal to null and tests false, as in Unity.</summary>
		public static implicit operator bool(Object o)
		{
			return Alive(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			if (b is null)
			{
				return !Alive(a);
			}
			if (a is null)
			{
				return !Alive(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		internal Object Copy()
		{
			return (Object)MemberwiseClone();
		}

		/// <summary>Clones the whole hierarchy; see Engine.Instantiate.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, position, rotation);
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			Engine.destroying.Add(obj);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (g.activeInHierarchy)
				{
					foreach (Component c in g.components)
					{
						if (type.IsInstanceOfType(c))
						{
							return c;
						}
					}
				}
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool activeSelf = true;
		internal bool inScene = true;
		internal List<Component> components = new List<Component>();

		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		internal bool activeInHierarchy
		{
			get { return inScene && !gone && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool CompareTag(string t)
		{
			return tag == t;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
			{
				if (c is T t && !c.gone)
				{
					return t;
				}
			}
			return null;
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.Find(g => g.name == name && g.activeInHierarchy);
		}

		/// <summary>Unity 4's active: sets the object's own state; OnEnable and OnDisable follow.</summary>
		internal void SetActive(bool value)
		{
			if (activeSelf == value)
			{
				return;
			}
			List<GameObject> tree = Engine.Tree(this);
			List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
			activeSelf = value;
			for (int i = 0; i < tree.Count; i++)
			{
				if (before[i] != tree[i].activeInHierarchy)
				{
					Engine.Activated(tree[i], value);
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		internal override bool gone { get { return destroyed || gameObject.destroyed; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Collider collider { get { return GetComponent<Collider>(); } }

		/// <summary>Unity 4: the active state of the component's GameObject.</summary>
		public bool active
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		public bool CompareTag(string t)
		{
			return gameObject.CompareTag(t);
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	/// <summary>Local position and rotation under a parent; scale is kept but does not reach children.</summary>
	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get { return parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>Setting it keeps the world pose.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				parentTransform?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public void Translate(Vector3 v)
		{
			position += rotation * v;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Translate(float x, float y, float z, Space relativeTo)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(float x, float y, float z)
		{
			localRotation = localRotation * Quaternion.Euler(x, y, z);
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers.x, eulers.y, eulers.z);
		}

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			if (d.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(d, Vector3.up);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}

	public enum Space
	{
		Self
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken;
		internal bool started;

		/// <summary>Runs the routine at once up to its first yield.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Send(this, methodName, null), methodName);
		}

		/// <summary>Stops what StartCoroutine(methodName) started.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.routines)
			{
				if (c.owner == this && c.name == methodName)
				{
					c.done = true;
				}
			}
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Call(this, methodName, Engine.time + time));
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	/// <summary>Yielding one waits until that routine has ended.</summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator body;
		internal bool done;
		internal object waitFor;
		internal double resumeAt;
		internal int frame;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>An axis-aligned box: centre (from the object's position) and size.</summary>
	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	/// <summary>Only marks that its object's colliders, and those of its children, are tested.</summary>
	public class Rigidbody : Component
	{
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	/// <summary>Nothing is drawn, so the line's points are not kept.</summary>
	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position)
		{
		}
	}

	/// <summary>Nothing is drawn: the settings are kept, and Pause and Play do nothing.</summary>
	public class ParticleSystem : Component
	{
		public float emissionRate;
		public float startSize;
		public float startLifetime;
		public float startSpeed;

		public void Pause()
		{
		}

		public void Play()
		{
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Prints the clip it starts playing, the only way it is heard here; Stop does nothing.</summary>
	public class AudioSource : Component
	{
		public AudioClip clip;

		public void Play()
		{
			Engine.Print("sound " + name + ": " + clip.name);
		}

		public void Stop()
		{
		}
	}

	public class Material : Object
	{
		public Color color;
	}

	public enum KeyCode
	{
		Space,
		X,
		Z,
		LeftArrow,
		RightArrow,
		UpArrow,
		DownArrow
	}

	/// <summary>Reads the keys that the host holds this frame (Engine.held).</summary>
	public static class Input
	{
		public static bool GetKey(KeyCode key)
		{
			return Engine.held.Contains(key);
		}

		/// <summary>True on the first held frame only.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.held.Contains(key) && !Engine.heldBefore.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			if (axisName == "Horizontal")
			{
				return Key(KeyCode.RightArrow) - Key(KeyCode.LeftArrow);
			}
			if (axisName == "Vertical")
			{
				return Key(KeyCode.UpArrow) - Key(KeyCode.DownArrow);
			}
			return 0f;
		}

		static float Key(KeyCode key)
		{
			return GetKey(key) ? 1f : 0f;
		}
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.deltaTime; } }
	}

	/// <summary>Seeded when the host begins a run, so the same input gives the same game.</summary>
	public static class Random
	{
		internal static System.Random generator = new System.Random(1);

		public static float value { get { return (float)generator.NextDouble(); } }

		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Print(message == null ? "Null" : message.ToString());
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(int index)
		{
			Engine.levelToLoad = index;
		}
	}
}
