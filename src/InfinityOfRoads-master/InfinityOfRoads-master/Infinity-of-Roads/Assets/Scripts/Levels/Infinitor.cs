/*
 * Extends the road as the player advances. On the player's first entry into this trigger, it bumps
 * the shared level number, spawns the next road piece at roadPosition and names it after that
 * level. Every sixth level it also raises the per-road car count.
 */
using UnityEngine;

public class Infinitor : MonoBehaviour
{
    [SerializeField]
    private Transform roadPosition;
    [SerializeField]
    private GameObject road;
    /// <summary>
    /// Makes the trigger one-shot per instance, so a player collider re-entering or touching it
    /// again cannot spawn a second road piece.
    /// </summary>
    private bool disableTrigger = false;


    private static int moreTrafficEvery = 6;
    private static int maxTraffic = 12;


    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (disableTrigger == true)
            {
                return;
            }

            disableTrigger = true;
            LevelController.level += 1;
            GameObject currentRoad = Instantiate(road, roadPosition.position, Quaternion.identity);
            currentRoad.name = "Level" + LevelController.level.ToString();

            // Starting from the reset value of 2, levels 6, 12, 18, 24 and 30 raise the count to
            // 4, 6, 8, 10 and 12; after that the cap holds it at 12.
            if (LevelController.level % moreTrafficEvery == 0 && TrafficSpawner.numberOfCarsToSpawn < maxTraffic)
            {
                TrafficSpawner.numberOfCarsToSpawn += 2;
            }
        }
    }
}
