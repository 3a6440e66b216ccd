/*
 * At start, places one randomly chosen obstacle prefab at posRight and one at posLeft, copying
 * each anchor's position and rotation.
 */
using UnityEngine;

public class SidewalkObstacleSpawner : MonoBehaviour
{
    [SerializeField]
    private Transform posRight;
    [SerializeField]
    private Transform posLeft;

    [SerializeField]
    private GameObject[] ObstaclePrefabs;
    
    void Start()
    {
        SpawnObstacle(posRight);
        SpawnObstacle(posLeft);
    }

    private void SpawnObstacle(Transform spawnPosition)
    {
        // An empty prefab array or an unassigned anchor logs a warning and skips only that side.
        if (ObstaclePrefabs.Length == 0 || spawnPosition == null)
        {
            Debug.LogWarning("No obstacles");
            return;
        }

        Instantiate(ObstaclePrefabs[Random.Range(0, ObstaclePrefabs.Length)], spawnPosition.position, spawnPosition.rotation);
    }
    
}
