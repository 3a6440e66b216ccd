/*
 * Tracks the car's durability, turns hits and destroyed objects into damage and score, and drives
 * the durability gauge, bar and smoke effects. Update checks durability every frame. When it
 * reaches zero, DisablePlayer and then GameOverMenu are scheduled with Invoke. A later rise above
 * zero cancels both and restores control. GameOverMenu freezes time, fills the game-over panel
 * from the Scorer, adds the earnings to the Wallet and saves. The Destroy and Scratch methods
 * raise the Scorer's base multiplier before scoring, so the bonus already counts toward the hit
 * that earned it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
 
public class PlayerLife : MonoBehaviour
{
    /// <summary>
    /// Makes sure Die is called only once each time durability drops to zero, so the delayed calls
    /// are not stacked.
    /// </summary>
    private bool died;

    [SerializeField] private int durability;
    /// <summary>
    /// Full durability. It is the denominator for the gauge, bar and smoke ratios and the cap for
    /// repairs.
    /// </summary>
    private int startDurability;

    [SerializeField] private float timeToDisable = 0.5f;
    [SerializeField] private float timeToGameOver = 2f;

    public float damageToTrafficMultiplier = 1f;
    public float damageToObstacleMultiplier = 1f;

    /// <summary>
    /// Amount taken off every hit in dealDamage; smaller hits are ignored.
    /// </summary>
    public int minDamage = 2;

    [Header("GameOver")]
    [SerializeField] private GameObject gameOverMenu;
    [SerializeField] private GameObject gameUI;
    [SerializeField] private TextMeshProUGUI gameOverScoreText;
    [SerializeField] private TextMeshProUGUI gameOverEarnedText;
    [SerializeField] private TextMeshProUGUI gameOverDistanceText;
    [SerializeField] private TextMeshProUGUI gameOverDrivingText;
    [SerializeField] private TextMeshProUGUI gameOverObjectsDestroyedText;
    [SerializeField] private TextMeshProUGUI gameOverTimeText;
    [SerializeField] private AudioSource gameOverSound;

    [Header("Info")]
    [SerializeField] private InfoBoard info;

    [Header("DurabilityUI")]
    [SerializeField] private TextMeshProUGUI durabilityText;
    [SerializeField] private GameObject durabilityBar;
    [SerializeField] private Transform Durabilitymeter;
    private Quaternion initialDurabilitymeter;

    [Header("Sounds")]
    [SerializeField] private AudioSource impact1;
    [SerializeField] private AudioSource impact2;
    [SerializeField] private AudioSource impact3;

    [Header("Particles")]
    [SerializeField] private ParticleSystem smoke1;
    [SerializeField] private ParticleSystem smoke2;

    [Header("Music")]
    [SerializeField] private AudioSource music;

    [Header("Collectibles")]
    [SerializeField] private float collectibleRepairPercent = 0.2f;

    /// <summary>
    /// Incremented by DestroyTraffic and DestroyObstacle but not by scratches, and shown on the
    /// game-over panel.
    /// </summary>
    private int objectsDestroyed;

    public Vector3 currentVelocity;
    public Rigidbody rb;

    private void Start()
    {
        // SetDurability writes both fields, so either Start order with Upgrader ends with
        // durability equal to startDurability.
        startDurability = durability;

        rb = GetComponent<Rigidbody>();

        // Gauge angles are applied relative to this rest rotation.
        initialDurabilitymeter = Durabilitymeter.localRotation;
    }

    private void Update()
    {
        currentVelocity = rb.velocity;

        // Clamping keeps the displayed value and the gauge ratio from going below zero after a
        // large hit.
        if (durability <= 0)
        {
            durability = 0;

            if (!died)
            {
                died = true;
                Die();
            }
        }

        // If durability climbs back above zero before the delayed calls fire, for example through
        // CollectibleRepair, the pending disable and game-over calls are cancelled and control
        // returns.
        if (died && durability > 0)
        {
            UnDisablePlayer();

            CancelInvoke("DisablePlayer");
            CancelInvoke("GameOverMenu");

            died = false;
        }

        UpdateDurabilitymeter();

        UpdateUI();

        UpdateParticles();
    }

    private void Die()
    {
        // With the defaults, control stops 0.5 s after death and the menu appears at 2 s.
        Invoke("DisablePlayer", timeToDisable);
        Invoke("GameOverMenu", timeToGameOver);
    }

    private void GameOverMenu()
    {
        GameObject.FindGameObjectWithTag("Info").GetComponent<InfoBoard>().RemoveAll();

        GetComponent<PlayerMovement>().pauseSound = true;
        GetComponent<EngineSound>().pause = true;
        GetComponent<EngineSound>().PauseSound();
        music.Stop();
        gameOverSound.Play();

        // A time scale of zero freezes physics and Invoke timers while the menu is open.
        Time.timeScale = 0;

        Scorer sc = gameObject.GetComponent<Scorer>();

        gameOverScoreText.text = "Score: " + sc.GetScore().ToString();

        // Earnings are truncated; for example, a score of 1234 with earningMultiplier 0.1 gives
        // 123.
        int earned = (int)(sc.GetScore() * sc.earningMultiplier);
        Wallet.Add(earned);

        gameOverEarnedText.text = "Earned: $" + earned.ToString();
        gameOverDistanceText.text = "Distance score: " + sc.distanceScore.ToString();
        gameOverDrivingText.text = "Dangerous driving score: " + sc.destructionScore.ToString();
        gameOverObjectsDestroyedText.text = "Objects Destroyed: " + objectsDestroyed.ToString();

        float timePlayingF = Time.timeSinceLevelLoad;

        // For example, 125.7 s since the level loaded is shown as 02:05.
        int minutes = Mathf.FloorToInt(timePlayingF / 60);
        int seconds = Mathf.FloorToInt(timePlayingF % 60);

        gameOverTimeText.text = string.Format("Time: {0:00}:{1:00}", minutes, seconds);

        sc.enabled = false;

        // Makes the car kinematic so it no longer responds to physics forces.
        rb.isKinematic = true;

        GameMenuScript.gameOver = true;

        gameUI.SetActive(false);
        gameOverMenu.SetActive(true);

        GameDataSaver.GetMoney();
        GameDataSaver.SaveToJson();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Obstacle") || collision.gameObject.CompareTag("Traffic"))
        {
            // While touching traffic or an obstacle, vertical velocity is set to -1 and x and z
            // are kept, which presses the car downward.
            rb.velocity = new Vector3(rb.velocity.x, -1, rb.velocity.z);
        }
    }
    /// <summary>
    /// Repeats the downward push on every physics step while contact lasts, because
    /// OnCollisionEnter fires only once.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("Obstacle") || collision.gameObject.CompareTag("Traffic"))
        {
            rb.velocity = new Vector3(rb.velocity.x, -1, rb.velocity.z);
        }
    }

    /// <summary>
    /// Adds the two differences; side hits weight Z by 0.1. For example, X 20 and Z 30 give 23 from
    /// the side and 50 head-on. Inputs are used as given, so their signs carry into the result.
    /// </summary>
    public float GetDamage(float speedDifferenceZ, float speedDifferenceX, bool side)
    {
        float damage;

        // When colliding on the side the Z difference counts less
        if (side)
        {
            damage = speedDifferenceX + speedDifferenceZ * 0.1f;
            Debug.Log("DamageSide: " + damage.ToString());
        } 
        else
        {
            damage = speedDifferenceZ + speedDifferenceX;
            Debug.Log("DamageFront: " + damage.ToString());
        }
        
        return damage;
    }

    public void DestroyTraffic(TrafficDestroyer trafficDs)
    {
        Scorer sc = GetComponent<Scorer>();

        float multiInc = trafficDs.destroyMultiplierIncrease;
        // The base is raised before recomputing. Below streak speed, UpdateScoreMultiplier resets
        // the base to 1, so the bonus only lasts at streak speed, and the base is capped at 10.
        sc.BaseScoreMultiplier += multiInc;
        sc.UpdateScoreMultiplier();

        // Rounds up; for example, destroyScore 33 at multiplier 1.5 gives 49.5, which becomes 50.
        int score = (int)Mathf.Ceil(trafficDs.destroyScore * sc.scoreMultiplier);

        sc.destructionScore += score;

        // The "+x" suffix appears only at streak speed, which is when the bonus survived the
        // recompute.
        info.AddInfo("Destroyed traffic  +" + score.ToString() + (sc.isStreakSpeed ? "  +x" + multiInc.ToString() : ""));
        Debug.Log(trafficDs.gameObject.name + " Destroyed traffic  +" + score.ToString() + "  +x" + multiInc.ToString());

        objectsDestroyed++;
    }

    public void ScratchTraffic(TrafficDestroyer trafficDs)
    {
        Scorer sc = GetComponent<Scorer>();

        float multiInc = trafficDs.scratchMultiplierIncrease;
        sc.BaseScoreMultiplier += multiInc;
        sc.UpdateScoreMultiplier();

        // Scratches score the same way as destroys but do not add to objectsDestroyed.
        int score = (int)Mathf.Ceil(trafficDs.scratchScore * sc.scoreMultiplier);

        sc.destructionScore += score;

        info.AddInfo("Scratched traffic  +" + score.ToString() + (sc.isStreakSpeed ? "  +x" + multiInc.ToString() : ""));
        Debug.Log(trafficDs.gameObject.name + " Scratched traffic  +" + score.ToString() + "  +x" + multiInc.ToString());
    }

    public void DestroyObstacle(ObstacleDestroyer obDs)
    {
        Scorer sc = GetComponent<Scorer>();

        float increment = obDs.scoreMultiplierIncrease;
        sc.BaseScoreMultiplier += increment;
        sc.UpdateScoreMultiplier();

        // Unlike traffic, obstacle score is truncated; 33 at 1.5 gives 49.
        int score = (int)(obDs.scoreForDestroy * sc.scoreMultiplier);
        sc.destructionScore += score;
        info.AddInfo("Destroyed obstacle  +" + score.ToString() + (sc.isStreakSpeed ? "  +x" + increment.ToString() : ""));
        Debug.Log(obDs.gameObject.name + " Destroyed obstacle  +" + score.ToString() + "  +x" + increment.ToString());

        objectsDestroyed++;
    }

    private void DisablePlayer()
    {
        GetComponent<PlayerMovement>().enabled = false;
        // Finds the child objects "Car" and "CameraPosition" by name, so renaming them breaks this
        // lookup.
        transform.Find("Car").GetComponent<Tilter>().enabled = false;
        transform.Find("CameraPosition").GetComponent<Tilter>().enabled = false;
    }

    private void UnDisablePlayer()
    {
        GetComponent<PlayerMovement>().enabled = true;
        transform.Find("Car").GetComponent<Tilter>().enabled = true;
        transform.Find("CameraPosition").GetComponent<Tilter>().enabled = true;
    }

    private void UpdateDurabilitymeter()
    {
        if (Durabilitymeter == null)
        {
            Debug.LogWarning("Durabilitymeter is not assigned!");
            return;
        }

        // Full durability gives -100 degrees and zero gives 0; for example, 50 of 100 gives -50.
        float t = (float)durability / startDurability;

        float angle = Mathf.Lerp(0, -100, t);

        Quaternion targetRotation = initialDurabilitymeter * Quaternion.Euler(0, 0, angle);

        // A lerp factor of deltaTime times 10 eases the needle toward its target over several
        // frames.
        Durabilitymeter.localRotation = Quaternion.Lerp(Durabilitymeter.localRotation, targetRotation, Time.deltaTime * 10);
    }

    private void UpdateUI()
    {
        durabilityText.text = durability.ToString();

        float t = (float)durability / startDurability;
        // The bar fill uses the same easing toward the durability ratio.
        durabilityBar.GetComponent<Image>().fillAmount = Mathf.Lerp(durabilityBar.GetComponent<Image>().fillAmount, t, Time.deltaTime * 10);
    }

    private void UpdateParticles()
    {
        float f = (float)durability / startDurability;

        // At or below 10% only smoke2 plays, at or below 30% only smoke1 plays, and above that
        // neither plays; for example, 25 of 100 plays smoke1.
        if (f <= 0.1)
        {
            if (!smoke2.isPlaying)
            {
                smoke2.Play();
            }
            if (smoke1.isPlaying)
            {
                smoke1.Stop();
            }
        }
        else if (f <= 0.3)
        {
            if (!smoke1.isPlaying)
            {
                smoke1.Play();
            }
            if (smoke2.isPlaying)
            {
                smoke2.Stop();
            }
        }
        else
        {
            if (smoke1.isPlaying)
            {
                smoke1.Stop();
            }
            if (smoke2.isPlaying)
            {
                smoke2.Stop();
            }
        }
    }

    public void dealDamage(int damage)
    {
        // With minDamage 2, a hit of 12 removes 10 and plays impact3 because 10 is not above 10. A
        // hit of 1 returns silently. A hit of exactly 2 removes nothing but still plays impact3.
        damage -= minDamage;

        if (damage < 0) 
        {
            return;
        }

        durability -= damage;

        // The sound is chosen from the reduced damage: above 50 plays impact1, 11 to 50 plays
        // impact2, and anything lower plays impact3.
        if (damage > 50)
        {
            impact1.Play();
        } else if (damage > 10)
        {
            impact2.Play();
        } else
        {
            impact3.Play();
        }
    }

    public void CollectibleRepair()
    {
        int repairAmount = (int)(startDurability * collectibleRepairPercent);

        durability += repairAmount;

        // Keeps repairs from pushing durability past its full value.
        if (durability  > startDurability)
        {
            durability = startDurability;
        }

        GetComponent<PickUper>().info.AddInfo("Picked up +" + repairAmount.ToString() + " durability");
    }

    /// <summary>
    /// Sets both fields, so the car starts at full durability with the new maximum.
    /// </summary>
    public void SetDurability(int dur)
    {
        durability = dur;
        startDurability = dur;
    }
}
