/*
 * Destroys this object's parent once the player leaves this trigger.
 */
using UnityEngine;

public class LevelDestructor : MonoBehaviour
{
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            Destroy(transform.parent.gameObject);
        }
    }
}
