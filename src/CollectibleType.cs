/*
 * Names the three kinds of pickup the game tells apart.
 */
using UnityEngine;

public enum CollectibleType {
	coin,
	boost,
	upgrade
};
