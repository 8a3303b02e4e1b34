using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds a scene with the example's own scene code, holds keys, steps frames and reads what the
/// game shows; the scene is unloaded after each test.
/// </summary>
public abstract class Play : IDisposable
{
	protected readonly List<string> log = new List<string>();

	protected void Begin(int scene, int level = -1)
	{
		Engine.output = log.Add;
		Scenes.startLevel = level;
		Scenes.Register();
		Engine.Begin(scene);
	}

	protected void Frames(int count, params KeyCode[] keys)
	{
		Engine.held = new HashSet<KeyCode>(keys);
		for (int i = 0; i < count; i++)
		{
			Engine.Step();
		}
	}

	/// <summary>Steps until the condition holds, at most the given frames; returns whether it did.</summary>
	protected static bool Until(Func<bool> condition, int frames, params KeyCode[] keys)
	{
		Engine.held = new HashSet<KeyCode>(keys);
		for (int i = 0; i < frames && !condition(); i++)
		{
			Engine.Step();
		}
		return condition();
	}

	/// <summary>The game scene with its inspector values changed first, then X on the title.</summary>
	protected void PressX(int level = -1, Action<GameManager> setUp = null)
	{
		Begin(1, level);
		setUp?.Invoke(Find<GameManager>());
		Frames(2);
		Frames(1, KeyCode.X);
	}

	/// <summary>PressX, then the warp to its end.</summary>
	protected void StartGame(int level = -1, Action<GameManager> setUp = null)
	{
		PressX(level, setUp);
		Frames(280);
	}

	/// <summary>Steps until the boss's eye has blinked shut and opened again.</summary>
	protected static void WaitForTheEyeToOpen()
	{
		Transform lid = Named("EyelidTop").transform;
		Assert.True(Until(() => (lid.localRotation * Vector3.up).z < 0.3f, 900));
		Assert.True(Until(() => (lid.localRotation * Vector3.up).z > 0.7f, 600));
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	/// <summary>A scene object by name, active or not.</summary>
	protected static GameObject Named(string name)
	{
		return Engine.objects.Find(g => g.name == name);
	}

	protected static string Text(string name)
	{
		return Named(name).GetComponent<Text>().text;
	}

	protected static List<GameObject> All(string name)
	{
		return Engine.objects.FindAll(g => g.name == name);
	}

	protected static Transform Ship
	{
		get { return Named("PlayerShip").transform; }
	}

	protected static ScrollBack Scroll
	{
		get { return Find<ScrollBack>(); }
	}

	/// <summary>Spawns one of the scene's prefabs the way ScrollBack does.</summary>
	protected static GameObject Spawn(GameObject prefab, Vector3 at)
	{
		return (GameObject)UnityEngine.Object.Instantiate(prefab, at, prefab.transform.rotation);
	}

	/// <summary>A ledge on a panel, where the ship is: the ship hits it.</summary>
	protected void Crash()
	{
		Spawn(Scroll.ledgeObj, Ship.position + new Vector3(0, -1.5f, 0)).transform.parent = Scroll.panels[0];
		Frames(2);
	}

	protected static float Distance(Vector3 a, Vector3 b)
	{
		return (float)Math.Sqrt((a - b).sqrMagnitude);
	}

	public void Dispose()
	{
		Engine.Unload();
		Engine.output = Console.WriteLine;
	}
}
