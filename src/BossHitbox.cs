using UnityEngine;

public class BossHitbox : MonoBehaviour {
    public GameObject explosion;
    /// <summary>
    /// Two player shots destroy one hit zone.
    /// </summary>
    private int health = 2;

    /// <summary>
    /// Live hit zones across all instances: raised in Awake, lowered on death or when the zone is
    /// destroyed without dying. BossController reads zero as killed.
    /// </summary>
    public static int Count = 0;

    private void die()
    {
        Count--;
        Debug.Log(Count);

        if (explosion)
        {
            Instantiate(explosion, transform.position, transform.rotation);
        }

        Destroy(gameObject);
    }

    private void hurt()
    {
        health--;

        if (health == 0)
        {
            die();
        }
    }

    private void Awake()
    {
        Count++;
    }

    private void OnDestroy()
    {
        if (health > 0)
        {
            Count--;
        }
    }

    private void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("PlayerShot"))
        {
            hurt();
        }
    }
}
