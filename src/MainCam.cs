/*
 * Each frame, moves the camera smoothly toward a point above and behind the player and turns it to
 * face a target transform. It also starts shakes from its Tweenable base in response to warp,
 * player, enemy and altitude events.
 */
using UnityEngine;

public class MainCam : Tweenable {

	public Transform player;
	public Transform playerTargeter;
	public float speed = 2f;
	public float lookSpeed = 3f;

	void followPlayer(){
		if(player == null){return;}

		// Subtracting (0, -2, 9.29) puts the goal 2 units above the player and 9.29 back on z.
		// With speed 2 at 60 frames per second, each frame covers about 3.3% of the remaining
		// distance.
		transform.position = Vector3.Lerp(transform.position, player.position - new Vector3(0,-2,9.29f), speed * Time.deltaTime);
	}

	void lookAtPlayer(){
		if(playerTargeter == null){return;}

		Vector3 direction = playerTargeter.position - transform.position;
		transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
	}

	// Use this for initialization
	void Start () {
		resetForEachTween = false;
	}

	void playerHit(){
		Shake(2f, GoShakeType.Position, 0.4f);
	}

	void playerDied(){
		Shake(3f, GoShakeType.Position, 0.4f);
	}

	void objDestroyed(int points){
		Shake(2f, GoShakeType.Eulers, 0.4f);
	}

	void warp(){
		Shake(1f, GoShakeType.Position, 5f);
	}

	void startLowAlt(){
		Shake(0.02f, GoShakeType.Position, 0.001f);
	}

	void stopLowAlt(){
	}

	void OnEnable(){
		GameManager.EnteredWarp += warp;
		// GameManager starts its warp coroutine from its ClearedLevel handler, and that coroutine
		// can raise EnteredWarp before its first yield, so one cleared level can run this shake
		// twice.
		LevelGenerator.ClearedLevel += warp;

		PlayerController.PlayerHit += playerHit;
		PlayerController.PlayerDied += playerDied;

		EnemyBase.EnemyDied += objDestroyed;

		ScoreManager.StartLowAlt += startLowAlt;
		ScoreManager.StopLowAlt += stopLowAlt;
	}

	void OnDisable(){
		GameManager.EnteredWarp -= warp;
		LevelGenerator.ClearedLevel -= warp;

		PlayerController.PlayerHit -= playerHit;
		PlayerController.PlayerDied -= playerDied;

		EnemyBase.EnemyDied -= objDestroyed;

		ScoreManager.StartLowAlt -= startLowAlt;
		ScoreManager.StopLowAlt -= stopLowAlt;
	}

	// Update is called once per frame
	void Update () {

		followPlayer();
		lookAtPlayer();
	}
}
