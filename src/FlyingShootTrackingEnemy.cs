/*
 * A shooting flyer that also eases toward the player's x, y or both each frame while keeping its
 * own z. It keeps looking for a PlayerController until one is found and does nothing before then.
 */
using UnityEngine;

public class FlyingShootTrackingEnemy : FlyingShootingEnemy
{
    private Transform player;

    public bool trackX = true;
    public bool trackY = true;
    public float trackSpeed = 3f;

    /// <summary>
    /// Returns true once a player transform is cached; after that it skips the scene search.
    /// </summary>
    private bool findPlayer()
    {
        if (player != null)
        {
            return true;
        }

        PlayerController p = FindObjectOfType(typeof(PlayerController)) as PlayerController;

        if (p == null)
        {
            return false;
        }

        player = p.transform;
        return true;
    }

    protected void Update()
    {
        if (!findPlayer())
        {
            return;
        }

        float x = transform.position.x;
        float y = transform.position.y;

        if (trackX)
        {
            x = player.position.x;
        }

        if (trackY)
        {
            y = player.position.y;
        }

        // Lerp with trackSpeed × deltaTime covers that fraction of the gap per frame, e.g. 3 / 60
        // = 5% at 60 fps, so the approach slows as the gap shrinks.
        transform.position = Vector3.Lerp(
            transform.position,
            new Vector3(
                x,
                y,
                transform.position.z), trackSpeed * Time.deltaTime);
    }
}
