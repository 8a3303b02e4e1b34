// Stand-in for the CameraFade script (a full-screen colour overlay that fades), written from its
// callers in src/ (IntroScreen, GameManager, BossController). Nothing is drawn: the start and end
// of each fade are printed.
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	static CameraFade instance;
	Color fadeColor;
	bool fadeIn;
	float duration;
	float elapsed;
	bool running;
	bool begun;

	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration)
	{
		StartAlphaFade(newScreenOverlayColor, isFadeIn, fadeDuration, 0f);
	}

	/// <summary>After delay seconds the overlay goes from opaque to clear (fade in) or from clear
	/// to opaque (fade out) over fadeDuration; a new call replaces the running fade.</summary>
	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay)
	{
		if (!instance)
		{
			instance = new GameObject("CameraFade").AddComponent<CameraFade>();
		}
		instance.fadeColor = newScreenOverlayColor;
		instance.fadeIn = isFadeIn;
		instance.duration = fadeDuration;
		instance.elapsed = -fadeDelay;
		instance.running = true;
		instance.begun = false;
	}

	void Update()
	{
		if (!running)
		{
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed < 0f)
		{
			return;
		}
		string what = "fade " + (fadeIn ? "in from " : "out to ") + new Color(fadeColor.r, fadeColor.g, fadeColor.b, 1f);
		if (!begun)
		{
			begun = true;
			print(what + " starts, " + duration + " s");
		}
		if (elapsed >= duration)
		{
			running = false;
			print(what + " ends");
		}
	}
}
