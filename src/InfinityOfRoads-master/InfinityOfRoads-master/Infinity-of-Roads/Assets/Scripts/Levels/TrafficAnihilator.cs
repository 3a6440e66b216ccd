/*
 * Destroys any Traffic-tagged object that physically collides with this object.
 */
using UnityEngine;

public class TrafficAnihilator : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Traffic"))
        {
            Destroy(collision.gameObject);
        }
    }
}
