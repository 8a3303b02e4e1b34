using UnityEngine;

public class Projectile : MonoBehaviour 
{
	public bool isPlayerShot = false;
	
	public float lifeTime = 3.0f;
	
	public float speed = 3.0f;
	
	private void Die()
	{
		Destroy(gameObject);
	}
	
	// Use this for initialization
	void Start () 
	{
		// Called by method name, so renaming Die silently stops the self-destruct.
		Invoke("Die", lifeTime);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Flies along its own forward axis.
		transform.Translate(0.0f, 0.0f, speed * Time.deltaTime, Space.Self);
	}
	
	void OnTriggerEnter(Collider c)
	{
		// Only a projectile not tagged HurtPlayer is removed, and only by an Enemy trigger.
		if(c.name == "autoAim" ||
		   c.name == "Coin" || 
		   c.CompareTag("PlayerShot") ||
		   !c.CompareTag("Enemy") ||
		   collider.CompareTag("HurtPlayer")
		)
		{
			return;
		}
		//boss will execute hurt() on hit, burst projectiles die immediately ok
		Die();
	}
}
