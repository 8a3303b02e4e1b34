/*
 * Lists props a level block can place at a grid spot.
 */
using UnityEngine;
public enum LvlProp{
	None,
	Coin,
	Hoop,
	Ledge,
	Overhang,
	PineTree,
	Cloud,
	FullSlit,
	Cave,
	Ceiling,
	Floor,
	UNAVAILABLE
}
