/*
 * Scrolls the level's ground panels toward the camera and fills each recycled panel with props and
 * enemies. Update moves every panel along its local z; once one passes resetDist it becomes
 * currentPanel, NewGrid is raised and the panel jumps back to startPos. newLevel, called from
 * LevelGenerator.NewSection, clears currentPanel and spawns each Block's bottom prop, stacked top
 * prop and enemies at its grid spot. Phase, warp, death and input events from other components
 * change the scroll speed and hide, show or empty the panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScrollBack : MonoBehaviour
{
	public delegate void BoostBonusHandler ();
	public static event BoostBonusHandler BoostBonus;
	public delegate void GridReset ();
	public static event GridReset NewGrid;
	public Transform[] panels;
	public Vector3 startPos;
	public Transform shadowPlane;
	public Transform firstGridSpot;
	public GameObject gridPoint;
	public bool debug;
	public GameObject ledgeObj;
	public GameObject overhangObj;
	public GameObject pineTreeObj;
	public GameObject coinObj;
	public GameObject hoopObj;
	public GameObject fullSlitObj;
	public GameObject flyingEnemy;
	public GameObject flyingTrackEnemy;
	public GameObject flyingShootEnemy;
	public GameObject flyingTrackShootEnemy;
	public GameObject turretEnemy;
	public GameObject turretMoveEnemy;
	public GameObject turretAimEnemy;
	public GameObject bossObj;
	private int currentLevel;
	public bool scroll = true;
	public float scrollSpeed = -10.0f;
	public float boostFactor = 1.2f;
	/// <summary>
	/// Live scroll rate used by Update; gotInput switches it between scrollSpeed and
	/// scrollSpeed_Boost.
	/// </summary>
	private float speed = -10.0f;
	private float scrollSpeed_Boost = -15.0f;
	public float resetDist = 40.0f;
	public float offset = 0.2f;
	/// <summary>
	/// Sized 16 by 16, but createGrid fills only rows 0 and 1.
	/// </summary>
	private Transform[,] grid = new Transform[16, 16];
	private Transform currentPanel; // keep track of current panel before it gets moved back, use in levelgen callback

	/// <summary>
	/// Builds 32 spawn spots: row j, column i sits offset*i along x and offset*j*10 along z from
	/// firstGridSpot, e.g. with offset 0.2, spot 1,3 is at x+0.6, z+2.0. Spot 0,0 reuses
	/// firstGridSpot itself.
	/// </summary>
	private void createGrid ()
	{
		for (int j = 0; j < 2; j++) {
			for (int i = 0; i < 16; i++) {
				if (j == 0 && i == 0) {
					grid [0, 0] = firstGridSpot;
				} else {
					Vector3 v = new Vector3 (firstGridSpot.position.x + offset * i, firstGridSpot.position.y, firstGridSpot.position.z + offset * j * 10);
					grid [j, i] = (Instantiate (gridPoint, v, Quaternion.identity) as GameObject).transform;
					grid [j, i].name = string.Format ("{0},{1}", j, i);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs after death: destroys the children of every panel, then hides the panels and shadow
	/// plane via enteredWarp, and yields once.
	/// </summary>
	IEnumerator clearCurrentChildren_Slow ()
	{
		List<Transform> c2 = new List<Transform> ();
		for (int j=0; j<panels.Length; j++) {
			foreach (Transform t in panels[j]) {
				c2.Add (t);
			}
			
			foreach (Transform child in c2) {
				if (child != null)
					GameObject.Destroy (child.gameObject);
			}
		}
		
		enteredWarp ();
		
		yield return true;
	}
	
	private void clearCurrentChildren ()
	{
		List<Transform> c = new List<Transform> ();
		
		foreach (Transform child in currentPanel) {
			c.Add (child);
		}
		
		foreach (Transform child in c) {
			GameObject.Destroy (child.gameObject);
		}
	}
	
	/// <summary>
	/// currentPanel must already be set by Update, since both the clearing and the parenting of
	/// spawned objects use it.
	/// </summary>
	private void newLevel (List<Block> lvlList)
	{
		clearCurrentChildren ();
		
		int n = 1;
		GameObject o = null;
		GameObject o2 = null;
		float offset_y = 0;
		foreach (Block b in lvlList) {
			o = null;
			o2 = null;
			offset_y = 0;
			n = 1;
			switch (b.bottom) {
			case LvlProp.None:
				break;
			case LvlProp.Ledge:
				o = ledgeObj;
				break;
			case LvlProp.Overhang:
				o = overhangObj;
				break;
			case LvlProp.PineTree:
				// Bottom pine trees are left out on level 3; the top slot does not check this.
				if (currentLevel != 3)
					o = pineTreeObj;
				break;
			// Five coins 2 units up, spaced offset apart along z: with offset 0.2 at z 0, 0.2,
			// 0.4, 0.6 and 0.8.
			case LvlProp.Coin:
				o = coinObj;
				offset_y = 2;
				n = 5;
				break;
			case LvlProp.Hoop:
				o = hoopObj;
				offset_y = 2;
				break;
			case LvlProp.FullSlit:
				o = fullSlitObj;
				break;
			default:
				break;
			}
			
			if (o != null) {
				for (int i = 0; i < n; i++) {
					GameObject spawned = Instantiate (o, grid [b.x, b.y].position + new Vector3 (0, offset_y, offset * i), Quaternion.identity) as GameObject;
					spawned.transform.parent = currentPanel;
				}
			}
			
			n = 1;
			offset_y = 0;
			switch (b.top) {
			case LvlProp.None:
				break;
			case LvlProp.Ledge:
				o2 = ledgeObj;
				break;
			case LvlProp.Overhang:
				o2 = overhangObj;
				break;
			case LvlProp.PineTree:
				o2 = pineTreeObj;
				break;
			case LvlProp.Coin:
				o2 = coinObj;
				offset_y = 2;
				n = 5;
				break;
			case LvlProp.Hoop:
				o2 = hoopObj;
				offset_y = 2;
				break;
			case LvlProp.FullSlit:
				o2 = fullSlitObj;
				break;
			default:
				break;
			}
			
			if (o2 != null) {
				for (int i = 0; i < n; i++) {
					// Stacked props sit 4.8 units higher and use doubled spacing, so stacked coins
					// sit at height 8.8 and 0.4 apart.
					GameObject spawned = Instantiate (o2, grid [b.x, b.y].position + new Vector3 (0, 4.8f + offset_y * 2, offset * i * 2), Quaternion.identity) as GameObject;
					spawned.transform.parent = currentPanel;
					spawned.name += "Stacked";
				}
			}
			
			o = null;
			n = 1;
			offset_y = 0;
			switch (b.enemy) {
			case EnemyType.Flying:
				// On level 2 this type spawns nothing, though n is still rolled.
				if (currentLevel != 2)
					o = flyingEnemy;
				// Integer Random.Range excludes the upper bound, so this gives 1 to 3 enemies.
				n = Random.Range (1, 4);
				offset_y = 0.4f;
				break;
			case EnemyType.FlyingShoot:
				o = flyingShootEnemy;
				n = Random.Range (1, 4);
				offset_y = 0.4f;
				break;
			case EnemyType.FlyingTrackShoot:
				o = flyingTrackShootEnemy;
				n = 1;
				offset_y = 0.4f;
				break;
			case EnemyType.Turret:
				if (currentLevel != 2)
					o = turretEnemy;
				n = Random.Range (1, 4);
				offset_y = -2.0f;
				break;
			case EnemyType.TurretAim:
				o = turretAimEnemy;
				n = Random.Range (1, 4);
				offset_y = -2.0f;
				break;
			case EnemyType.None:
			default:
				break;
			}
			
			if (o != null) {
				for (int i = 0; i < n; i++) {
					// Height is 4.8 + offset_y*2.5 plus a whole-number jitter from -2 to 2: flyers
					// land between 3.8 and 7.8, turrets between -2.2 and 1.8. They keep the
					// prefab's own rotation.
					GameObject spawned = Instantiate (o, grid [b.x, b.y].position + new Vector3 (0, 4.8f + offset_y * 2.5f + Random.Range (-2, 3), offset * i * 4), o.transform.rotation) as GameObject;
					spawned.transform.parent = currentPanel;
				}
			}
		}
	}
	
	/// <summary>
	/// Empties all panels at once, unlike newLevel, which clears only currentPanel.
	/// </summary>
	private void clearedPhase ()
	{
		List<Transform> c = new List<Transform> ();
		
		foreach (Transform panel in panels) {
			foreach (Transform child in panel) {
				c.Add (child);
			}
		}
		
		foreach (Transform child in c) {
			GameObject.Destroy (child.gameObject);
		}
	}
	
	private void enteredWarp ()
	{
		shadowPlane.renderer.enabled = false;
		
		foreach (Transform panel in panels) {
			panel.renderer.enabled = false;
		}
	}
	
	private void leftWarp ()
	{
		foreach (Transform panel in panels) {
			panel.renderer.enabled = true;
		}
		
		shadowPlane.renderer.enabled = true;
	}
	
	/// <summary>
	/// Negating lvl.speed makes a positive level speed scroll toward -z; e.g. speed 10 gives -10,
	/// and a boostFactor of 1.2 gives a boost of -12. The live speed only changes at the next
	/// input.
	/// </summary>
	private void nextPhase (Lvl lvl, int n)
	{
		currentLevel = n;
		if (n == 6) {
			// The boss spawns at the position stored on its prefab, only on phase 6.
			Instantiate (bossObj, bossObj.transform.position, bossObj.transform.rotation);
		}
		scrollSpeed = -lvl.speed;
		scrollSpeed_Boost = scrollSpeed * boostFactor;
	}
	
	private void gotInput (InputPacket i)
	{
		if (i.boost) {
			speed = scrollSpeed_Boost;
			// Raised on every input packet with boost held, not once per press.
			if (BoostBonus != null)
				BoostBonus ();
		} else {
			speed = scrollSpeed;
		}
	}
	
	private void playerDied ()
	{
		// Shrinks both rates to almost nothing, e.g. -10 becomes -0.001. The boost rate then
		// matches the base rate instead of applying boostFactor.
		scrollSpeed_Boost = scrollSpeed *= 0.0001f;
		
		StartCoroutine (clearCurrentChildren_Slow ());
	}
	
	/// <summary>
	/// Handlers are static events, so each subscription here has a matching removal in OnDisable to
	/// stop calls reaching a disabled object.
	/// </summary>
	private void OnEnable ()
	{
		GameManager.NextPhase += nextPhase;
		GameManager.EnteredWarp += enteredWarp;
		GameManager.LeftWarp += leftWarp;
		LevelGenerator.NewSection += newLevel;
		LevelGenerator.ClearedLevel += clearedPhase;
		PlayerController.PlayerDied += playerDied;
		InputController.UpdateInput += gotInput;		
	}
	
	private void OnDisable ()
	{
		GameManager.NextPhase -= nextPhase;
		GameManager.EnteredWarp -= enteredWarp;
		GameManager.LeftWarp -= leftWarp;
		LevelGenerator.NewSection -= newLevel;
		LevelGenerator.ClearedLevel -= clearedPhase;
		PlayerController.PlayerDied -= playerDied;
		InputController.UpdateInput -= gotInput;	
	}
	
	private void Start ()
	{
		createGrid ();
		// Needs at least two panels; every recycled panel is snapped back to this spot.
		startPos = panels [panels.Length - 2].localPosition;
	}

	private void Update ()
	{
		foreach (Transform t in panels) {
			if (scroll)
				t.Translate (0, 0, speed * Time.deltaTime);
			
			// currentPanel is set before NewGrid fires, so any handler that leads to newLevel
			// fills this panel.
			if (t.localPosition.z < resetDist) {
				currentPanel = t;
				
				if (NewGrid != null)
					NewGrid ();
				
				t.localPosition = startPos;
			}
		}
	}
}
