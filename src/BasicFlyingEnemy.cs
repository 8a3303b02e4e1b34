/*
 * Adds movement to EnemyBase: each frame it moves along local z at speed units per second.
 */
using UnityEngine;

public class BasicFlyingEnemy : EnemyBase
{
    public float speed = 1;

    protected void move()
    {
        transform.Translate(0, 0, speed * Time.deltaTime);
    }

    protected void Update()
    {
        move();
    }
}
