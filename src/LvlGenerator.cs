/*
 * Fills a 16-by-16 grid of LvlProp values with rectangular props and rolls enemies on the cells
 * left empty. Each time ScrollBack.NewGrid fires, it raises NewLevelGenerated with the grid and
 * the lists of placed props and enemies. Chances are copied into dictionaries once at Start, and
 * widths gives each prop's footprint along the first and second index. Nothing is placed until
 * three ready grids have passed, so the first grids after a warp are empty. After more than 20
 * ready grids it raises ClearedPhase, clears ready and waits for LeftWarp.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One placed prop at its starting cell; stacked comes from a chance_stack roll for ledges,
/// overhangs and pine trees.
/// </summary>
public struct LvlObj{
	public LvlProp prop;
	public IntVec pos;
	public bool stacked;
	public int layer;

	public LvlObj(LvlProp l, IntVec pos){
		this.prop		= l;
		this.pos		= pos;
		this.stacked	= false;
		this.layer 		= 0;
	}
	public LvlObj(LvlProp l, IntVec pos, bool stacked){
		this.prop		= l;
		this.pos		= pos;
		this.stacked	= stacked;
		this.layer 		= 0;
	}
	public LvlObj(LvlProp l, IntVec pos, int layer){
		this.prop		= l;
		this.pos		= pos;
		this.stacked	= false;
		this.layer		= layer;
	}
}

/// <summary>
/// place sets layer to 2 for Flying enemies and 0 for every other type.
/// </summary>
public struct EnemyObj{
	public EnemyType type;
	public IntVec pos;
	public int layer;

	public EnemyObj(EnemyType e, IntVec pos){
		this.type	= e;
		this.pos 	= pos;
		this.layer	= 0;
	}
	public EnemyObj(EnemyType e, IntVec pos, int layer){
		this.type	= e;
		this.pos 	= pos;
		this.layer	= layer;
	}
}

[System.Serializable]
public struct IntVec{
	public int x;
	public int y;
	public IntVec(int x, int y){
		this.x = x;
		this.y = y;
	}
}

public class LvlGenerator : MonoBehaviour {

	public delegate void ClearedPhaseHandler();
	public static event ClearedPhaseHandler ClearedPhase;

	public delegate void GenerateLvlHandler(LvlProp[,] lvl, List<LvlObj> lvlList, List<EnemyObj> enemyList);
	public static event GenerateLvlHandler NewLevelGenerated;

	int generationsThisPhase;

	//Percent Style
	public float chance_ledge;
	public float chance_flying;
	public float chance_flyingTrack;
	public float chance_flyingShoot;
	public float chance_flyingTrackShoot;

	public float chance_turret;
	public float chance_turretMove;
	public float chance_turretAim;

	/// <summary>
	/// These same list objects are handed to listeners and cleared at the start of the next
	/// generate.
	/// </summary>
	public List<LvlObj> lvlList = new List<LvlObj>();
	public List<EnemyObj> enemyList = new List<EnemyObj>();

	private Dictionary<LvlProp, IntVec> widths = new Dictionary<LvlProp, IntVec>();
	/// <summary>
	/// Never read.
	/// </summary>
	private Dictionary<LvlProp, IntVec> margins = new Dictionary<LvlProp, IntVec>();
	/// <summary>
	/// Filled once from the chance fields in init, so later changes to those fields have no effect;
	/// chance_stack, by contrast, is read directly in place.
	/// </summary>
	private Dictionary<LvlProp, float> probability = new Dictionary<LvlProp, float>();
	private Dictionary<EnemyType, float> enemyProbability = new Dictionary<EnemyType, float>();

	/// <summary>
	/// With the strict test in newGrid, ClearedPhase fires on the 21st ready grid.
	/// </summary>
	private int generationsPerPhase = 20;
	private LvlProp[,] section = new LvlProp[16,16];
	/// <summary>
	/// Number of passes in generate: large structures, then pine trees, then coins or hoops, then
	/// enemies.
	/// </summary>
	private int steps = 4;

	public float chance_overhang = 0.1f;
	public float chance_stack = 0.5f;
	public float chance_rot = 0.5f;
	public float chance_pineTree = 0.9f;
	public float chance_cloud = 0.5f;
	public float chance_coin = 0.5f;
	public float chance_hoop = 0.5f;
	public float chance_fullSlit = 0.5f;

	bool ready = false;

	void init(){
		
		section = new LvlProp[16,16];
		widths.Add(LvlProp.None, 	 new IntVec(0, 0));
		widths.Add(LvlProp.Coin, 	 new IntVec(1, 1));
		widths.Add(LvlProp.Hoop, 	 new IntVec(2, 1));
		widths.Add(LvlProp.Ledge, 	 new IntVec(2,12));
		widths.Add(LvlProp.Overhang, new IntVec(12, 2));
		widths.Add(LvlProp.PineTree, new IntVec(2, 2));
		widths.Add(LvlProp.FullSlit, new IntVec(16, 2));

		margins.Add(LvlProp.None, 	 new IntVec(0, 0));
		margins.Add(LvlProp.Coin, 	 new IntVec(1, 1));
		margins.Add(LvlProp.Hoop, 	 new IntVec(0, 5));
		margins.Add(LvlProp.Ledge, 	 new IntVec(0, 0));
		margins.Add(LvlProp.Overhang,new IntVec(0, 0));
		margins.Add(LvlProp.PineTree,new IntVec(1, 1));
		margins.Add(LvlProp.FullSlit,new IntVec(1, 1));

		probability.Add(LvlProp.None, 	  0f);
		probability.Add(LvlProp.Coin, 	  chance_coin);
		probability.Add(LvlProp.Hoop, 	  chance_hoop);
		probability.Add(LvlProp.Ledge, 	  chance_ledge);
		probability.Add(LvlProp.Overhang, chance_overhang);
		probability.Add(LvlProp.PineTree, chance_pineTree);
		probability.Add(LvlProp.FullSlit, chance_fullSlit);

		enemyProbability.Add(EnemyType.Flying, 				 chance_flying);
		// Every type except Flying gets a fixed chance of 0.0001 per roll.
		enemyProbability.Add(EnemyType.FlyingTrack, 		 0.0001f);
		enemyProbability.Add(EnemyType.FlyingShoot, 		 0.0001f);
		enemyProbability.Add(EnemyType.FlyingTrackShoot,	 0.0001f);
		enemyProbability.Add(EnemyType.Turret, 				 0.0001f);
		enemyProbability.Add(EnemyType.TurretMoving, 		 0.0001f);
		enemyProbability.Add(EnemyType.TurretAim, 			 0.0001f);
	}

	bool willPlace(LvlProp p){
		float val = 0;


		probability.TryGetValue(p, out val);

		if(Random.value < val){
			return true;
		}
		return false;
	}

	bool willPlace(EnemyType e){
		float val = 0;

		enemyProbability.TryGetValue(e, out val);
		if(Random.value < val){
			return true;
		}
		return false;
	}

	/// <summary>
	/// A footprint that reaches the edge is checked only up to it.
	/// </summary>
	bool isOverlapping(LvlProp p, int startX, int startY){
		IntVec size = new IntVec();
		widths.TryGetValue(p, out size);
		int w = size.x;
		int l = size.y;

		// Worked example: a Ledge (2 by 12) at (15, 10) gives endW 17 and endL 22, capped to 16
		// and 16, so only cells (15, 10) to (15, 15) are checked.
		int endW = startX + w;
		int endL = startY + l;

		if(endW > section.GetLength(0)){
			endW = section.GetLength(0);
		}
		if(endL > section.GetLength(1)){
			endL = section.GetLength(1);
		}

		for(int i = startX; i < endW; i++){
			for(int j = startY; j < endL; j++){
				if(section[i,j] != LvlProp.None){
					return true;
				}
			}
		}

		return false;
	}

	void place(LvlProp prop, int startX, int startY){

		// generationsThisPhase stays 0 while not ready and counts ready grids afterwards, so
		// nothing is placed before the fourth ready grid.
		if(generationsThisPhase < 3){
			return;
		}

		IntVec size = new IntVec();
		widths.TryGetValue(prop, out size);
		int w = size.x;
		int l = size.y;

		int endW = startX + w;
		int endL = startY + l;

		if(endW > section.GetLength(0)){
			endW = section.GetLength(0);
		}
		if(endL > section.GetLength(1)){
			endL = section.GetLength(1);
		}

		// Only these three props roll for the stacked flag; every other prop is recorded
		// unstacked.
		if(prop == LvlProp.Ledge || prop == LvlProp.Overhang || prop == LvlProp.PineTree){
			if(Random.value < chance_stack){
				lvlList.Add(new LvlObj(prop, new IntVec(startX, startY), true));
			}
			else{
				lvlList.Add(new LvlObj(prop, new IntVec(startX, startY)));
			}
		}
		else{
			lvlList.Add(new LvlObj(prop, new IntVec(startX, startY)));
		}

		// Marks the capped footprint in section, which later isOverlapping calls and later passes
		// treat as occupied.
		for(int i = startX; i < endW; i++){
			for(int j = startY; j < endL; j++){
				section[i,j] = prop;
			}
		}
	}

	void place(EnemyType enemy, int x, int y){
		if(generationsThisPhase < 3){
			return;
		}

		if(enemy == EnemyType.Flying){
			enemyList.Add(new EnemyObj(enemy, new IntVec(x,y), 2));
		}
		else
		enemyList.Add(new EnemyObj(enemy, new IntVec(x,y), 0));
	}

	LvlProp[,] generate(){
		section = new LvlProp[16,16];

		lvlList.Clear();
		enemyList.Clear();

		bool hitTop = false;

		// A slit placed at y=15 fills only the last column, because endL is capped at the edge.
		if(willPlace(LvlProp.FullSlit)){
			place(LvlProp.FullSlit, 0, 15);
		}
		
		for(int step = 0; step < steps; step++){
			if(hitTop){break;}
			for(int i = 0;i < section.GetLength(0); i++){
				for(int j = 0; j < section.GetLength(1); j++){
					// Each pass skips cells already filled, so enemies appear only on cells still
					// empty after the prop passes.
					if(section[i,j] != LvlProp.None){continue;}

					if(step == 0){//Large Structure
						// Large structures never start in the last row or column.
						if(i == section.GetLength(0) - 1 || j == section.GetLength(1) - 1){continue;}
						// An overhang is tried only when the ledge roll fails or the ledge would
						// overlap.
						if(willPlace(LvlProp.Ledge) && !isOverlapping(LvlProp.Ledge, i, j)){
							place(LvlProp.Ledge,i ,j);
						}else if(willPlace(LvlProp.Overhang) && !isOverlapping(LvlProp.Overhang, i, j)){
							place(LvlProp.Overhang, i, j);
						}
					}
					else if(step == 1){//Small Structure
						if(willPlace(LvlProp.PineTree) && !isOverlapping(LvlProp.PineTree, i, j)){
							place(LvlProp.PineTree, i, j);
						}
					}
					else if(step == 2){
						if(willPlace(LvlProp.Coin) && !isOverlapping(LvlProp.Coin, i, j)){
							place (LvlProp.Coin, i, j);
						}else if(willPlace(LvlProp.Hoop) && !isOverlapping(LvlProp.Hoop, i, j)){
							place(LvlProp.Hoop, i, j);
						}

					}
					else if(step == 3){
						if(willPlace(EnemyType.Flying)){
							place(EnemyType.Flying, i, j);
						}
						// Flying and Turret are rolled independently, so one cell can get both.
						if(willPlace(EnemyType.Turret)){
							place(EnemyType.Turret, i, j);
						}
					}
				}
			}
		}

		// While not ready, the grid is still built and sent but not counted.
		if(ready){
			generationsThisPhase++;
		}
		return section;
	}

	void newGrid(){
		LvlProp[,] lvl = generate();

		if(lvl != null && NewLevelGenerated != null){
			NewLevelGenerated(lvl, lvlList, enemyList);
		}

		if(generationsThisPhase > generationsPerPhase){
			if(ClearedPhase != null){
				ClearedPhase();
			}
			ready = false;
			generationsThisPhase = 0;
		}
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
		GameManager.LeftWarp += leftWarp;
	}

	void OnDisable(){
		ScrollBack.NewGrid -= newGrid;
		GameManager.LeftWarp -= leftWarp;
	}
}
