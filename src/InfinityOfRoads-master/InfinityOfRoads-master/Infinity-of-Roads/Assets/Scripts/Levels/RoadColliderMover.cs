/*
 * On the player's first entry, pushes every object tagged LevelCollider forward along z by
 * levelLength, so those colliders move ahead with the road.
 */
using UnityEngine;

public class RoadColliderMover : MonoBehaviour
{
    private Transform[] colliders;
    private const float levelLength = 198.5f;
    private bool disableTrigger = false;

    private void Start()
    {
        // The set of colliders is captured once here; objects tagged later are never moved by this
        // instance.
        GameObject[] cols = GameObject.FindGameObjectsWithTag("LevelCollider");
        colliders = new Transform[cols.Length];
        for (int i = 0; i < cols.Length; i++)
        {
            colliders[i] = cols[i].transform;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (disableTrigger == true)
            {
                return;
            }

            disableTrigger = true;
            MoveColliders();
        }
    }

    private void MoveColliders()
    {
        foreach (Transform collider in colliders)
        {
            Vector3 newPosition = collider.position;
            newPosition.z += levelLength;
            collider.position = newPosition;
        }
    }
}
