/*
 * Plays music and sound effects in response to static game events. OnEnable subscribes handlers to
 * events from GameManager, PlayerController, EnemyBase, Collectible, ScoreManager and
 * BossController, and OnDisable removes the same set. Each handler routes a clip through play,
 * which assigns it to one of four sources and starts it. bkg1 carries the alarm and theme tracks
 * and bkg2 the warp clip, while sfx1 and sfx2 carry effects, so a new effect on a source cuts off
 * whatever that source was playing. Start plays the alarm before any event arrives.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public AudioSource bkg1;
    public AudioSource bkg2;
    public AudioSource sfx1;
    public AudioSource sfx2;
    public AudioClip alarm;
    public AudioClip theme;
    public AudioClip warp;
    public AudioClip shot;
    public AudioClip explosion;
    public AudioClip pickup;
    public AudioClip boost;

    /// <summary>
    /// Returns quietly when either the clip or the source is unassigned in the inspector.
    /// </summary>
    private void play(AudioClip c, AudioSource a)
    {
        if (a == null || c == null)
        {
            return;
        }

        a.clip = c;
        a.Play();
    }

    private void explode()
    {
        play(explosion, sfx1);
    }

    /// <summary>
    /// Matches the EnemyDied signature so enemy deaths reuse the player's explosion sound.
    /// </summary>
    private void explode(int i)
    {
        play(explosion, sfx1);
    }

    private void shoot()
    {
        Debug.Log("Playing shot");
        play(shot, sfx2);
    }

    private void collect(CollectibleType c)
    {
        play(pickup, sfx2);
    }

    private void boosting()
    {
    }

    private void enterWarp()
    {
        play(warp, bkg2);
    }

    /// <summary>
    /// Brings back the theme only while bkg1 still holds the alarm, as set by startScreen or
    /// bossDied; any other clip on bkg1 is left alone.
    /// </summary>
    private void leftWarp()
    {
        if (bkg1.clip == alarm)
        {
            play(theme, bkg1);
        }
    }

    private void startGame()
    {
        play(theme, bkg1);
    }

    private void startScreen()
    {
        play(alarm, bkg1);
    }

    private void endgame()
    {
        bkg1.Stop();
    }

    private void bossDied(bool k)
    {
        bkg1.Stop();
        play(alarm, bkg1);
    }

    private void OnEnable()
    {
        GameManager.StartGame += startGame;
        GameManager.EnteredWarp += enterWarp;
        GameManager.LeftWarp += leftWarp;

        // The compiler picks explode() or explode(int) by each event's delegate type.
        PlayerController.PlayerShot += shoot;
        PlayerController.PlayerDied += explode;

        EnemyBase.EnemyDied += explode;
        // PlayerDied has two handlers here: the explosion sound on sfx1 and stopping the music on
        // bkg1.
        PlayerController.PlayerDied += endgame;

        Collectible.Collected += collect;

        ScoreManager.StartBoost += boosting;

        BossController.BossDied += bossDied;
    }

    /// <summary>
    /// Must remove exactly what OnEnable added, or the static events keep calling into a disabled
    /// or destroyed controller.
    /// </summary>
    private void OnDisable()
    {
        GameManager.StartGame -= startGame;
        GameManager.EnteredWarp -= enterWarp;
        GameManager.LeftWarp -= leftWarp;

        PlayerController.PlayerShot -= shoot;
        PlayerController.PlayerDied -= explode;

        EnemyBase.EnemyDied -= explode;
        PlayerController.PlayerDied -= endgame;

        Collectible.Collected -= collect;

        ScoreManager.StartBoost -= boosting;

        BossController.BossDied -= bossDied;
    }

    private void Start()
    {
        startScreen();
    }
}
