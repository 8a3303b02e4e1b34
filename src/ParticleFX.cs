/*
 * Enlarges the exhaust particles while ScoreManager reports a boost, and restores the saved star
 * and exhaust settings when the boost stops.
 */
using UnityEngine;

public class ParticleFX : MonoBehaviour {

	public ParticleSystem stars;
	public ParticleSystem exhaust;

	private bool boosting;

	public float rate = 50f;
	public float size = 1f;
	public float lifetime= 0.2f;
	public float speed = 20f;

	private float startRate;
	private float startSize;
	private float startLifetime;
	private float startSpeed;
	private float startExhaustSize;

	void startBoost(){
		boosting = true;
		// Uses the size saved at Start, so repeated boosts do not keep growing the exhaust.
		exhaust.startSize = startExhaustSize * 2.2f;
	}

	void stopBoost(){
		boosting = false;
		// Resets both systems to the values captured in Start.
		stars.emissionRate		= startRate;
		stars.startSize			= startSize;
		stars.startLifetime		= startLifetime;
		stars.startSpeed		= startSpeed;
		exhaust.startSize		= startExhaustSize;
	}

	void OnEnable(){
		ScoreManager.StartBoost += startBoost;
		ScoreManager.StopBoost += stopBoost;
	}

	void OnDisable(){
		ScoreManager.StartBoost -= startBoost;
		ScoreManager.StopBoost -= stopBoost;
	}

	// Use this for initialization
	void Start () {
		// Captured after OnEnable has subscribed, so the boost handlers rely on Start having run:
		// with a saved exhaust size of 1, a boost sets 2.2, but a boost before Start would scale
		// 0.
		startRate		= stars.emissionRate;
		startSize		= stars.startSize;
		startLifetime	= stars.startLifetime;
		startSpeed		= stars.startSpeed;
		startExhaustSize = exhaust.startSize;
	}

	void Update(){
		if(boosting){

		}
	}

}
