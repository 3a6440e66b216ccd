/*
 * Keeps cars coming on the sides whose LevelController direction is true, as the counterpart of
 * TrafficSpawner.OppositePassive. The player's entry into this trigger starts Passive at once and
 * then every 10 s, and the next entry stops it. Passive rebuilds each such side's list from its
 * lane markers, keeping only unobstructed points, then spawns up to half of
 * TrafficSpawner.numberOfCarsToSpawn cars there. Car names share TrafficSpawner's counter.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrafficSpawnerRP : MonoBehaviour
{
    [SerializeField]
    private List<SpawnPos> spawnPositionsRight = new List<SpawnPos>();

    [SerializeField]
    private List<SpawnPos> spawnPositionsLeft = new List<SpawnPos>();
    
    [SerializeField]
    private GameObject[] carPrefabs;

    [SerializeField]
    private float spawnDistancing = 20f;

    private bool disableTrigger = false;


    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // A second player entry cancels the repeating spawn and clears the flag, so a third
            // entry starts it again.
            if (disableTrigger == true)
            {
                CancelInvoke("Passive");
                disableTrigger = false;
                return;
            }

            disableTrigger = true;

            InvokeRepeating("Passive", 0f, 10f);
        }
    }

    private void Passive()
    {
        if(LevelController.rightLaneDirection == true)
        {
            spawnPositionsRight.Clear();
            Transform rightLaneMarkers1 = transform.parent.Find("LaneMarkers1");
            GetSpawnPositions(rightLaneMarkers1, spawnPositionsRight, 1);
            Transform rightLaneMarkers2 = transform.parent.Find("LaneMarkers2");
            GetSpawnPositions(rightLaneMarkers2, spawnPositionsRight, 2);

            // Integer division gives 1 car per side for 2 cars and 2 cars per side for 5.
            for (int i = 0; i < TrafficSpawner.numberOfCarsToSpawn / 2; i++)
            {
                if (spawnPositionsRight.Count <= 0)
                {
                    return;
                }
                SpawnCar(spawnPositionsRight, LevelController.rightLaneDirection);
            }
        }
        if (LevelController.leftLaneDirection == true)
        {
            spawnPositionsLeft.Clear();
            Transform leftLaneMarkers1 = transform.parent.Find("LaneMarkers3");
            GetSpawnPositions(leftLaneMarkers1, spawnPositionsLeft, 3);
            Transform leftLaneMarkers2 = transform.parent.Find("LaneMarkers4");
            GetSpawnPositions(leftLaneMarkers2, spawnPositionsLeft, 4);

            for (int i = 0; i < TrafficSpawner.numberOfCarsToSpawn/2; i++)
            {
                if (spawnPositionsLeft.Count <= 0)
                {
                    return;
                }
                SpawnCar(spawnPositionsLeft, LevelController.leftLaneDirection);
            }
        }

    }

    /// <summary>
    /// Uses the same obstruction test as TrafficSpawner.SpawnPositionObstructed, but applies it
    /// while gathering, so blocked points never enter the list. A block found by the backward ray
    /// skips the forward ray.
    /// </summary>
    private void GetSpawnPositions(Transform laneMarkers, List<SpawnPos> spawnPositions, int lane)
    {
        for (int i = 0; i < laneMarkers.childCount; i++)
        {
            bool add = true;
            Transform posInLane = laneMarkers.GetChild(i);
            RaycastHit hit;
            

            if (Physics.Raycast(posInLane.position, -posInLane.forward, out hit, spawnDistancing))
            {
                if (hit.collider.CompareTag("Traffic") || hit.collider.CompareTag("Player"))
                {
                    add = false;
                }
            }
            if (add == true && Physics.Raycast(posInLane.position, posInLane.forward, out hit, spawnDistancing))
            {
                if (hit.collider.CompareTag("Traffic") || hit.collider.CompareTag("Player"))
                {
                    add = false;
                }
            }



            if(add == true)
            {
                spawnPositions.Add(new SpawnPos(posInLane, lane));
            }
        }
    }

    private void SpawnCar(List<SpawnPos> spawnPositions, bool direction)
    {
        if(spawnPositions.Count <= 0)
        {
            return;
        }

        // Points are already filtered, so the picked one is used without another check. It is then
        // removed so the next car in this pass lands elsewhere.
        int spawnPosIndex = Random.Range(0, spawnPositions.Count);

        GameObject temp = Instantiate(carPrefabs[Random.Range(0, carPrefabs.Length)], spawnPositions[spawnPosIndex].transform.position, Quaternion.identity);
        if (direction == false)
        {
            temp.transform.Rotate(0, 180, 0);
        }
        TrafficSpawner.carsSpawned += 1;
        temp.name += " (" + TrafficSpawner.carsSpawned.ToString() + ")";


        //INCREASE DIFFICULTY
        temp.GetComponent<TrafficCarMovement>().forwardForce += Random.Range(-.2f, .5f);


        temp.GetComponent<TrafficCarMovement>().currentLane = spawnPositions[spawnPosIndex].lane;
        spawnPositions.RemoveAt(spawnPosIndex);
    }
}
