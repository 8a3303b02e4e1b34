/*
 * Runs a play session across a cycle of levels. It listens to static events from the level
 * generator, enemies, the player and the boss, and raises its own start, warp, phase and end
 * events. The first X press calls clearedPhase, which moves currentLvl from -1 to 0, recolours the
 * shared obstacle materials, starts the warp coroutine and announces the level through NextPhase.
 * LeftWarp follows about 4.5 seconds later, after six starfield spawns. A boss death leads to
 * another phase or to EndGame, and after the player dies X reloads the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameManager : MonoBehaviour {

	public delegate void StartGameHandler();
	public static event StartGameHandler StartGame;

	public delegate void LeavingWarpHandler();
	public static event LeavingWarpHandler LeftWarp;

	public delegate void EndGameHandler();
	public static event EndGameHandler EndGame;

	public delegate void EnteringWarpHandler();
	public static event EnteringWarpHandler EnteredWarp;

	/// <summary>
	/// Handlers get the level data and its index in levels, so listeners can load the settings for
	/// the new phase.
	/// </summary>
	public delegate void NextPhaseHandler(Lvl lvl, int n);
	public static event NextPhaseHandler NextPhase;

	public Lvl[] levels;

	/// <summary>
	/// Starts at -1 so the first clearedPhase call lands on index 0.
	/// </summary>
	public int currentLvl = -1;
	private int lives = 3 ;
	private int points;
	private int continues;

	public Material obstacleOutlines;
	public Material obstacleFlatColor;

	public Transform starfield;
	public Transform starfieldSpawner;
	public GameObject redStars;

	private bool canRestart;

	private bool playing;

	/// <summary>
	/// Nothing starts it, and it yields once without doing anything.
	/// </summary>
	IEnumerator gameOver(){
		yield return true;
	}

	IEnumerator warp(){
		if(starfield == null || starfieldSpawner == null){
			yield return true;
		}

		if(EnteredWarp != null){
			EnteredWarp();
		}

		for(int i = 0; i < 6; i++){
			if(starfieldSpawner != null){
				Instantiate(starfield, starfieldSpawner.position, Quaternion.identity);
			}
			yield return new WaitForSeconds(0.75f);
		}

		// The generators set their ready flag on this event, so new content appears only after the
		// warp ends.
		if(LeftWarp != null){
			LeftWarp();
		}

		yield return true;
	}

	void addPoints(int p){
		points += p;
	}

	void playerDied(){
		canRestart = true;
		if(redStars != null){
			Instantiate(redStars, starfieldSpawner.position + (Vector3.forward * 10), redStars.transform.rotation);
		}
	}

	void changeBGColor(){
		if(obstacleOutlines != null){
			// Changing a shared material's color recolours every renderer that uses it at once.
			obstacleOutlines.color = levels[currentLvl].palette.outline;
		}

		if(obstacleFlatColor != null){
			obstacleFlatColor.color = levels[currentLvl].palette.flat;
		}
	}

	void clearedPhase(){
		print("CLEARED THE DAMN PHASE");
		StartCoroutine(warp());
		currentLvl++;
		// Wraps to 0 after the last level, so with three levels the order is 0, 1, 2, 0.
		if(currentLvl == levels.Length){
			currentLvl = 0;
		}

		changeBGColor();

		if(NextPhase != null){
			NextPhase(levels[currentLvl], currentLvl);
		}
	}

	IEnumerator BossDied(bool killed){
		print ("GameManager.BossDied");
		CameraFade.StartAlphaFade(new Color(1f,1f,1f,1f), false, 5f, 0.5f);
		yield return new WaitForSeconds(6f);
		CameraFade.StartAlphaFade(new Color(1f,1f,1f,1f), true, 4f, 0f);

		if(killed){
			clearedPhase();
		}
		else{
			if(EndGame != null){
				EndGame();
			}
		}
	}

	void bossDied(bool b){
		// Event handlers return void, so this wrapper starts the coroutine that waits through the
		// fades.
		StartCoroutine(BossDied(b));
	}

	/// <summary>
	/// The events are static, so each subscription is removed in OnDisable to stop calls reaching a
	/// disabled or destroyed manager.
	/// </summary>
	void OnEnable(){
		LevelGenerator.ClearedLevel += clearedPhase;
		EnemyBase.EnemyDied			+= addPoints;
		PlayerController.PlayerDied += playerDied;

		BossController.BossDied += bossDied;
	}

	void OnDisable(){
		LevelGenerator.ClearedLevel -= clearedPhase;
		EnemyBase.EnemyDied			-= addPoints;
		PlayerController.PlayerDied -= playerDied;

		BossController.BossDied -= bossDied;
	}

	// Use this for initialization
	void Start () {
	}

	void Update(){
		// The start branch is checked first, so X never reloads before play begins. clearedPhase
		// runs before StartGame, so listeners already have the level settings.
		if(!playing && Input.GetKeyDown(KeyCode.X)){
			clearedPhase();
			playing = true;
			if(StartGame != null){
				StartGame();
			}
		}
		else if(canRestart && Input.GetKeyDown(KeyCode.X)){
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}
