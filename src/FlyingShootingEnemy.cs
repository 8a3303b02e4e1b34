/*
 * Turns on shootOnAwake before EnemyBase.Start runs, so shooting starts whatever the inspector
 * says.
 */
using UnityEngine;

public class FlyingShootingEnemy : BasicFlyingEnemy
{
    protected void Start()
    {
        shootOnAwake = true;
        base.Start();
    }
}
