/*
 * Turns this object to face the player every frame, retrying the PlayerController search each
 * frame until one is found and then caching its transform.
 */
using UnityEngine;

public class AimAtPlayer : MonoBehaviour
{
    private Transform player;

    private void Update()
    {
        if (player == null)
        {
            PlayerController p = FindObjectOfType(typeof(PlayerController)) as PlayerController;

            if (p != null)
            {
                player = p.transform;
            }
        }

        if (player != null)
        {
            transform.LookAt(player);
        }
    }
}
