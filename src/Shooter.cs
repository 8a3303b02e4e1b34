/*
 * Spawns one copy of a prefab at each listed transform, with its rotation.
 */
using UnityEngine;

public class Shooter : MonoBehaviour {
	public Transform[] positions;
	public GameObject obj;
	
	public void Shoot () {
		for (int i=0; i<positions.Length; i++) {
            Debug.Log("Shoot");
			Instantiate(obj,positions[i].position,positions[i].rotation);
		}
	}
	
}
