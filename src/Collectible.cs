/*
 * A pickup that reacts to an object tagged Player: it raises Collected with its type, shakes its
 * scale through Tweenable and destroys itself 0.11 seconds later.
 */
using UnityEngine;
using System.Collections;

public class Collectible : Tweenable
{
    public delegate void CollectionHandler(CollectibleType c);
    public static event CollectionHandler Collected;

    public CollectibleType type;

    private IEnumerator die()
    {
        if (Collected != null)
        {
            Collected(type);
        }

        Shake(3f, GoShakeType.Scale);

        yield return new WaitForSeconds(0.11f);

        Destroy(gameObject);

        yield return true;
    }

    private void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("Player"))
        {
            StartCoroutine(die());
        }
    }
}
