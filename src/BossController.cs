/*
 * Drives the boss fight. Start closes the eye, starts a CameraFade and waits seven seconds before
 * launching Routine. Routine cycles outer volleys, inner volleys with the eye open, then an
 * eyeball burst. Update slides the boss toward the player's x and ends the fight in one of two
 * ways: the player comes within kamikazeDist along z, which leaves killed false, or
 * BossHitbox.Count reaches zero, which sets killed to true. Die then announces the outcome through
 * BossDied and opens the eye. Only when killed does it spawn the death explosion and destroy the
 * boss three seconds later.
 */
using UnityEngine;
using System.Collections;

public class BossController : MonoBehaviour
{
    /// <summary>
    /// killed is true when the hitboxes were all destroyed, and false when the player got too
    /// close.
    /// </summary>
    public delegate void BossDiedHandler(bool killed);
    public static event BossDiedHandler BossDied;

    public Transform eyePos;
    public Transform eyeballPos;
    public Transform eyelidT; //Top
    public Transform eyelidB; //Bottom

    public Transform[] outerShooters;
    public Transform[] innerShooters;

    public GameObject laser;
    public GameObject explosion;
    public GameObject deathExplosion;

    private Transform player;
    private bool killed = false;

    private bool dead = false;

    public float shootWait = 0.2f;
    public float kamikazeDist = 15f;
    public float speed = 0.8f;
    public int eyeballLaserLength = 5;
    public float routineWait = 1f;

    /// <summary>
    /// Fires one laser per shooter in array order, pausing that shooter's particles during its
    /// shootWait pause. A volley of n shooters therefore lasts about n × shootWait seconds. Null
    /// entries are skipped with no wait.
    /// </summary>
    private IEnumerator fireAll(Transform[] root)
    {
        Debug.Log("In fireAll");

        foreach(Transform t in root)
        {
            if (t == null)
            {
                continue;
            }

            ParticleSystem p = t.GetComponent<ParticleSystem>();

            if (p != null)
            {
                p.Pause();
            }

            Instantiate(laser, t.position, t.rotation);

            yield return new WaitForSeconds(shootWait);

            if (p != null)
            {
                p.Play();
            }
        }

        yield return true;
    }

    /// <summary>
    /// Fires eyeballLaserLength shots spaced shootWait apart; at the defaults that is 5 shots over
    /// about one second.
    /// </summary>
    private IEnumerator fireEyeball()
    {
        for (int i = 0; i < eyeballLaserLength; i++)
        {
            Instantiate(laser, eyeballPos.position, eyeballPos.rotation);
            yield return new WaitForSeconds(shootWait);
        }

        yield return true;
    }

    private IEnumerator Die()
    {
        // A string StopCoroutine only halts coroutines started by name, which is why Start
        // launches Routine with a string.
        StopCoroutine("Routine");

        if (BossDied != null)
        {
            BossDied(killed);
        }

        openEye();

        // Parented so the explosion follows the boss as it closes on the player and is removed
        // along with it.
        if (deathExplosion != null && killed)
        {
            GameObject g = Instantiate(deathExplosion, transform.position + Vector3.forward * 3F,
                transform.rotation) as GameObject;
            g.transform.parent = transform;
        }

        yield return new WaitForSeconds(3);

        // In the proximity ending the boss is not destroyed here and stays in the scene.
        if (killed)
        {
            Destroy(gameObject);
        }

        yield return true;
    }

    private IEnumerator Routine()
    {
        while (!dead)
        {
            Debug.Log("In while??");
            yield return StartCoroutine(fireAll(outerShooters));
            yield return new WaitForSeconds(routineWait);

            yield return StartCoroutine(fireAll(innerShooters));
            openEye();
            yield return new WaitForSeconds(routineWait);

            yield return StartCoroutine(fireEyeball());
            closeEye();
            yield return new WaitForSeconds(routineWait);

            yield return null;
        }

        yield return true;
    }

    private void playerDied()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The open and closed eyelid poses are fixed local rotations applied instantly.
    /// </summary>
    private void openEye()
    {
        eyelidT.localRotation = Quaternion.Euler(15, 0, 0);
        eyelidB.localRotation = Quaternion.Euler(0, 0, 0);
    }

    private void closeEye()
    {
        eyelidT.localRotation = Quaternion.Euler(54, 0, 0);
        eyelidB.localRotation = Quaternion.Euler(320, 0, 0);
    }

    private void getPlayer()
    {
        if (player != null)
        {
            return;
        }

        // Needs an object named PlayerShip in the scene; once found, it is cached and the search
        // stops.
        player = GameObject.Find("PlayerShip").transform;
    }

    private void OnEnable()
    {
        PlayerController.PlayerDied += playerDied;
    }

    private void OnDisable()
    {
        PlayerController.PlayerDied -= playerDied;
    }

    private IEnumerator Start()
    {
        closeEye();

        CameraFade.StartAlphaFade(new Color(0, 0, 0, 1), true, 2f);
        yield return new WaitForSeconds(7);

        StartCoroutine("Routine");

        yield return true;
    }

    private void Update()
    {
        getPlayer();

        if (player != null)
        {
            // Lerp by speed × deltaTime closes that fraction of the x gap each frame: at 0.8 and
            // 60 fps, about 1.3% per frame.
            transform.position = new Vector3(
                Mathf.Lerp(transform.position.x, player.position.x, speed * Time.deltaTime),
                transform.position.y,
                transform.position.z);
        }

        if (!dead && player != null)
        {
            // Only the z gap counts here; at the default of 15, a player within 15 units along z
            // ends the fight unkilled.
            if (Mathf.Abs(player.position.z - transform.position.z) < kamikazeDist)
            {
                dead = true;
                killed = false;
                StartCoroutine(Die());
            }
        }

        // dead is set before Die starts so neither ending branch can trigger again on later
        // frames.
        if (!dead && BossHitbox.Count <= 0)
        {
            dead = true;
            killed = true;
            StartCoroutine(Die());
        }

        // A killed boss homes on the player's full position at 0.2 units per frame. An unkilled
        // one matches the player's x and y at up to 1 unit per frame while keeping its own z.
        if (dead && killed && player != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, player.position, 0.2f);
        }
        else if (dead && !killed && player != null)
        {
            Vector3 new_Target = new Vector3(player.position.x, player.position.y, transform.position.z);
            transform.position = Vector3.MoveTowards(transform.position, new_Target, 1f);
        }
    }
}
