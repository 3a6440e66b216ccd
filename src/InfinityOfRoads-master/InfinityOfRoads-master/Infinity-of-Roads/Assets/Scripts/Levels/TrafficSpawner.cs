/*
 * Populates one road piece with traffic. On the player's first entry into this trigger, it gathers
 * the lane marker children into a right list (lanes 1-2) and a left list (lanes 3-4). It then
 * draws a possible collectible, the obstacles and the cars from those lists, and each spawn
 * consumes its point. From 10 s later, OppositePassive refills and spawns cars every 10 s on sides
 * whose LevelController direction is false, until Update sees the player more than 200 units past
 * this spawner. The static counters and numberOfCarsToSpawn are shared with Infinitor,
 * LevelController and TrafficSpawnerRP.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a spawn point with the lane number (1 to 4) that is copied onto each car spawned there.
/// </summary>
public class SpawnPos
{
    public Transform transform;
    public int lane;

    public SpawnPos(Transform transform, int lane)
    {
        this.transform = transform;
        this.lane = lane;
    }
}

public class TrafficSpawner : MonoBehaviour
{
    [SerializeField]
    private List<SpawnPos> spawnPositionsRight = new List<SpawnPos>();

    [SerializeField]
    private List<SpawnPos> spawnPositionsLeft = new List<SpawnPos>();

    [SerializeField]
    private GameObject[] carPrefabs;

    [SerializeField]
    private GameObject[] obstaclePrefabs;

    [SerializeField]
    private GameObject[] collectiblePrefabs;


    [SerializeField]
    private float spawnDistancing = 20f;




    /// <summary>
    /// Shared by all spawners; each Start overwrites it with the x positions of its own road's
    /// LaneMarkers1 to 4, with index 0 holding lane 1.
    /// </summary>
    public static float[] laneXpos;

    /// <summary>
    /// Raised by Infinitor as levels pass and set back to 2 by LevelController.StaticReset.
    /// </summary>
    public static int numberOfCarsToSpawn = 2;
    public static int numberOfObstaclesToSpawn = 1;
    public static float chanceOfCollectible = .4f;


    private bool disableTrigger = false;
    private Transform player;
    /// <summary>
    /// Running totals that number the names of spawned objects; StaticReset zeroes them.
    /// </summary>
    public static int carsSpawned = 0;
    public static int obstaclesSpawned = 0;
    public static int collectiblesSpawned = 0;

    private void Start()
    {
        laneXpos = new float[4];
        for (int i = 1; i < 5; i++)
        {
            // If the parent has no child with this name, Find returns null and reading position
            // throws.
            laneXpos[i-1] = transform.parent.Find("LaneMarkers" + i.ToString()).position.x;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (disableTrigger == true)
            {
                return;
            }

            disableTrigger = true;
            // Kept so that Update can stop the repeating spawn once the player is far ahead.
            player = other.gameObject.transform;


            // Lanes 1-2 fill the right list and lanes 3-4 fill the left. The collectible, obstacle
            // and car spawns below all draw from these lists, so a point used by one is not reused
            // by another.
            Transform rightLaneMarkers1 = transform.parent.Find("LaneMarkers1");
            GetSpawnPositions(rightLaneMarkers1, spawnPositionsRight, 1);
            Transform rightLaneMarkers2 = transform.parent.Find("LaneMarkers2");
            GetSpawnPositions(rightLaneMarkers2, spawnPositionsRight, 2);
            Transform leftLaneMarkers1 = transform.parent.Find("LaneMarkers3");
            GetSpawnPositions(leftLaneMarkers1, spawnPositionsLeft, 3);
            Transform leftLaneMarkers2 = transform.parent.Find("LaneMarkers4");
            GetSpawnPositions(leftLaneMarkers2, spawnPositionsLeft, 4);


            // Random.Range(0f, 1f) < 0.4 gives about a 40% chance. The int Range(0, 2) returns 0
            // or 1, so the right side is picked half the time when it has points; otherwise the
            // code falls back to whichever side still has any.
            if (Random.Range(0f, 1f) < chanceOfCollectible)
            {
                if (Random.Range(0, 2) == 1 && spawnPositionsRight.Count > 0)
                {
                    SpawnCollectible(spawnPositionsRight);
                }
                    
                else if (spawnPositionsLeft.Count > 0)
                {
                    SpawnCollectible(spawnPositionsLeft);
                }  
                else if (spawnPositionsRight.Count > 0)
                {
                    SpawnCollectible(spawnPositionsRight);
                }
            }

            // Each attempt removes one point whether or not it was blocked, and the loop stops
            // early once both lists are empty.
            for (int i = 0; i < numberOfObstaclesToSpawn; i++)
            {
                if (Random.Range(0, 2) == 1 && spawnPositionsRight.Count > 0)
                {
                    SpawnObstacle(spawnPositionsRight, LevelController.rightLaneDirection);
                }
                else if (spawnPositionsLeft.Count > 0)
                {
                    SpawnObstacle(spawnPositionsLeft, LevelController.leftLaneDirection);
                }
                else if (spawnPositionsRight.Count > 0)
                {
                    SpawnObstacle(spawnPositionsRight, LevelController.rightLaneDirection);
                }
                else
                {
                    break;
                }
            }

            // Even i prefer the right side and odd i the left, so with 4 cars, i = 0 and 2 try
            // right while i = 1 and 3 try left. Blocked points are dropped without a retry, so
            // fewer cars than numberOfCarsToSpawn can appear.
            for (int i = 0; i < numberOfCarsToSpawn; i++)
            {
                if (i % 2 == 0 && spawnPositionsRight.Count > 0)
                {
                    SpawnCar(spawnPositionsRight, LevelController.rightLaneDirection);
                }
                else if (spawnPositionsLeft.Count > 0)
                {
                    SpawnCar(spawnPositionsLeft, LevelController.leftLaneDirection);
                }
                else if (spawnPositionsRight.Count > 0)
                {
                    SpawnCar(spawnPositionsRight, LevelController.rightLaneDirection);
                }
                else
                {
                    break;
                }
            }
            // The first call comes 10 s after entry, then one every 10 s, until Update cancels it.
            InvokeRepeating("OppositePassive", 10f, 10f);
        }
    }

    private void Update()
    {
        if (player != null)
        {
            // Clearing player makes this cancel run only once.
            if (player.position.z > (transform.position.z + 200f))
            {
                player = null;
                CancelInvoke("OppositePassive");
            }
        }
    }

    private void GetSpawnPositions(Transform laneMarkers, List<SpawnPos> spawnPositions, int lane)
    {
        for (int i = 0; i < laneMarkers.childCount; i++)
        {
            Transform posInLane = laneMarkers.GetChild(i);
            spawnPositions.Add(new SpawnPos(posInLane, lane));
        }
    }

    /// <summary>
    /// A point counts as blocked when the first collider hit within spawnDistancing, looking
    /// backward and then forward along its forward axis, is tagged Traffic or Player. A nearer
    /// collider with any other tag hides whatever lies behind it, so that case counts as clear. A
    /// block found by the backward ray skips the forward ray.
    /// </summary>
    private bool SpawnPositionObstructed(Transform spawnPosition)
    {
        bool ret = false;

        RaycastHit hit;

        if (Physics.Raycast(spawnPosition.position, -spawnPosition.forward, out hit, spawnDistancing))
        {
            if (hit.collider.CompareTag("Traffic") || hit.collider.CompareTag("Player"))
            {
                ret = true;
            }

        }               
        if (!ret && Physics.Raycast(spawnPosition.position, spawnPosition.forward, out hit, spawnDistancing))
        {
            if (hit.collider.CompareTag("Traffic") || hit.collider.CompareTag("Player"))
            {
                ret = true;
            }

        }

        return ret;

    }

    private void SpawnCar(List<SpawnPos> spawnPositions, bool direction)
    {
        if (spawnPositions.Count <= 0)
        {
            return;
        }
        int spawnPosIndex = Random.Range(0, spawnPositions.Count);
        // A blocked point is removed so that later picks cannot choose it, and this attempt spawns
        // nothing.
        if (SpawnPositionObstructed(spawnPositions[spawnPosIndex].transform))
        {
            spawnPositions.RemoveAt(spawnPosIndex);
            return;
        }


        GameObject temp = Instantiate(carPrefabs[Random.Range(0, carPrefabs.Length)], spawnPositions[spawnPosIndex].transform.position, Quaternion.identity);

        carsSpawned += 1;
        temp.name += " (" + carsSpawned.ToString() + ")";
        // Direction false turns the car 180 degrees about y so it faces the other way.
        if (direction == false)
        {
            temp.transform.Rotate(0, 180, 0);
        }

        //INCREASE DIFFICULTY
        temp.GetComponent<TrafficCarMovement>().forwardForce += Random.Range(-.2f, .5f);

        // The forwardForce above gets a random offset in [-0.2, 0.5]. The point's lane is copied
        // to the car before the point is removed.
        temp.GetComponent<TrafficCarMovement>().currentLane = spawnPositions[spawnPosIndex].lane;
        spawnPositions.RemoveAt(spawnPosIndex);
    }

    private void SpawnObstacle(List<SpawnPos> spawnPositions, bool direction)
    {
        if (spawnPositions.Count <= 0)
        {
            return;
        }
        int spawnPosIndex = Random.Range(0, spawnPositions.Count);
        if (SpawnPositionObstructed(spawnPositions[spawnPosIndex].transform))
        {
            spawnPositions.RemoveAt(spawnPosIndex);
            return;
        }

        GameObject temp = Instantiate(obstaclePrefabs[Random.Range(0, obstaclePrefabs.Length)], spawnPositions[spawnPosIndex].transform.position, Quaternion.identity);
        obstaclesSpawned += 1;
        temp.name += " (" + obstaclesSpawned.ToString() + ")";
        if (direction == false)
        {
            temp.transform.Rotate(0, 180, 0);
        }
        spawnPositions.RemoveAt(spawnPosIndex);

    }

    /// <summary>
    /// Unlike cars and obstacles, collectibles skip the obstruction check.
    /// </summary>
    private void SpawnCollectible(List<SpawnPos> spawnPositions)
    {
        if(spawnPositions.Count <= 0)
        {
            return;
        }
        int spawnPosIndex = Random.Range(0, spawnPositions.Count);
        GameObject temp = Instantiate(collectiblePrefabs[Random.Range(0, collectiblePrefabs.Length)], spawnPositions[spawnPosIndex].transform.position, Quaternion.identity);
        collectiblesSpawned += 1;
        temp.name += " (" + collectiblesSpawned.ToString() + ")";
        spawnPositions.RemoveAt(spawnPosIndex);
    }


    /// <summary>
    /// Acts only on sides whose direction flag is false. Each call rebuilds that side's list from
    /// its markers and spawns numberOfCarsToSpawn/2 cars there. Integer division means 2 gives 1
    /// car and 5 gives 2. TrafficSpawnerRP.Passive covers the sides whose flag is true.
    /// </summary>
    private void OppositePassive()
    {
        if (LevelController.rightLaneDirection == false)
        {
            spawnPositionsRight.Clear();
            Transform rightLaneMarkers1 = transform.parent.Find("LaneMarkers1");
            GetSpawnPositions(rightLaneMarkers1, spawnPositionsRight, 1);
            Transform rightLaneMarkers2 = transform.parent.Find("LaneMarkers2");
            GetSpawnPositions(rightLaneMarkers2, spawnPositionsRight, 2);

            for (int i = 0; i < numberOfCarsToSpawn/2; i++)
            {
                if (spawnPositionsRight.Count <= 0)
                {
                    return;
                }
                SpawnCar(spawnPositionsRight, LevelController.rightLaneDirection);
            }
        }
        if (LevelController.leftLaneDirection == false)
        {
            spawnPositionsLeft.Clear();
            Transform leftLaneMarkers1 = transform.parent.Find("LaneMarkers3");
            GetSpawnPositions(leftLaneMarkers1, spawnPositionsLeft, 3);
            Transform leftLaneMarkers2 = transform.parent.Find("LaneMarkers4");
            GetSpawnPositions(leftLaneMarkers2, spawnPositionsLeft, 4);

            for (int i = 0; i < numberOfCarsToSpawn/2; i++)
            {
                if (spawnPositionsLeft.Count <= 0)
                {
                    return;
                }
                SpawnCar(spawnPositionsLeft, LevelController.leftLaneDirection);
            }
        }

    }
}
