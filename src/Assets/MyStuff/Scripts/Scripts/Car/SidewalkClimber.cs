/*
 * Lifts the parent car by 0.27 when this trigger enters a Sidewalk collider while the car moves
 * sideways toward it fast enough. With side true, the x velocity must be at least 1. With side
 * false, the x velocity must be at most -1. Velocity is sampled in Update, so the check uses the
 * latest frame's value.
 */
using UnityEngine;

public class SidewalkClimber : MonoBehaviour
{
    [SerializeField] private bool side;

    private static float speedToSidewalk = 1;
    private const float climbHeight = 0.27f;

    private float velocityX;

    private void Update()
    {
        velocityX =  transform.parent.GetComponent<Rigidbody>().velocity.x;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Sidewalk"))
        {
            Debug.Log(velocityX);
            if (side)
            {
                if (velocityX >= speedToSidewalk)
                {
                    Vector3 t = transform.parent.position;
                    t.y += climbHeight;
                    transform.parent.position = t;
                }
            }
            else
            {
                if (-velocityX >= speedToSidewalk)
                {
                    Vector3 t = transform.parent.position;
                    t.y += climbHeight;
                    transform.parent.position = t;
                }
            }
        }
    }
}
