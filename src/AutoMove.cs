/*
 * Turns on per-instance switches that translate and rotate the object at fixed per-second rates in
 * its local space. If destroy is set, it removes the object destroyTime seconds after Start.
 */
using UnityEngine;

public class AutoMove : MonoBehaviour
{
    public bool move = false;
    public bool rotate = false;
    public bool destroy = false;
    public Vector3 moveSpeed = new Vector3(0, 0, 10);
    public Vector3 rotSpeed = new Vector3(0, 0, 100);
    public float destroyTime = 3f;

    private void Die()
    {
        Destroy(gameObject);
    }

    private void Start()
    {
        if (destroy)
        {
            // Invoke finds Die by its name string, so renaming that method would silently stop the
            // timed destroy.
            Invoke("Die", destroyTime);
        }
    }

    private void Update()
    {
        if (move)
        {
            transform.Translate(moveSpeed * Time.deltaTime);
        }

        if (rotate)
        {
            transform.Rotate(rotSpeed * Time.deltaTime);
        }
    }
}
