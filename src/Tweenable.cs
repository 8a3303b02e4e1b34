using UnityEngine;

/// <summary>
/// Base for components that shake a transform with a GoKit tween, keeping only one shake running at
/// a time.
/// </summary>
public abstract class Tweenable : MonoBehaviour
{
	AbstractGoTween _tween;
	
	/// <summary>
	/// When false, StopRunningTween leaves a running tween alone, and a new Shake replaces the
	/// reference without finishing the old tween.
	/// </summary>
	protected bool resetForEachTween = true;

	/// <summary>
	/// Finishes the stored tween before destroying it, so the object ends at its final tween state
	/// rather than mid-shake.
	/// </summary>
	protected void StopRunningTween ()
	{
		if (_tween != null && resetForEachTween) {
			_tween.complete ();
			_tween.destroy ();
			_tween = null;
		}
	}
	
	/// <summary>
	/// Default shakes last 0.1 seconds and jitter position by mag on every axis.
	/// </summary>
	protected void Shake (Transform t, float mag)
	{
		StopRunningTween ();
		if (t)
			_tween = Go.to (t, 0.1f, new GoTweenConfig ().shake (Vector3.one * mag, GoShakeType.Position));
	}
	
	protected void Shake (float mag)
	{
		StopRunningTween ();
		if (transform)
			_tween = Go.to (transform, 0.1f, new GoTweenConfig ().shake (Vector3.one * mag, GoShakeType.Position));
	}
	
	protected void Shake (float mag, GoShakeType g)
	{
		StopRunningTween ();
		if (transform)
			_tween = Go.to (transform, 0.1f, new GoTweenConfig ().shake (Vector3.one * mag, g));
	}
	
	protected void Shake (float mag, GoShakeType g, float time)
	{
		StopRunningTween ();
		if (transform)
			_tween = Go.to (transform, time, new GoTweenConfig ().shake (Vector3.one * mag, g));
	}
}
