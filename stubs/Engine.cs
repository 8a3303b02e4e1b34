// Stand-in for what the Unity engine itself does (host side): loading scenes, the fixed-step frame
// loop, messages found by name, coroutines and Invoke, Instantiate and Destroy, and a physics stand-in
// of axis-aligned boxes that sends the trigger and collision messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float deltaTime = 1f / 60f;

		/// <summary>Scene builders by build index: code that makes the scene's GameObjects.</summary>
		public static readonly List<Action> scenes = new List<Action>();

		/// <summary>The keys the host holds this frame.</summary>
		public static HashSet<KeyCode> held = new HashSet<KeyCode>();

		/// <summary>Where what a player sees or hears goes, one line each.</summary>
		public static Action<string> output = Console.WriteLine;

		/// <summary>The running scene's objects, in creation order.</summary>
		public static readonly List<GameObject> objects = new List<GameObject>();

		public static int frame { get; private set; }

		public static double time { get { return frame * (double)deltaTime; } }

		internal static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
		internal static readonly List<Object> destroying = new List<Object>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Call> invokes = new List<Call>();
		internal static int levelToLoad = -1;
		static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal sealed class Call
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double at;

			internal Call(MonoBehaviour owner, string method, double at)
			{
				this.owner = owner;
				this.method = method;
				this.at = at;
			}
		}

		internal static void Print(string line)
		{
			output(line);
		}

		/// <summary>Starts a run: time 0, Random seeded the same each run, and scene index loaded.</summary>
		public static void Begin(int index)
		{
			Unload();
			frame = 0;
			Random.generator = new System.Random(1);
			held = new HashSet<KeyCode>();
			heldBefore = new HashSet<KeyCode>();
			Load(index);
		}

		/// <summary>Destroys every scene object; OnDisable runs on the active scripts, OnDestroy on the awoken ones.</summary>
		public static void Unload()
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (g.transform.parent is null)
				{
					DestroyNow(g);
				}
			}
			objects.Clear();
			destroying.Clear();
			routines.Clear();
			invokes.Clear();
			touching.Clear();
			levelToLoad = -1;
		}

		static void Load(int index)
		{
			Application.loadedLevel = index;
			scenes[index]();
			Awaken(objects.ToArray());
		}

		/// <summary>Takes the object and its children out of the running scene: a prefab.</summary>
		public static GameObject Prefab(GameObject g)
		{
			foreach (GameObject t in Tree(g))
			{
				t.inScene = false;
				objects.Remove(t);
			}
			return g;
		}

		internal static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> all = new List<GameObject> { root };
			for (int i = 0; i < all.Count; i++)
			{
				foreach (Transform c in all[i].transform.children)
				{
					all.Add(c.gameObject);
				}
			}
			return all;
		}

		static IEnumerable<MonoBehaviour> Scripts(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (c is MonoBehaviour m && !m.gone && g.activeInHierarchy)
				{
					yield return m;
				}
			}
		}

		static void Awaken(IEnumerable<GameObject> all)
		{
			foreach (GameObject g in all)
			{
				foreach (MonoBehaviour m in Scripts(g))
				{
					if (!m.awoken)
					{
						m.awoken = true;
						Send(m, "Awake", null);
						Send(m, "OnEnable", null);
					}
				}
			}
		}

		internal static void Activated(GameObject g, bool active)
		{
			if (!g.inScene)
			{
				return;
			}
			if (active)
			{
				foreach (MonoBehaviour m in Scripts(g))
				{
					if (m.awoken)
					{
						Send(m, "OnEnable", null);
					}
				}
				Awaken(new[] { g });
				return;
			}
			foreach (Component c in g.components.ToArray())
			{
				if (c is MonoBehaviour m && m.awoken)
				{
					Send(m, "OnDisable", null);
					routines.ForEach(r => r.done |= r.owner == m);
				}
			}
		}

		/// <summary>
		/// Clones the hierarchy and every component's fields; references to objects inside the
		/// clone point at their copies. Awake and OnEnable run before it returns.
		/// </summary>
		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject root = original is Component oc ? oc.gameObject : (GameObject)original;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			List<GameObject> tree = Tree(root);
			foreach (GameObject g in tree)
			{
				copies[g] = g.Copy();
				foreach (Component c in g.components)
				{
					Object copy = c.Copy();
					if (copy is MonoBehaviour m)
					{
						m.awoken = m.started = false;
					}
					copies[c] = copy;
				}
			}
			foreach (Object copy in copies.Values)
			{
				for (Type t = copy.GetType(); t != null; t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						f.SetValue(copy, Remap(f.GetValue(copy), copies));
					}
				}
			}
			GameObject clone = (GameObject)copies[root];
			clone.name = root.name + "(Clone)";
			clone.transform.parent = null;
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			List<GameObject> cloneTree = tree.ConvertAll(g => (GameObject)copies[g]);
			foreach (GameObject g in cloneTree)
			{
				g.inScene = true;
				objects.Add(g);
			}
			Awaken(cloneTree);
			return copies[original];
		}

		static object Remap(object value, Dictionary<Object, Object> copies)
		{
			if (value is Object o)
			{
				return copies.TryGetValue(o, out Object copy) ? copy : o;
			}
			if (value is IList list && (value.GetType().GetElementType() ?? value.GetType().GetGenericArguments()[0]).IsSubclassOf(typeof(Object)))
			{
				IList result = value is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(value.GetType());
				for (int i = 0; i < list.Count; i++)
				{
					object item = Remap(list[i], copies);
					if (value is Array)
					{
						result[i] = item;
					}
					else
					{
						result.Add(item);
					}
				}
				return result;
			}
			return value;
		}

		/// <summary>Calls the message on the most derived class that declares it, private or not.</summary>
		internal static object Send(MonoBehaviour m, string message, object argument)
		{
			Type type = m.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (candidate.Name == message && (method == null || candidate.GetParameters().Length == 1))
						{
							method = candidate;
						}
					}
				}
				methods[(type, message)] = method;
			}
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(m, method.GetParameters().Length == 1 ? new[] { argument } : null);
			}
			catch (TargetInvocationException e)
			{
				// As in Unity, a script's exception is reported and the frame goes on.
				Print(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + type.Name + "." + message);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			Coroutine c = new Coroutine { owner = owner, body = body, name = name };
			Resume(c);
			if (!c.done)
			{
				routines.Add(c);
			}
			return c;
		}

		static void Resume(Coroutine c)
		{
			if (!c.body.MoveNext())
			{
				c.done = true;
				return;
			}
			c.waitFor = c.body.Current;
			c.frame = frame;
			if (c.waitFor is WaitForSeconds w)
			{
				c.resumeAt = time + w.seconds - 1e-6;
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.waitFor is WaitForSeconds)
			{
				return time >= c.resumeAt;
			}
			if (c.waitFor is Coroutine inner)
			{
				return inner.done;
			}
			return frame > c.frame;
		}

		/// <summary>
		/// One frame: Start where not yet run, Update in creation order, due coroutines and Invokes,
		/// the overlap test, the frame's destroys, then a level load if one was asked for.
		/// </summary>
		public static void Step()
		{
			frame++;
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
			{
				scripts.AddRange(Scripts(g));
			}
			foreach (MonoBehaviour m in scripts)
			{
				if (!m.started && m.gameObject.activeInHierarchy)
				{
					m.started = true;
					if (Send(m, "Start", null) is IEnumerator routine)
					{
						StartCoroutine(m, routine, null);
					}
				}
			}
			foreach (MonoBehaviour m in scripts)
			{
				if (m.started && m.gameObject.activeInHierarchy)
				{
					Send(m, "Update", null);
				}
			}
			foreach (Coroutine c in routines.ToArray())
			{
				if (!c.done && c.owner.gameObject.activeInHierarchy && Ready(c))
				{
					Resume(c);
				}
			}
			routines.RemoveAll(c => c.done || !c.owner.gameObject.activeInHierarchy);
			foreach (Call call in invokes.ToArray())
			{
				if (call.at <= time + 1e-6)
				{
					invokes.Remove(call);
					if (call.owner.gameObject.activeInHierarchy)
					{
						Send(call.owner, call.method, null);
					}
				}
			}
			Overlaps();
			while (destroying.Count > 0)
			{
				Object o = destroying[0];
				destroying.RemoveAt(0);
				if (o is GameObject g)
				{
					DestroyNow(g);
				}
				else if (o is not null)
				{
					o.destroyed = true;
				}
			}
			heldBefore = new HashSet<KeyCode>(held);
			if (levelToLoad >= 0)
			{
				int index = levelToLoad;
				Unload();
				Load(index);
			}
		}

		static void DestroyNow(GameObject root)
		{
			if (root.destroyed)
			{
				return;
			}
			List<GameObject> tree = Tree(root);
			foreach (GameObject g in tree)
			{
				if (g.activeInHierarchy)
				{
					Activated(g, false);
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					if (c is MonoBehaviour m && m.awoken && g.inScene)
					{
						Send(m, "OnDestroy", null);
					}
				}
				g.destroyed = true;
				objects.Remove(g);
			}
			root.transform.parent?.children.Remove(root.transform);
		}

		static GameObject Body(Collider c)
		{
			for (Transform t = c.transform; t is not null; t = t.parent)
			{
				if (t.GetComponent<Rigidbody>() != null)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 d = (a.transform.position + a.transform.rotation * a.center) - (b.transform.position + b.transform.rotation * b.center);
			Vector3 s = (a.size + b.size) * 0.5f;
			return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
		}

		/// <summary>
		/// A pair counts when one side has a Rigidbody on its object or a parent. Triggers get
		/// Enter once, Stay each later frame and Exit when they part; solid pairs get OnCollisionEnter
		/// once. Each message goes to the scripts on both colliders' own objects.
		/// </summary>
		static void Overlaps()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject g in objects)
			{
				if (g.activeInHierarchy)
				{
					colliders.AddRange(g.components.FindAll(c => c is Collider).ConvertAll(c => (Collider)c));
				}
			}
			List<GameObject> bodies = colliders.ConvertAll(Body);
			Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = 0; bodies[i] is not null && j < colliders.Count; j++)
				{
					if (bodies[i] != bodies[j] && !(bodies[j] is not null && j < i) && Overlap(colliders[i], colliders[j]))
					{
						now[(colliders[i], colliders[j])] = colliders[i].isTrigger || colliders[j].isTrigger;
					}
				}
			}
			foreach (KeyValuePair<(Collider, Collider), bool> pair in now)
			{
				bool before = touching.ContainsKey(pair.Key) || touching.ContainsKey((pair.Key.Item2, pair.Key.Item1));
				if (pair.Value)
				{
					Message(pair.Key, before ? "OnTriggerStay" : "OnTriggerEnter");
				}
				else if (!before)
				{
					Message(pair.Key, "OnCollisionEnter");
				}
			}
			foreach (KeyValuePair<(Collider, Collider), bool> pair in touching)
			{
				if (pair.Value && !now.ContainsKey(pair.Key) && !now.ContainsKey((pair.Key.Item2, pair.Key.Item1)))
				{
					Message(pair.Key, "OnTriggerExit");
				}
			}
			touching = now;
		}

		static void Message((Collider a, Collider b) pair, string message)
		{
			if (!pair.a || !pair.b)
			{
				return;
			}
			bool collision = message == "OnCollisionEnter";
			foreach (MonoBehaviour m in Scripts(pair.a.gameObject))
			{
				Send(m, message, collision ? new Collision { gameObject = pair.b.gameObject } : pair.b);
			}
			foreach (MonoBehaviour m in Scripts(pair.b.gameObject))
			{
				Send(m, message, collision ? new Collision { gameObject = pair.a.gameObject } : pair.a);
			}
		}
	}
}
