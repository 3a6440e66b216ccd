/*
 * Awards a close-overtake bonus when the player leaves this trigger on a traffic car that was
 * never hit: raises Scorer's base multiplier, adds score and posts a line to the InfoBoard.
 */
using UnityEngine;

public class CloseOvertake : MonoBehaviour
{
    static int closeOvertakeScore = 40;
    static float closeOvertakeMultiplierIncrease = 0.2f;
    private static InfoBoard info;

    private void Start()
    {
        info = GameObject.FindGameObjectWithTag("Info").GetComponent<InfoBoard>();
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (transform.parent.GetComponent<TrafficDestroyer>().hit)
                return;

            Scorer scorer = other.GetComponent<Scorer>();
            scorer.BaseScoreMultiplier += closeOvertakeMultiplierIncrease;
            scorer.UpdateScoreMultiplier();
            // Truncates: a scoreMultiplier of 1.5 awards 60, and 1.23 awards 49.
            int score = (int)(closeOvertakeScore * scorer.scoreMultiplier);
            scorer.destructionScore += score;

            // The "+x" multiplier note is shown only when isStreakSpeed is set.
            info.AddInfo("Close Overtake  +" + score + (scorer.isStreakSpeed ? "  +x" + closeOvertakeMultiplierIncrease : ""));
            Debug.Log(transform.parent.name + " Close Overtake  +" + score + "  +x" + closeOvertakeMultiplierIncrease);
        }
    }
}
