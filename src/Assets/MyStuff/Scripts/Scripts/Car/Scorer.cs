/*
 * Scores forward distance with a multiplier and shows the score and multiplier. Start schedules
 * UpdateScore every 0.1 s and BaseMultiplierDecrease every 2 s. Each tick rebuilds scoreMultiplier
 * from BaseScoreMultiplier, a speed tier and a wrong-lane bonus. PlayerLife and pickups raise the
 * base and recompute at once, and the total is distanceScore plus destructionScore.
 */
using TMPro;
using UnityEngine;

public class Scorer : MonoBehaviour
{
    [SerializeField] private InfoBoard info;

    [Header("Text")]
    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private TextMeshProUGUI multiplierText;

    [Header("Multipliers")]
    [SerializeField] private float wrongLaneMultiplier = 2f;
    /// <summary>
    /// Paired by index with speedMultiplierSpeeds. The scan takes the highest index whose speed is
    /// exceeded, so listing speeds in ascending order makes that the top tier.
    /// </summary>
    [SerializeField] private float[] speedMultipliers;
    [SerializeField] private float[] speedMultiplierSpeeds;
    /// <summary>
    /// The base multiplier is kept only at or above this km/h; below it, the base resets to 1.
    /// </summary>
    [SerializeField] private float streakSpeed;

    [Header("Collectibles")]
    [SerializeField] private float collectibleIncreaseMultiplierAmount = 2f;

    public int distanceScore;
    public int destructionScore;

    public float earningMultiplier = 0.1f;

    public float scoreMultiplier = 1f;
    public float BaseScoreMultiplier = 1f;
    /// <summary>
    /// Furthest z reached so far. Only progress past it scores, so backing up and driving forward
    /// again does not score twice.
    /// </summary>
    private float maxZ;

    private Rigidbody rb;

    public bool isStreakSpeed = false;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();

        maxZ = rb.position.z;

        InvokeRepeating("UpdateScore", 0, 0.1f);
        InvokeRepeating("BaseMultiplierDecrease", 0, 2);

        if (speedMultipliers.Length != speedMultiplierSpeeds.Length)
        {
            Debug.LogError("Speed Multiplier Arrays must have same length");
        }
    }

    private void Update()
    {
    }

    private void UpdateScore()
    {
        UpdateScoreMultiplier();

        if (rb.position.z > maxZ)
        {
            float dist = rb.position.z - maxZ;

            // For example, 3.2 m at x2.5 adds 8. Because of the ceiling, even 0.3 m at x1 adds 1.
            dist *= scoreMultiplier;

            distanceScore += (int)Mathf.Ceil(dist);

            maxZ = rb.position.z;
        }

        UpdateUI();
    }

    public bool IsStreakSpeed()
    {
        if (Mathf.Abs(rb.velocity.z) * 3.6f >= streakSpeed)
        {
            return true;
        }

        return false;
    }

    public void UpdateScoreMultiplier()
    {
        if (!IsStreakSpeed())
        {
            isStreakSpeed = false;
            BaseScoreMultiplier = 1;
        } 
        else
        {
            isStreakSpeed = true;
        }

        if (BaseScoreMultiplier > 10)
        {
            BaseScoreMultiplier = 10;
        }

        // The base is capped at 10 and rounded to one decimal; for example, 3.26 becomes 3.3.
        BaseScoreMultiplier = Mathf.Round(BaseScoreMultiplier * 10) / 10;

        scoreMultiplier = BaseScoreMultiplier;

        float kph = Mathf.Abs(rb.velocity.z) * 3.6f;

        info.speedInfo = null;

        // With speeds {80, 120} and multipliers {1.5, 2}, 130 km/h gives x2 and 100 gives x1.5.
        // Exactly 80 gives nothing, because the comparison is strict.
        for (int i = speedMultiplierSpeeds.Length - 1; i >= 0; i--)
        {
            if (kph > speedMultiplierSpeeds[i])
            {
                scoreMultiplier *= speedMultipliers[i];
                info.speedInfo = "High Speed  x" + speedMultipliers[i].ToString();
                break;
            }
        }

        info.wrongWayInfo = null;

        // The lanes split at x 4.75. When the direction flag for the car's lane is false, the
        // wrong-lane multiplier applies.
        if (!LevelController.leftLaneDirection && rb.position.x < 4.75)
        {
            scoreMultiplier *= wrongLaneMultiplier;
            info.wrongWayInfo = "Wrong way  x" + wrongLaneMultiplier.ToString();
        } 
        else if (!LevelController.rightLaneDirection && rb.position.x >= 4.75)
        {
            scoreMultiplier *= wrongLaneMultiplier;
            info.wrongWayInfo = "Wrong way  x" + wrongLaneMultiplier.ToString();
        }


        // For example, base 2.3 times 1.5 times 2 is 6.9 after rounding.
        scoreMultiplier = Mathf.Round(scoreMultiplier * 10) / 10;
    }

    public void BaseMultiplierDecrease()
    {
        if (BaseScoreMultiplier <= 1) 
        { 
            return;
        }

        // Larger bases decay faster, by 0.4 per 2 s from 7 upward and by 0.1 below 3; decay stops
        // once the base is at or below 1.
        if (BaseScoreMultiplier >= 7)
        {
            BaseScoreMultiplier -= 0.4f;
        }  
        else if (BaseScoreMultiplier >= 5)
        {
            BaseScoreMultiplier -= 0.3f;
        }
        else if (BaseScoreMultiplier >= 3)
        {
            BaseScoreMultiplier -= 0.2f;
        }
        else
        {
            BaseScoreMultiplier -= 0.1f;
        }
    }

    // COLLECTIBLES

    public void CollectibleIncreaseMultiplier()
    {
        // Off streak the pickup does nothing, since UpdateScoreMultiplier would reset the base
        // straight away.
        if (!isStreakSpeed)
        {
            return;
        }

        BaseScoreMultiplier += collectibleIncreaseMultiplierAmount;
        UpdateScoreMultiplier();

        GetComponent<PickUper>().info.AddInfo("Picked up +x" + collectibleIncreaseMultiplierAmount.ToString());
    }

    // Getter

    public int GetScore()
    {
        return distanceScore + destructionScore;
    }

    private void UpdateUI()
    {
        scoreText.text = (distanceScore + destructionScore).ToString();
        multiplierText.text = ("x" + scoreMultiplier.ToString());
        // Gray when off streak, then larger and colored at the 5 and 10 tiers.
        if (!isStreakSpeed)
        {
            multiplierText.color = Color.gray;
            multiplierText.fontSize = 40;
        } 
        else if (scoreMultiplier >= 10)
        {
            multiplierText.color = new Color(0.7843137f, 0f, 0.2745098f);
            multiplierText.fontSize = 50;
        } 
        else if (scoreMultiplier >= 5)
        {
            multiplierText.color = new Color(0, 0.7843137f, 0.7843137f);
            multiplierText.fontSize = 45;
        } 
        else
        {
            multiplierText.color = Color.white;
            multiplierText.fontSize = 40;
        }
    }
}
