/*
 * Lists enemy behaviours; level spawning reads it from each block.
 */
using UnityEngine;

public enum EnemyType {
	None,
	Flying,
	FlyingTrack,
	FlyingShoot,
	FlyingTrackShoot,
	Turret,
	TurretMoving,
	TurretAim
};
