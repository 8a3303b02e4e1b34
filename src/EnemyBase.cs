/*
 * Shared base for enemies, covering shooting, death and cleanup. With shootOnAwake set, Start
 * launches Shoot, which restarts itself while shootRepeating is true. Any collision, or a trigger
 * tagged PlayerShot, runs Die. Die raises EnemyDied with pointValue, spawns the explosion and
 * destroys the object. Every instance also destroys itself when PlayerDied fires, without raising
 * EnemyDied.
 */
using UnityEngine;
using System.Collections;

public abstract class EnemyBase : Tweenable
{
    public delegate void EnemyShotHandler();
    public static event EnemyShotHandler EnemyShot;

    public delegate void EnemyDiedHandler(int points);
    public static event EnemyDiedHandler EnemyDied;

    protected bool shootRepeating = true;
    protected float shootWait = 0.4f;

    private bool canShoot = true;
    private bool firstShot = true;

    public Transform[] shooters;
    public GameObject projectile;
    public GameObject explosion;
    public bool shootOnAwake = false;
    public int pointValue = 100;

    /// <summary>
    /// The first pass fires nothing and only waits, so the first volley comes shootWait after
    /// Start. Each later pass fires from every non-null shooter, then waits shootWait twice, giving
    /// 0.8 s between volleys at the default 0.4.
    /// </summary>
    private IEnumerator Shoot()
    {
        if (canShoot && projectile != null && !firstShot)
        {
            canShoot = false;

            foreach (Transform t in shooters)
            {
                if (t != null)
                {
                    GameObject g = Instantiate(projectile, t.position, t.rotation) as GameObject;
                    // Projectiles are parented to the enemy, so they move with it and are
                    // destroyed along with it.
                    g.transform.parent = transform;
                }
            }

            yield return new WaitForSeconds(shootWait);

            canShoot = true;
        }

        yield return new WaitForSeconds(shootWait);
        firstShot = false;

        if (shootRepeating)
        {
            // Each pass starts a fresh coroutine instead of looping, so setting shootRepeating
            // false stops shooting after the current pass.
            StartCoroutine(Shoot());
        }

        yield return true;
    }

    protected IEnumerator Die()
    {
        if (EnemyDied != null)
        {
            EnemyDied(pointValue);
        }

        Instantiate(explosion, transform.position, transform.rotation);
        Destroy(gameObject);
        yield return true;
    }

    private void playerDied()
    {
        Destroy(gameObject);
    }

    private void OnEnable()
    {
        PlayerController.PlayerDied += playerDied;
    }

    private void OnDisable()
    {
        PlayerController.PlayerDied -= playerDied;
    }

    protected void Start()
    {
        if (shootOnAwake)
        {
            StartCoroutine(Shoot());
        }
    }

    protected void OnCollisionEnter()
    {
        StartCoroutine(Die());
    }

    protected void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("PlayerShot"))
        {
            StartCoroutine(Die());
        }
    }
}
