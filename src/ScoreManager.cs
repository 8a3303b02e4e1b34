/*
 * Keeps the score and switches the title, HUD and game-over displays in response to static game
 * events. Points from enemies, pickups and the boss go through addPoints, which counts them only
 * between leaving a warp and the player's death. Boost and low-altitude bonuses are streaks: their
 * events must arrive every frame, Update adds 20 for each such frame, and on the first frame
 * without one the streak is banked and reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : Tweenable 
{
	public delegate void Handler();
	public static event Handler StartBoost;
	public static event Handler StopBoost;
	public static event Handler StartLowAlt;
	public static event Handler StopLowAlt;	
	
	public Text scoreText;
	public Text demotivator;
	public Text finalScoreTitle;
	private int points = 0;
	private bool canScore = false;
	
	public Transform titleRoot;
	public Transform hudRoot;
	public Transform gameOverRoot;
	
	public Transform boostLabel;
	public Transform lowAltLabel;
	
	private bool boosting = false; //ya boostin
	
	//get 20 boostBonus points per frame while boosting
	//bonus points are reset when the boost stops
	private int boostBonus = 0;
	public Text boostText;
	
	public Text lowAltText;
	public Text endgamePointsText;
	
	private bool low = false; //cruisnin low?
	private int lowBonus = 0;
	
	private bool beatBoss = false;
	
	void toggleActive(Transform t, bool b)
	{
		if(t == null)
		{
			return;
		}
		
		// Only t and its direct children change; deeper descendants keep their state.
		t.active = b;
		
		foreach(Transform c in t)
		{
			c.active = b;
		}
	}
	
	private void setCenterText(string s)
	{
		// Once the boss is beaten, every later center text is replaced by this fixed line.
		if(beatBoss)
		{
			demotivator.text = "you can't win";
		}
		else
		{
			demotivator.text = s;
		}
		
		// Each direct child of the label is expected to hold a Text, which receives the same
		// string.
		foreach(Transform e in demotivator.transform)
		{
			Text t = e.GetComponent<Text>();
			t.text = demotivator.text;
		}
	}
	
	private void addPoints(int p)
	{
		if(canScore)
		{
			points += p;
		}
		// The display is refreshed even when nothing is counted. D7 pads to seven digits, so 1234
		// shows as 0001234.
		scoreText.text = points.ToString("D7");
	}
	
	private void collected(CollectibleType c)
	{
		addPoints(100);
	}
	
	private bool boostLastFrame = false; //wait a frame so the score can update once more after boosting
	
	private void enteredWarp()
	{
		canScore = false;
		toggleActive(demotivator.transform, true);
		toggleActive(hudRoot, false);
	}
	
	private void leftWarp()
	{
		canScore = true;
		toggleActive(demotivator.transform, false);
		toggleActive(hudRoot, true);
	}
	
	private void nextPhase(Lvl level, int n)
	{
		finalScoreTitle.text = "FINAL SCORE";
		setCenterText(level.demotivator);
	}
	
	private void startBoost()
	{
		toggleActive(boostLabel, true);
		boosting = true;
		if(StartBoost != null)
		{
			StartBoost();
		}
	}
	
	private void incBoostBonus()
	{
		boostBonus += 20;
		boostText.text = string.Empty + boostBonus;
	}
	
	private void stopBoost()
	{
		// This banks the streak: three boosted frames give 60 points. It runs on every frame
		// without a boost, adding 0 and raising StopBoost each time.
		addPoints(boostBonus);
		boostBonus = 0;
		toggleActive(boostLabel, false);
		boosting = false;
		boostLastFrame = false;
		if(StopBoost != null)
		{
			StopBoost();
		}
	}
	
	private void startLowAlt()
	{
		toggleActive(lowAltLabel, true);
		low = true;
		if(StartLowAlt != null)
		{
			StartLowAlt();
		}
	}
	
	private void incLowBonus()
	{
		lowBonus += 20;
		lowAltText.text = string.Empty + lowBonus;
	}
	
	private void stopLowAlt()
	{
		addPoints(lowBonus);
		lowBonus = 0;
		toggleActive(lowAltLabel, false);
		low = false;
		if(StopLowAlt != null)
		{
			StopLowAlt();
		}
	}
	
	private void boost()
	{
		// Right after a counted boost frame the streak goes on without a new start; stopBoost clears
		// that flag.
		if(!boosting && !boostLastFrame)
		{
			startBoost();
		}
		boosting = true;
	}
	
	private void lowAlt()
	{
		if(!low)
		{
			startLowAlt();
		}
	}
	
	private void gameOver()
	{
		canScore = false;
		endgamePointsText.text = string.Empty + points;
		toggleActive(hudRoot, false);
		toggleActive(gameOverRoot, true);
	}
	
	private void bossDied(bool killed)
	{
		beatBoss = true;
		// Killing the boss is worth 20000 and any other boss death 10000, and both count only
		// while scoring is on.
		if(killed)
		{
			addPoints(20000);
		}
		else
		{
			addPoints(10000);
		}
	}
	
	private void endGame()
	{
		finalScoreTitle.text = "YOU DIED WELL";
	}
	
	void OnEnable()
	{
		GameManager.NextPhase += nextPhase;
		GameManager.EnteredWarp += enteredWarp;
		GameManager.LeftWarp += leftWarp;
		GameManager.EndGame += endGame;
		EnemyBase.EnemyDied += addPoints;
		Collectible.Collected += collected;
		ScrollBack.BoostBonus += boost;
		PlayerController.LowAltBonus += lowAlt;
		PlayerController.PlayerDied += gameOver;
		BossController.BossDied += bossDied;
	}
	
	void OnDisable()
	{
		GameManager.NextPhase -= nextPhase;
		GameManager.EnteredWarp -= enteredWarp;
		GameManager.LeftWarp -= leftWarp;
		GameManager.EndGame -= endGame;
		EnemyBase.EnemyDied -= addPoints;
		Collectible.Collected -= collected;
		ScrollBack.BoostBonus -= boost;
		PlayerController.LowAltBonus -= lowAlt;
		PlayerController.PlayerDied -= gameOver;
		BossController.BossDied -= bossDied;
	}
	
	void Start()
	{
		// The HUD stays hidden until leftWarp first shows it.
		toggleActive(gameOverRoot, false);
		toggleActive(hudRoot, false);
		setCenterText("FATAL FLIGHT");
	}
	
	void Update () 
	{
		if(low)
		{
			incLowBonus();
		}
		else
		{
			stopLowAlt();
		}
		
		if(boosting)
		{
			incBoostBonus();
			boostLastFrame = true;
		}
		else
		{
			stopBoost();
		}
		
		// The flags are cleared so that next frame's events must set them again. A streak ends on
		// the first Update that finds its flag unset.
		boosting = false;
		low = false;
	}
}
