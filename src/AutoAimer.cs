/*
 * Locks a shooter onto the nearest enemy inside this object's trigger volume, showing a reticule
 * on the target and a line from the player to it. OnTriggerEnter picks or replaces the target.
 * Update follows the target while one is set; otherwise it hides the aids and resets the shooter's
 * rotation. OnTriggerExit drops the target when it leaves.
 */
using UnityEngine;

public class AutoAimer : MonoBehaviour
{
    public Transform player;
    public Transform shooter;
    public Transform reticule;
    public LineRenderer aimLine;
    private Collider selected;

    private void select(Collider c)
    {
        selected = c;
        reticule.position = c.transform.position;
        reticule.renderer.enabled = true;
        aimLine.enabled = true;
    }

    private void unselect()
    {
        selected = null;
        reticule.renderer.enabled = false;
        aimLine.enabled = false;
    }

    private void Update()
    {
        if (shooter == null || reticule == null || aimLine == null)
        {
            return;
        }

        // A destroyed target compares equal to null in Unity, so it falls to the else branch and
        // is cleared.
        if (selected != null)
        {
            reticule.position = selected.transform.position;
            shooter.LookAt(selected.transform);
            aimLine.SetPosition(0, player.position);
            aimLine.SetPosition(1, selected.transform.position);

        }
        else
        {
            unselect();
            shooter.rotation = Quaternion.identity;
        }
    }

    private void OnTriggerEnter(Collider c)
    {
        if (!c.CompareTag("Enemy"))
        {
            return;
        }

        // The first enemy in range is taken. A later one replaces it only when strictly closer to
        // this object, compared by squared distance: at 3 and 2 units, 9 > 4, so the newcomer
        // wins.
        if (selected == null)
        {
            select(c);
        }
        else if (
            (selected.transform.position - transform.position).sqrMagnitude
            > (c.transform.position - transform.position).sqrMagnitude)
        {
            select(c);
        }
    }

    private void OnTriggerExit(Collider c)
    {
        if (c == selected)
        {
            unselect();
        }
    }
}
