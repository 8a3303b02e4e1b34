/*
 * Builds each new strip of level as a 2-by-16 grid of Block values and passes the matching list to
 * NewSection listeners whenever ScrollBack.NewGrid fires. GameManager.NextPhase refills the
 * placement chances from the Lvl data, and LeftWarp sets ready. Until then, generate only clears
 * the grid and sends an empty list. Each section rolls its chances in a fixed order: a floor or
 * ceiling, then ledges and overhangs, pine trees and stacks, coins, and finally enemies. After
 * more than generationsPerLevel ready sections it raises ClearedLevel and waits for the next warp.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List.Remove in stack and in place(EnemyType) relies on this Equals. Because enemy is not
/// compared, a block is found by position and props whatever enemy it holds.
/// </summary>
public struct Block : System.IEquatable<Block>{
	public LvlProp bottom;
	public LvlProp top;
	public int x;
	public int y;
	public EnemyType enemy;

	public Block(LvlProp b, LvlProp t, int x, int y){
		this.bottom = b;
		this.top	= t;
		this.x 		= x;
		this.y 		= y;
		this.enemy	= EnemyType.None;
	}
	public Block(LvlProp b, LvlProp t, int x, int y, EnemyType enemy){
		this.bottom = b;
		this.top	= t;
		this.x 		= x;
		this.y 		= y;
		this.enemy	= enemy;
	}

	public bool Equals(Block b){
		return x == b.x && y == b.y && bottom == b.bottom && top == b.top;
	}
}





public class LevelGenerator : MonoBehaviour {

	public delegate void ClearedLevelHandler();
	public static event ClearedLevelHandler ClearedLevel;

	public delegate void GenerateSectionHandler(List<Block> lvlList);
	public static event GenerateSectionHandler NewSection;

	private const int WIDTH = 16;
	private const int ROWS = 2;

	private int generationsThisLevel;
	public int generationsPerLevel = 10;

	/// <summary>
	/// Indexed [row, column], and a Block's x holds the row and y the column, matching place(l, x,
	/// y).
	/// </summary>
	Block[,] map = new Block[ROWS, WIDTH];
	List<Block> section = new List<Block>();

	/// <summary>
	/// Holds the last floor or ceiling choice, so a section right after one of them gets neither.
	/// </summary>
	LvlProp lastMod;
	int currentLevel;

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so init runs once and nextPhase clears all three
	/// dictionaries before refilling them.
	/// </summary>
	private Dictionary<LvlProp, float> prob = new Dictionary<LvlProp, float>();
	private Dictionary<LvlProp, float> probStack = new Dictionary<LvlProp, float>();
	private Dictionary<EnemyType, float> probEnemy = new Dictionary<EnemyType, float>();

	public int rowSkip = 2;

	bool ready;

	void init(){
		section = new List<Block>();
		prob.Add(LvlProp.Floor, 0.1f);
		prob.Add(LvlProp.Ceiling, 0f);
		prob.Add(LvlProp.Ledge, 0.1f);
		prob.Add(LvlProp.Overhang, 0.1f);
		prob.Add(LvlProp.PineTree, 0.5f);
		prob.Add(LvlProp.Coin, 0.1f);
		prob.Add(LvlProp.Cloud, 0.2f);

		probStack.Add(LvlProp.Ledge, 1f);
		probStack.Add(LvlProp.PineTree, 0.25f);
	}

	bool canPlace(LvlProp l){
		float val = 0;
		// A missing key leaves val at 0, and Random.value is never below 0, so a prop absent from
		// the dictionary is never placed.
		prob.TryGetValue(l, out val);

		if(Random.value < val){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Not called anywhere.
	/// </summary>
	bool canPlace(LvlProp l, int x, int y){
		if(map[x,y].bottom == LvlProp.None && map[x,y].bottom == LvlProp.UNAVAILABLE){
			return true;
		}
		return false;
	}

	bool canPlace(EnemyType e){
		float val = 0;
		probEnemy.TryGetValue(e, out val);

		if(Random.value < val){
			return true;
		}
		return false;
	}


	void place(LvlProp l){
		switch(l){
			case LvlProp.Floor:

				// With ROWS = 2, stepping j by 2 visits only row 0, so a floor fills the 16
				// columns of that row with ledges.
				for(int j = 0; j < ROWS; j+=2){
					for(int i = 0; i < WIDTH; i++){
						place(LvlProp.Ledge, j, i);
					}
				}
				
				break;

			case LvlProp.Ceiling:

				for(int j = 0; j < ROWS; j+=2){
					for(int i = 0; i < WIDTH; i+=2){
						// Uses every second column.
						Block b = new Block(LvlProp.None, LvlProp.Ledge, j, i);
						map[j,i] = b;
						section.Add(b);
					}
				}

				break;

			default:
				break;
		}
	}

	void place(LvlProp l, int x, int y){
		Block b = new Block(l, LvlProp.None, x, y);
		map[x,y] = b;
		section.Add(b);
	}

	bool canStack(LvlProp l){
		float val = 0;
		probStack.TryGetValue(l, out val);

		if(Random.value < val){
			return true;
		}
		return false;
	}

	void stack(LvlProp l, int x, int y){
		Block b = new Block(map[x,y].bottom, l, x, y);
		// Removes the earlier version of the cell before adding the replacement, so the list does
		// not keep both.
		section.Remove(map[x,y]);
		map[x,y] = b;
		section.Add(b);
	}

	void place(EnemyType e, int x, int y){
		Block original = map[x,y];
		// Keeps the cell's props and replaces only the enemy, so when several rolls succeed on one
		// cell, the last one placed stays.
		map[x,y] = new Block(original.bottom, original.top, x, y, e);
		section.Remove(original);
		section.Add(map[x,y]);
	}

	void generate(){
		section.Clear();
		// The grid is rebuilt before the ready check, so a section generated during a warp is
		// empty.
		map = new Block[ROWS, WIDTH];

		if(!ready){
			return;
		}

		bool floor = false;
		bool ceiling = false;

		if(canPlace(LvlProp.Cave)){
			place(LvlProp.Cave);
		}
		else if(canPlace(LvlProp.Ceiling) && lastMod != LvlProp.Floor && lastMod != LvlProp.Ceiling){
			place(LvlProp.Ceiling);
			lastMod = LvlProp.Ceiling;
			ceiling = true;
		}
		else if(canPlace(LvlProp.Floor) && lastMod != LvlProp.Ceiling && lastMod != LvlProp.Floor){
			place(LvlProp.Floor);
			lastMod = LvlProp.Floor;
			floor = true;
		}
		else{
			lastMod = LvlProp.None;
		}

		for(int j = 0; j < ROWS; j++){//Ledges
			// A floor has already filled row 0 with ledges, so this pass is skipped.
			if(floor) break;
			for(int i = 0; i < WIDTH; i++){
				// Only columns that are multiples of rowSkip roll for ledges; with rowSkip 2 those
				// are columns 0, 2 and so on up to 14.
				if(i % rowSkip == 0){//HorizontalRowSkip
					if(canPlace(LvlProp.Ledge)){
							place(LvlProp.Ledge, j, i);
					}
					else if(i < 12 && canPlace(LvlProp.Overhang)){//Must leave space for overhang to fit
							place(LvlProp.Overhang, j, i);
						// Together with the loop's own increment, an overhang at column 0 moves
						// the scan to column 5, so with rowSkip 2 the next roll is at column 6.
						i += 4;
					}
				}
			}
		}

		for(int j = 0; j < ROWS; j++){//PineTrees
			// A ceiling section gets no pine trees and no stacks.
			if(ceiling) break;
			for(int i = 0; i < WIDTH; i++){
				// Bottom trees go in even columns, so the skip after one never passes the last column.
				if(map[j,i].bottom == LvlProp.None && canPlace(LvlProp.PineTree) && i % 2 == 0){
					place(LvlProp.PineTree, j, i);
					print("Pine: Bottom");
					// After a bottom tree, the stack checks below look at the column to its right,
					// and the loop then moves on from there.
					i+=1;
				}


				if(map[j,i].top == LvlProp.None){
					// Ledges are not stacked when currentLevel is 2. The next check does not look
					// at top again, so a pine can replace a ledge that was just stacked here.
					if(map[j,i].bottom == LvlProp.Ledge && canStack(LvlProp.Ledge) && currentLevel != 2){
						print("Pine: Top");
						stack(LvlProp.Ledge, j, i);
					}
					if(map[j,i].bottom == LvlProp.PineTree || map[j,i].bottom == LvlProp.Ledge){
						if(canStack(LvlProp.PineTree)){
							print("Pine: Top2");
							stack(LvlProp.PineTree, j, i);
						}
					}
				}
			}
		}

		for(int j = 0; j < ROWS; j++){//Coins
			for(int i = 0; i < WIDTH; i++){

				if(map[j,i].bottom == LvlProp.None && canPlace(LvlProp.Coin)){
					place(LvlProp.Coin, j, i);
				}

				// Top coins are rolled only for odd columns, and stack keeps whatever bottom the
				// cell already has.
				if(map[j,i].top == LvlProp.None && canPlace(LvlProp.Coin) && i % 2 == 1){
					stack(LvlProp.Coin, j, i);
				}

			}
		}

		for(int j = 0; j < ROWS; j++){//Enemies
			for(int i = 0; i < WIDTH; i++){
				
				// Enemies roll only in columns the ledge pass skips; with rowSkip 2 those are the
				// odd columns.
				if(i % rowSkip > 0){
					if(canPlace(EnemyType.Flying)){
						place(EnemyType.Flying, j, i);
					}
					else if(canPlace(EnemyType.FlyingShoot)){
						place(EnemyType.FlyingShoot, j, i);
					}
					else if(canPlace(EnemyType.FlyingTrackShoot)){
						place(EnemyType.FlyingTrackShoot, j, i);
					}

					// Turret and TurretAim are rolled even after a flying enemy was placed, so
					// TurretAim replaces Turret and both replace a flying type.
					if(canPlace(EnemyType.Turret)){
						place(EnemyType.Turret, j, i);
					}
					if(canPlace(EnemyType.TurretAim)){
						place(EnemyType.TurretAim, j, i);
					}
				}



			}
		}

		// Counts only ready sections, because generate returns before this line otherwise.
		generationsThisLevel++;
	}

	void newGrid(){

		generate();


		if(section != null && NewSection != null){
			NewSection(section);
		}

		// The test is strictly greater, so with generationsPerLevel 10 the event fires on the
		// eleventh ready section. ready then stays false until LeftWarp.
		if(generationsThisLevel > generationsPerLevel){
			if(ClearedLevel != null){
				ClearedLevel();
			}
			ready = false;
			generationsThisLevel = 0;
		}

	}

	void nextPhase(Lvl lvl, int n){
		prob.Clear();
		probStack.Clear();
		probEnemy.Clear();
		currentLevel = n;

		print ("CurrentLevel: " + n);

		// A rowSkip of 0 would make i % rowSkip throw, so any value not above 0 falls back to 2.
		if(lvl.rowSkip > 0){
			rowSkip = lvl.rowSkip;
		}
		else{
			rowSkip = 2;
		}

		generationsPerLevel = lvl.length;

		prob.Add(LvlProp.Ceiling, 	lvl.chance_ceiling);
		prob.Add(LvlProp.Floor, 	lvl.chance_floor);

		prob.Add(LvlProp.Ledge, 	lvl.chance_ledge);
		probStack.Add(LvlProp.Ledge, lvl.chanceStack_ledge);

		prob.Add(LvlProp.Overhang, 	lvl.chance_overhang);
		probStack.Add(LvlProp.Overhang, lvl.chanceStack_overhang);

		prob.Add(LvlProp.PineTree, 	lvl.chance_pineTree);
		probStack.Add(LvlProp.PineTree, lvl.chanceStack_pineTree);

		prob.Add(LvlProp.Cloud, lvl.chance_cloud);
		prob.Add(LvlProp.Coin, lvl.chance_coin);

		probEnemy.Add(EnemyType.Flying, 		 lvl.e_flying);
		probEnemy.Add(EnemyType.FlyingShoot, 	 lvl.e_flyingShoot);
		probEnemy.Add(EnemyType.FlyingTrackShoot, lvl.e_flyingShootTrack);
		probEnemy.Add(EnemyType.Turret, 		 lvl.e_turret);
		probEnemy.Add(EnemyType.TurretAim,		 lvl.e_turretTrack);
	}

	void leftWarp(){
		ready = true;
	}

	// Use this for initialization
	void Start () {
		init();
	}

	void OnEnable(){
		ScrollBack.NewGrid += newGrid;
		GameManager.NextPhase += nextPhase;
		GameManager.LeftWarp += leftWarp;
	}

	void OnDisable(){
		ScrollBack.NewGrid -= newGrid;
		GameManager.NextPhase -= nextPhase;
		GameManager.LeftWarp -= leftWarp;
	}

}
