/*
 * Plays two camera fades two seconds apart after a 0.1-second delay, then loads the next scene in
 * build order about 4.1 seconds after start.
 */
using UnityEngine;
using System.Collections;

public class IntroScreen : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {

		yield return new WaitForSeconds(0.1f);
		CameraFade.StartAlphaFade(new Color(0f,0f,0f,1f), true, 0.8f, 0f);

		yield return new WaitForSeconds(2f);
		CameraFade.StartAlphaFade(new Color(0f,0f,0f,1f), false, 0.8f, 0f);

		yield return new WaitForSeconds(2f);
		Application.LoadLevel(Application.loadedLevel + 1);

		yield return true;
	}
}
