/*
 * Applies a pickup's effects to the player when PickUp is called. Each enabled flag triggers its
 * own effect, so one pickup can combine repair, multiplier and boost. The static player reference
 * is shared by every pickup and set again in each one's Start.
 */
using UnityEngine;

public class OnPickUp : MonoBehaviour
{
    private static Transform player;

    [SerializeField] private bool repair;
    [SerializeField] private bool multiplier;
    [SerializeField] private bool speed;

    private void Start()
    {
        player = GameObject.FindGameObjectsWithTag("Player")[0].transform;

        if (player == null)
        {
            Debug.LogError("Player not found");
        }
    }

    public void PickUp()
    {
        if (repair)
        {
            player.GetComponent<PlayerLife>().CollectibleRepair();
        }

        if (multiplier)
        {
            player.GetComponent<Scorer>().CollectibleIncreaseMultiplier();
        }

        if (speed)
        {
            player.GetComponent<PlayerMovement>().CollectiblePowerBoost();
        }
    }
}
