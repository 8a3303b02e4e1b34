// Stand-in for the GoKit tween library's shake tween (Go.to with GoTweenConfig.shake), written from
// its callers in src/ (Tweenable, MainCam, Collectible). The tweens are advanced by the engine's
// frames through the Update of a "Go" object that the first tween makes.
using System.Collections.Generic;
using UnityEngine;

public enum GoShakeType
{
	Position,
	Scale,
	Eulers
}

public class GoTweenConfig
{
	internal Vector3 magnitude;
	internal GoShakeType shakeType;

	public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType)
	{
		magnitude = shakeMagnitude;
		this.shakeType = shakeType;
		return this;
	}
}

public abstract class AbstractGoTween
{
	/// <summary>Ends at once, with the offset taken back.</summary>
	public abstract void complete();

	/// <summary>Stops the tween where it is.</summary>
	public abstract void destroy();
}

/// <summary>
/// Each frame a random offset within ±magnitude, fading to zero at the end. The last offset is
/// taken back before the next is added, so the shake leaves the object where its own code put it
/// and shakes on one transform add up.
/// </summary>
public class GoTween : AbstractGoTween
{
	internal Transform target;
	readonly GoTweenConfig config;
	readonly float duration;
	float elapsed;
	Vector3 offset;
	internal bool finished;

	internal GoTween(Transform target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
	}

	internal void update(float deltaTime)
	{
		elapsed += deltaTime;
		if (elapsed >= duration)
		{
			complete();
			return;
		}
		Vector3 m = config.magnitude * (1f - elapsed / duration);
		apply(new Vector3((Random.value * 2f - 1f) * m.x, (Random.value * 2f - 1f) * m.y, (Random.value * 2f - 1f) * m.z));
	}

	void apply(Vector3 next)
	{
		switch (config.shakeType)
		{
			case GoShakeType.Position:
				target.localPosition = target.localPosition - offset + next;
				break;
			case GoShakeType.Scale:
				target.localScale = target.localScale - offset + next;
				break;
			case GoShakeType.Eulers:
				target.localRotation = target.localRotation * Quaternion.Inverse(Quaternion.Euler(offset)) * Quaternion.Euler(next);
				break;
		}
		offset = next;
	}

	public override void complete()
	{
		if (target)
		{
			apply(Vector3.zero);
		}
		finished = true;
	}

	public override void destroy()
	{
		finished = true;
	}
}

public class Go : MonoBehaviour
{
	static Go instance;
	readonly List<GoTween> tweens = new List<GoTween>();

	public static GoTween to(Transform target, float duration, GoTweenConfig config)
	{
		if (!instance)
		{
			instance = new GameObject("Go").AddComponent<Go>();
		}
		GoTween tween = new GoTween(target, duration, config);
		instance.tweens.Add(tween);
		return tween;
	}

	void Update()
	{
		tweens.RemoveAll(t => t.finished || !t.target);
		foreach (GoTween t in tweens.ToArray())
		{
			t.update(Time.deltaTime);
		}
	}
}
