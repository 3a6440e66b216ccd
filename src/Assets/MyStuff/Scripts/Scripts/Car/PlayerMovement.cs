/*
 * Simulates forward drive, braking, steering and an automatic gearbox on a Rigidbody, and updates
 * the speed text, gear text and dashboard dials. FixedUpdate first derives km/h and RPM from z
 * velocity and the current gear ratio. It then applies steering, reverse switching, throttle or
 * brake, and gear changes in that order, so every step uses this tick's RPM. Every shift or
 * reverse toggle goes through GearChange. GearChange sets neutral, which blocks throttle, for
 * NeutralDuration and blocks further shifts for ShiftCooldown. Update only handles UI and the
 * braking sound.
 */
using TMPro;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [Header("Text")]
    [SerializeField] private TextMeshProUGUI speedText;
    [SerializeField] private TextMeshProUGUI gearText;

    [Header("Sounds")]
    [SerializeField] private AudioSource brakingSound;
    [SerializeField] private AudioSource gearshiftSound;

    [Header("Car Properties")]
    [SerializeField] private float[] gearRatios = { 1.0f, 2.0f, 3.0f, 4.0f };
    [SerializeField] private float reverseGear = 1.0f;
    [SerializeField] private int maxRPM = 7000;
    [SerializeField] private int minRPM = 1000;
    [SerializeField] private float NeutralDuration = 0.5f;
    [SerializeField] private float ShiftCooldown = 1.0f;
    [SerializeField] private float UpdateSpeedCooldown = 0.5f;

    public float Power = 50f;
    public float brakingPower = 50f;
    public float handling = 50f;
    [SerializeField] private float handlingAcceleration = 10f;
    [SerializeField] private float handlingDrag = 2f;

    [Header("Dashboard")]
    [SerializeField] private Transform Speedometer;
    private Quaternion initialSpeedometer;
    [SerializeField] private Transform RPMmeter;
    private Quaternion initialRPMmeter;

    [SerializeField] private float accelerationDrag = 0.5f;
    [SerializeField] private float normalDrag = 0.2f;

    [Header("Collectibles")]
    [SerializeField] private float collectibleBoostAmount = 0.2f;
    [SerializeField] private float collectibleBoostDuration = 10f;

    /// <summary>
    /// Fraction added to Power while a boost is active; 0.2 gives 20% more throttle force.
    /// </summary>
    private float powerBoost;

    public float speed;
    public bool neutral = false;
    public bool braking = false;
    public bool reverse = false;
    public bool accelerating = false;

    private bool canShift = true;
    private bool updateSpeedUI = true;
    /// <summary>
    /// Index into gearRatios; the UI shows it as gear + 1.
    /// </summary>
    private int gear = 0;
    public float RPM;

    private Rigidbody rb;

    public bool pauseSound = false;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.freezeRotation = true;

        speedText.text = "0";
        
        initialSpeedometer = Speedometer.localRotation;
        initialRPMmeter = RPMmeter.localRotation;

        RPM = 0;
    }

    private void Update()
    {
        UpdateUI();
        UpdateDashboard();
        BrakingSound();
    }

    private void FixedUpdate()
    {
        // Converts m/s to km/h and drops the sign, so speed is the same forward and backward.
        speed = Mathf.Abs(rb.velocity.z) * 3.6f;

        if (!reverse)
        {
            // For example, with ratio 10 and minRPM 1000, 60 km/h gives 60 / 10 * 1000 + 1000 =
            // 7000 RPM.
            RPM = (speed / gearRatios[gear]) * 1000f + minRPM;
        }
        else
        {
            RPM = (speed / reverseGear) * 1000f + minRPM;
        }

        HorizontalInput();
        ReverseCheck();
        Acceleration();
        UpdateGear();
    }

    private void HorizontalInput()
    {
        float horizontal = Input.GetAxisRaw("Horizontal");

        if (horizontal != 0f)
        {
            // The sideways velocity change scales with forward speed, capped at 100, so a car at z
            // velocity 0 gets no steering push.
            rb.AddForce(new Vector3(horizontal * Mathf.Clamp(Mathf.Abs(rb.velocity.z), 0, 100) * 1f * handling * handlingAcceleration * Time.fixedDeltaTime, 0, 0), ForceMode.VelocityChange);
        } 
        else
        {
            if (Mathf.Abs(rb.velocity.x) > 0.1f)
            {
                // With no input, x velocity is pushed toward zero by handlingDrag * 100 * dt per
                // step; drift below 0.1 is left alone.
                rb.AddForce(new Vector3(handlingDrag * -Mathf.Sign(rb.velocity.x) * 100f * Time.fixedDeltaTime, 0, 0), ForceMode.VelocityChange);
            }
        }

        // Caps sideways speed at handling in either direction.
        if (Mathf.Abs(rb.velocity.x) > handling)
        {
            rb.velocity = new Vector3(Mathf.Sign(rb.velocity.x) * handling, rb.velocity.y, rb.velocity.z);
        }
    }

    private void ReverseCheck()
    {
        float vertical = Input.GetAxisRaw("Vertical");

        // Reverse starts only when the car is nearly stopped or rolling back with down input held,
        // and it leaves only with up input. canShift stops it from toggling again during the
        // cooldown.
        if (rb.velocity.z < 0.1f && vertical < 0f && canShift && !reverse)
        {
            reverse = true;
            GearChange();
            Debug.Log("Reverse");
        }
        else if (rb.velocity.z > -0.1f && vertical > 0f && canShift && reverse)
        {
            reverse = false;
            GearChange();
            Debug.Log("No Reverse");
        }
    }

    private void Acceleration()
    {
        float vertical = Input.GetAxisRaw("Vertical");

        accelerating = false;
        braking = false;

        if (vertical != 0)
        {
            if (neutral)
            {
                // In neutral the lower drag applies even while input is held, so the car coasts.
                rb.drag = normalDrag;
            }
            else
            {
                rb.drag = accelerationDrag;
            }

            // Input against the current motion counts as braking and uses brakingPower instead of
            // Power.
            if ((rb.velocity.z > 0f && vertical < 0f) || (rb.velocity.z < 0f && vertical > 0f))
            {
                braking = true;

                float accelerationForce = vertical * brakingPower * 10f * Time.fixedDeltaTime;
                rb.AddForce(new Vector3(0, 0, accelerationForce), ForceMode.VelocityChange);
            } 
            else if (!neutral && RPM <= maxRPM && ((vertical > 0f && !reverse) || (vertical < 0f && reverse && !neutral && RPM <= maxRPM)))
            {
                accelerating = true;

                // For example, Power 100, boost 0.2, full input and a 0.02 s step give a velocity
                // change of 120 * 10 * 0.02 = 24.
                float accelerationForce = vertical * (Power + Power * powerBoost) * 10f * Time.fixedDeltaTime;
                rb.AddForce(new Vector3(0, 0, accelerationForce), ForceMode.VelocityChange);
            }
        } else
        {
            rb.drag = normalDrag;
        }
    }

    private void UpdateGear()
    {
        if (!canShift)
        {
            return;
        }

        // Gears hold while reversing, since reverse uses reverseGear.
        if (reverse)
        {
            return;
        }

        // Upshifts within 100 RPM of maxRPM and downshifts only when the lower gear would run at
        // or below maxRPM - 500. For example, with ratios 5 and 10 at 25 km/h, the lower gear
        // gives 6000, which is at most 6500, so it downshifts.
        if (gear < gearRatios.Length - 1 && RPM >= maxRPM - 100)
        {
            gear++;
            GearChange();
        }
        else if (gear > 0 && ((speed / gearRatios[gear - 1]) * 1000f + minRPM) <= maxRPM - 500)
        {
            gear--;
            GearChange();
        }
    }

    private void GearChange()
    {
        gearshiftSound.Play();

        neutral = true;
        // The neutral window blocks throttle in Acceleration, and ResetShift later allows the next
        // change.
        Invoke("ResetNeutral", NeutralDuration);
            
        canShift = false;
        Invoke("ResetShift", ShiftCooldown);
    }

    private void ResetNeutral()
    {
        neutral = false;
    }

    private void ResetShift()
    {
        canShift = true;
    }

    private void UpdateUI()
    {
        string gearTextValue = "";
        // The later assignments make N override R, and R override the gear number.
        gearTextValue += (gear + 1).ToString();

        if (reverse)
        {
            gearTextValue = "R";
        }

        if (neutral)
        {
            gearTextValue = "N";
        }

        gearText.text = gearTextValue;

        // The gear text updates every frame; the speed text updates at most once per
        // UpdateSpeedCooldown.
        if (!updateSpeedUI)
        {
            return;
        }

        speedText.text = ((int)speed).ToString();

        updateSpeedUI = false;
        
        Invoke("ResetUpdateSpeed", UpdateSpeedCooldown);
    }
    
    private void UpdateDashboard()
    {
        // Calculate the rotation angle based on the speed
        float angle = speed / (Power * 0.01f);
        // At Power 100 the speedometer turns 1 degree per km/h, and at 200 it turns 0.5. The RPM
        // dial turns 1 degree per 30 RPM, so 6000 RPM gives 200 degrees.
        float RPMangle = RPM / 30f;

        // Create a target rotation
        Quaternion targetRotation = initialSpeedometer * Quaternion.Euler(0, 0, -angle);

        // Lerp the rotation towards the target
        Speedometer.localRotation = Quaternion.Lerp(Speedometer.localRotation, targetRotation, Time.deltaTime * 40);

        targetRotation = initialRPMmeter * Quaternion.Euler(0, 0, -RPMangle);

        RPMmeter.localRotation = Quaternion.Lerp(RPMmeter.localRotation, targetRotation, Time.deltaTime * 10);
    }

    private void ResetUpdateSpeed()
    {
        updateSpeedUI = true;
    }

    private void BrakingSound()
    {
        // PlayerLife sets pauseSound at game over; the sound is paused rather than stopped.
        if (pauseSound)
        {
            if (brakingSound.isPlaying)
            {
                brakingSound.Pause();
            }
            return;
        }

        // Braking below 5 km/h makes no sound.
        if (braking && speed > 5f)
        {
            if (!brakingSound.isPlaying)
            {
                brakingSound.Play();
            }
        } 
        else
        {
            if (brakingSound.isPlaying)
            {
                brakingSound.Stop();
            }
        }
    }

    // Collectibles

    public void CollectiblePowerBoost()
    {
        powerBoost = collectibleBoostAmount;

        // Picking up another boost restarts the 10 s timer; the amount is replaced, not added.
        CancelInvoke("ResetBoost");
        Invoke("ResetBoost", collectibleBoostDuration);

        GetComponent<PickUper>().info.AddInfo("Picked up speed boost");
    }

    private void ResetBoost()
    {
        powerBoost = 0f;
    }

    public void SetPower(float power)
    {
        Power = power;

        // Scales the current ratios in place, so each call multiplies them again. For example,
        // Power 120 turns ratio 5 into 6, and that gear then reaches 7000 RPM at 36 km/h instead
        // of 30.
        for (int i = 0; i < gearRatios.Length; i++)
        {
            gearRatios[i] *= Power / 100;
        }
    }
}
