/*
 * Clicking this object's collider sets one named integer parameter to the same value on every
 * listed Animator, and in the editor it marks its position and 2D collider bounds.
 */
using UnityEngine;

public class MecanimButton : MonoBehaviour
{
    public Animator[] animator;
    public string int_name;
    public int event_value;

    private void OnMouseDown()
    {
        foreach (Animator anim in animator)
        {
            anim.SetInteger(int_name, event_value);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, 0.1f);
        if (GetComponent<Collider2D>() != null)
        {
            Gizmos.DrawWireCube(this.transform.position, GetComponent<Collider2D>().bounds.size);
        }
    }

}
