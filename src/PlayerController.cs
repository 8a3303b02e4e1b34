/*
 * Flies the player's ship. Input moves an aim transform, the targeter, which is clamped to a box
 * around moveRef; the ship turns toward it and eases to its x and y while keeping its own z.
 * Static events from the game manager, input, level and boss drive it: warp events turn movement
 * off and on, and a boss death switches to steering into the object named "boss". The ship raises
 * its own static events when it shoots, dies or flies low.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour 
{
	public delegate void PlayerHitHandler();
	public static event PlayerHitHandler PlayerHit;
	
	public delegate void PlayerDiedHandler();
	public static event PlayerDiedHandler PlayerDied;
	
	public delegate void PlayerShotHandler(); //a shot was fired
	public static event PlayerShotHandler PlayerShot;
	
	public delegate void LowAltBonusHandler(); //you got bonus points for cruisin low
	public static event LowAltBonusHandler LowAltBonus;
	
	public delegate void PlayerKamikazeHandler(); //boss died, doing final boss-collision
	public static event PlayerKamikazeHandler Kamikaze;
	
	public Transform moveRef;
	private Transform boss; //looked up once the final boss-collision starts

	public Transform targeter; //the transform representing where the player is aiming
	public Transform display; //actual model of the aircraft
	public Shooter shooter;
	
	public float maxXDist = 2.0f;
	public float maxYDist = 2.0f;
	
	public float aileronSpeed = 90.0f; //degrees a second
	public float moveSpeed = 3.0f;
	public float targetMoveSpeed = 0.5f;
	
	private Vector3 startPos = Vector3.zero;

	private InputPacket input;
	
	public LineRenderer lineOfSight;
	public LineRenderer aimLine;
	
	public float lowAltThresh = 2.0f; //lower than (player.y - bossPos) to qualify as low
	
	public GameObject explosion; //my model has a bullethole in it orz
	
	/// <summary>
	/// Only leftWarp sets this and enteredWarp clears it, so the ship stays still until the first
	/// warp has been left.
	/// </summary>
	private bool canMove = false;
	
	private bool inEndTrigger = false; //boss is dead, fly into it instead of dying on walls
	
	private void setVisible(bool b)
	{
	
	}
	
	//no continues...
	private IEnumerator Die()
	{
		
		// PlayerDied is raised before the explosion spawns, and the ship is then moved back to
		// where it stood at Start.
		if(PlayerDied != null)
		{
			PlayerDied();
		}
		
		if(explosion != null)
		{
			Instantiate(explosion, transform.position, transform.rotation);
		}
		
		setVisible(false);

		transform.position = startPos;

		yield return true;
	}
	
	private void aileron()
	{
		if(display == null)
		{
			return;
		}
		
		if(input.roll)
		{
			display.Rotate(0.0f, 0.0f, aileronSpeed * Time.deltaTime);
		}
	}
	
	private void limitTargeterPos()
	{
		float goodX = targeter.transform.position.x;
		float goodY = targeter.transform.position.y;
		// Each axis is clamped on its own to within maxXDist or maxYDist of moveRef. With
		// moveRef.x at 0, maxXDist at 2 and targeter.x at 3.5, goodX becomes 2, and z is kept.
		if(targeter.transform.position.x - moveRef.position.x < -maxXDist)
		{
			goodX = moveRef.position.x - maxXDist;
		}
		else if(targeter.transform.position.x - moveRef.position.x > maxXDist)
		{
			goodX = moveRef.position.x + maxXDist;
		}
		
		if(targeter.transform.position.y - moveRef.position.y < -maxYDist)
		{
			goodY = moveRef.position.y - maxYDist;
		}
		else if(targeter.transform.position.y - moveRef.position.y > maxYDist)
		{
			goodY = moveRef.position.y + maxYDist;
		}
		
		targeter.transform.position = new Vector3(goodX, goodY, targeter.transform.position.z);
	}
	
	private void move()
	{
		//inspector sanity chex
		if(targeter != null)
		{
			// Vertical input is scaled by 1.05, and the targeter is clamped before the ship
			// follows it.
			Vector3 playerMove = new Vector3(input.x, input.y * 1.05f, 0.0f);
			targeter.position += playerMove * targetMoveSpeed * Time.deltaTime;
			limitTargeterPos();
			
			Vector3 pTargetPos = new Vector3(targeter.position.x, targeter.position.y, transform.position.z);
			
			transform.LookAt(targeter);

			// Lerping by moveSpeed*deltaTime covers a share of the remaining gap each frame. At
			// 3.0 and 60 fps that is about 5%, so the ship trails the aim instead of snapping to
			// it.
			transform.position = Vector3.Lerp(transform.position, pTargetPos, moveSpeed * Time.deltaTime);
		}
	}
	
	private void gotInput(InputPacket p)
	{
		input = p;
		
		// Every packet with shoot set fires once. PlayerShot is raised only when a shooter is
		// assigned.
		if(shooter != null && p.shoot)
		{
			shooter.Shoot();
			
			if(PlayerShot != null)
			{
				PlayerShot();
			}
		}
	}
	
	private void clearedPhase()
	{
		
	}
	
	private void enteredWarp() 
	{
		inEndTrigger = false;
		canMove = false;
		// The aim snaps onto the ship so that movement after the warp starts with no offset, and
		// clearing inEndTrigger ends any kamikaze steering.
		targeter.position = new Vector3(transform.position.x, transform.position.y, targeter.position.z);
	}
	
	private void endGame()
	{
		StartCoroutine(Die());
	}
	
	private void leftWarp()
	{
		canMove = true;
	}
	
	private void drawLines()
	{
		if(lineOfSight == null)
		{
			return;
		}
		
		lineOfSight.SetPosition(0, transform.position);
		if(canMove)
		{
			// While the ship can't move, both ends sit on the ship, so the line has zero length.
			lineOfSight.SetPosition(1, targeter.position);
		}
		else
		{
			lineOfSight.SetPosition(1, transform.position);
		}
	}
	
	void Start () 
	{
		startPos = transform.position;
	}
	
	void OnEnable()
	{
		GameManager.EnteredWarp += enteredWarp;
		GameManager.LeftWarp += leftWarp;
		GameManager.EndGame += endGame;
		InputController.UpdateInput += gotInput;
		LvlGenerator.ClearedPhase += clearedPhase;
		BossController.BossDied += bossDied;
	}
	
	void OnDisable()
	{
		GameManager.EnteredWarp -= enteredWarp;
		GameManager.LeftWarp -= leftWarp;
		GameManager.EndGame -= endGame;
		InputController.UpdateInput -= gotInput;
		LvlGenerator.ClearedPhase -= clearedPhase;
		BossController.BossDied -= bossDied;
	}
	
	private bool isLowAlt()
	{
		// Low means below minus the threshold: with 2.0, y must be under -2.
		return transform.position.y < -lowAltThresh;
	}
	
	private void kamikaze()
	{
		if(boss == null)
		{
			// The boss is looked up by name the first time it is needed and then cached. If none
			// is found, the ship keeps its course that frame.
			GameObject g = GameObject.Find("boss");
			
			if(g != null)
			{
				boss = g.transform;
			}
		}
		
		if(boss == null)
		{
			return;
		}
		
		// The targeter goes straight to the boss's x and y, bypassing input and limitTargeterPos.
		targeter.position = new Vector3(boss.position.x, boss.position.y, targeter.position.z);
			
		transform.LookAt(targeter);
		
		Vector3 pTargetPos = new Vector3(targeter.position.x, targeter.position.y, transform.position.z);
		
		transform.position = Vector3.Lerp(transform.position, pTargetPos, moveSpeed * Time.deltaTime);
	}
	
	private void bossDied(bool k)
	{
		inEndTrigger = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(canMove)
		{
			move();
		}
		
		aileron();
		drawLines();
		
		
		// This is raised on every frame the ship is low and free to move, and ScoreManager builds
		// its streak from these per-frame calls.
		if(canMove && isLowAlt() && LowAltBonus != null)
		{
			LowAltBonus();
		}
		
		if(inEndTrigger)
		{
			kamikaze();
		}
	}
	
	void OnTriggerStay(Collider c)
	{
		if(c.CompareTag("HurtPlayer"))
		{
			//im inside one of the tiny walls being messy sob sob
			if((c.transform.position - transform.position).sqrMagnitude < 5.0f && !inEndTrigger)
			{
				Debug.Log(c.gameObject.name + " dist:" + (c.transform.position - transform.position).sqrMagnitude);
				StartCoroutine(Die());
			}
		}
	}
	
	void OnCollisionEnter(Collision c)
	{
		// Any solid collision other than a pickup kills the player, even after the boss has died.
		if(!c.gameObject.CompareTag("Pickup"))
		{
			Debug.Log(c.gameObject.name + " dist:" + (c.transform.position - transform.position).sqrMagnitude);
			StartCoroutine(Die());
		}
	}
}
