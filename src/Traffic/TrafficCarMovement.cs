/*
 * Drives an AI traffic car with physics forces: FixedUpdate pushes it forward and slides it
 * sideways toward the x position of its current lane, while Update casts rays ahead to slow down,
 * match the leading car's force or schedule a lane change. ChangeLane only edits currentLane after
 * checking that the target lane is clear, and the physics step then does the steering and blinker
 * lights. Timed Invoke calls and the flags changeLaneInvoked, canChangeLane and
 * canRandomLaneChange keep each kind of lane change from being queued twice. Lanes are numbered 1
 * to 4 and index TrafficSpawner.laneXpos at lane minus one.
 */
using UnityEngine;

public class TrafficCarMovement : MonoBehaviour
{
    Rigidbody rb;
    public float forwardForce = 1f;
    float startForwardForce;
    /// <summary>
    /// True when the car faces +z; false only when Start reads a yaw of exactly 180 degrees.
    /// </summary>
    public bool direction;
    Quaternion startRotation;
    /// <summary>
    /// One-based lane index; FixedUpdate reads laneXpos[currentLane - 1], so it must stay between 1
    /// and 4.
    /// </summary>
    public int currentLane;
    /// <summary>
    /// Set while a ChangeLane call is pending, so a blocked car schedules only one at a time.
    /// </summary>
    bool changeLaneInvoked = false;
    /// <summary>
    /// Cleared after every ChangeLane attempt and restored by ResetChangeLane after 10 s on success
    /// or 1 s on failure.
    /// </summary>
    bool canChangeLane = true;
    bool canRandomLaneChange = true;
    bool braking;

    [SerializeField] GameObject frontLights;
    [SerializeField] GameObject rearLights;
    [SerializeField] Light[] brakeLights;
    [SerializeField] Light[] rightBlinkers;
    [SerializeField] Light[] leftBlinkers;

    static float changeLaneCooldown = 10f;
    static float laneChangeRaycastDistance = 20f;
    static float laneChangeSpeed = 100f;
    static float distancing = 15f;
    static float randomLaneChangeChance = 0.01f;

    void Start()
    {
        startForwardForce = forwardForce;
        rb = GetComponent<Rigidbody>();
        Vector3 currentRotation = transform.rotation.eulerAngles;
        // Exact float comparison: any other yaw, such as 179.9, counts as facing +z.
        direction = currentRotation.y == 180f ? false : true;

        // Hides frontLights for cars facing +z and rearLights for cars facing -z.
        if (direction)
        {
            frontLights.SetActive(false);
        }
        else
        {
            rearLights.SetActive(false);
        }

        startRotation = transform.rotation;
    }

    private void Update()
    {
        // destroy if fell off
        if (rb.position.y < -1 || rb.position.y > 0.5f)
        {
            // The upper bound of 0.5 means a car knocked upward is removed as well as one that
            // fell.
            Destroy(gameObject);
        }

        Transform raycaster1 = transform.Find("Raycaster1");
        Transform raycaster2 = transform.Find("Raycaster2");

        bool traffic = false;
        // braking is cleared once here and only set inside TrafficRaycast, so if the first ray
        // brakes, the second call keeps the brake lights on even when its own ray sees nothing.
        braking = false;

        if (TrafficRaycast(raycaster1))
        {
            traffic = true;
        }
        if (TrafficRaycast(raycaster2))
        {
            traffic = true;
        }

        // With a clear road the cruising force is restored and any pending lane change is
        // cancelled; while blocked, one ChangeLane is queued 2 to 6 seconds out.
        if (!traffic)
        {
            forwardForce = startForwardForce;
            CancelInvoke("ChangeLane");
            changeLaneInvoked = false;
        }
        else if (canChangeLane && !changeLaneInvoked)
        {
            Invoke("ChangeLane", Random.Range(2f, 6f));
            changeLaneInvoked = true;
        }

        Vector3 currentRotation = transform.rotation.eulerAngles;

        // Keeps pitch and roll but sets the target yaw to 0 or 180 by direction, easing a car
        // turned by a collision back to its heading.
        Quaternion rotationWithUpFixed = Quaternion.Euler(currentRotation.x, direction ? 0 : 180, currentRotation.z);

        rb.rotation = Quaternion.Lerp(rb.rotation, rotationWithUpFixed, Time.deltaTime * 10f);

        // RandomLaneChange re-arms this flag, so one roll is queued every 1 to 2 seconds.
        if (canRandomLaneChange)
        {
            canRandomLaneChange = false;
            Invoke("RandomLaneChange", Random.Range(1f, 2f));
        }
    }

    /// <summary>
    /// TrafficDestroyer disables this component when the car is wrecked; switching off both blinker
    /// sets here stops them staying lit in whatever state FixedUpdate left them.
    /// </summary>
    void OnDisable()
    {
        TurnOffBlinkers(true);
        TurnOffBlinkers(false);
    }

    void FixedUpdate()
    {
        Vector3 currentPosition = rb.position;
        float destinationLaneX = TrafficSpawner.laneXpos[currentLane - 1];

        // change lane
        if (currentPosition.x > destinationLaneX + 0.1f || currentPosition.x < destinationLaneX - 0.1f)
        {
            // Sliding stops within 0.1 of the lane x; blinkers show only while more than 1 unit
            // away, on the side chosen through direction, so the same x offset lights opposite
            // sets for the two headings.
            if (currentPosition.x < destinationLaneX - 1f)
            {
                TurnOnBlinkers(direction);
                TurnOffBlinkers(!direction);
            }
            else if (currentPosition.x > destinationLaneX + 1f)
            {
                TurnOnBlinkers(!direction);
                TurnOffBlinkers(direction);
            }
            else
            {
                TurnOffBlinkers(true);
                TurnOffBlinkers(false);
            }

            Vector3 laneDirection = (new Vector3(destinationLaneX, currentPosition.y, currentPosition.z) - currentPosition).normalized;
            // Force grows with distance and is capped: 0.5 units off gives 50, while 2 units off
            // gives 200, clamped to laneChangeSpeed 100.
            float force = Mathf.Clamp(Mathf.Abs(destinationLaneX - currentPosition.x) * 100f, 0, laneChangeSpeed);
            rb.AddForce(laneDirection * force * Time.fixedDeltaTime, ForceMode.Acceleration);
        }
        else
        {
            TurnOffBlinkers(true);
            TurnOffBlinkers(false);
        }
        // Also eases toward the spawn rotation every physics step, alongside the yaw correction in
        // Update.
        rb.rotation = Quaternion.Lerp(rb.rotation, startRotation, Time.deltaTime * 10f);

        // move forward
        rb.AddForce(transform.forward * forwardForce * 500 * Time.fixedDeltaTime, ForceMode.Acceleration);
    }

    /// <summary>
    /// Casts one ray of length distancing (15) forward from the given child point and returns true
    /// if it hits anything tagged Traffic, Player, Front or Obstacle; side effects are braking
    /// force, changes to forwardForce, a possible ChangeLane call and the brake light state. A null
    /// origin returns false before the lights are touched.
    /// </summary>
    bool TrafficRaycast(Transform rayPosition)
    {
        bool hitTraffic = false;
        RaycastHit hit;
        Vector3 rayDirection = transform.forward;
        if (rayPosition == null)
            return false;

        if (Physics.Raycast(rayPosition.position, rayDirection, out hit, distancing))
        {
            if (hit.collider.gameObject.CompareTag("Traffic"))
            {
                hitTraffic = true;
                GameObject carInFront = hit.collider.gameObject;

                if (carInFront != null)
                {
                    Rigidbody carInFrontRigidbody = carInFront.GetComponent<Rigidbody>();

                    if (carInFrontRigidbody != null)
                    {
                        // Brakes only when faster than the car ahead in absolute z speed and still
                        // moving along its own heading, then copies the leader's forwardForce so
                        // the two cruise alike.
                        if (Mathf.Abs(rb.velocity.z) > Mathf.Abs(carInFrontRigidbody.velocity.z))
                        {
                            if (direction ? rb.velocity.z > 0f : rb.velocity.z < 0f)
                            {
                                rb.AddForce(-transform.forward * 500 * Time.deltaTime, ForceMode.Acceleration);
                                braking = true;
                            }
                        }
                    }

                    TrafficCarMovement carInFrontMovement = carInFront.GetComponent<TrafficCarMovement>();

                    if (carInFrontMovement != null)
                    {
                        forwardForce = carInFrontMovement.forwardForce;
                    }
                }
            }
            // player car
            else if (hit.collider.gameObject.CompareTag("Player"))
            {
                hitTraffic = true;
                // The forward push stops; reverse force is added only when this car's z velocity
                // is negative and above the player's.
                forwardForce = 0;
                Rigidbody playerRb = hit.collider.transform.GetComponent<Rigidbody>();

                if (playerRb != null && rb.velocity.z > playerRb.velocity.z && rb.velocity.z < 0)
                {
                    rb.AddForce(-transform.forward * 500 * Time.deltaTime, ForceMode.Acceleration);
                    braking = true;
                }
            }
            // car back front
            else if (hit.collider.gameObject.CompareTag("Front"))
            {
                hitTraffic = true;
                forwardForce = 0;
                // The car body is looked up on the Front collider's grandparent object.
                Rigidbody downCarRb = hit.collider.transform.parent.parent.GetComponent<Rigidbody>();

                // Brakes only while moving in +z faster than 0.1 and faster than that car.
                if (downCarRb != null && rb.velocity.z > downCarRb.velocity.z && rb.velocity.z > 0.1f)
                {
                    rb.AddForce(-transform.forward * 500 * Time.deltaTime, ForceMode.Acceleration);
                    braking = true;
                }
            }
            else if (hit.collider.gameObject.CompareTag("Obstacle"))
            {
                hitTraffic = true;
                forwardForce = 0;
                // An obstacle triggers a lane change after 0.1 s instead of the 2 to 6 s wait used
                // for traffic.
                Invoke("ChangeLane", 0.1f);
                changeLaneInvoked = true;

                if (direction ? rb.velocity.z > 0f : rb.velocity.z < 0f)
                {
                    rb.AddForce(-transform.forward * 500 * Time.deltaTime, ForceMode.Acceleration);
                    braking = true;
                }
            }
        }

        // Brake lights follow the braking flag shared with Update.
        if(braking)
        {
            TurnOnBrakeLights();
        }
        else
        {
            TurnOffBrakeLights();
        }

        return hitTraffic;
    }

    /// <summary>
    /// Picks a neighbouring lane and commits to it only if LaneChangeRaycast finds it clear;
    /// FixedUpdate then steers there.
    /// </summary>
    void ChangeLane()
    {
        changeLaneInvoked = false;

        if (!canChangeLane)
            return;

        bool changing = false;

        // When both LevelController lane directions match, the car picks up or down with equal
        // odds; a blocked upward pick does not fall back to the lower lane, lane 4 only ever tries
        // down and lane 1 only tries up.
        if (LevelController.rightLaneDirection == LevelController.leftLaneDirection)
        {
            if (Random.Range(0, 2) == 0 && currentLane < 4)
            {
                if (LaneChangeRaycast(currentLane + 1))
                {
                    currentLane++;
                    changing = true;
                }
            }
            else if (currentLane > 1 && LaneChangeRaycast(currentLane - 1))
            {
                currentLane--;
                changing = true;
            }
        }
        else
        {
            // Otherwise lanes move only within pairs: odd lanes try the lane above (1 to 2, 3 to
            // 4) and even lanes the one below.
            if (currentLane % 2 == 1)
            {
                if (LaneChangeRaycast(currentLane + 1))
                {
                    currentLane++;
                    changing = true;
                }
            }
            else if (LaneChangeRaycast(currentLane - 1))
            {
                currentLane--;
                changing = true;
            }
        }

        // Success blocks further changes for changeLaneCooldown (10 s); a blocked attempt can
        // retry after 1 s.
        if (changing)
        {
            Debug.Log(gameObject.name + " lanechange " + currentLane);
            canChangeLane = false;
            Invoke("ResetChangeLane", changeLaneCooldown);
        }
        else
        {
            canChangeLane = false;
            Invoke("ResetChangeLane", 1f);
        }
    }

    /// <summary>
    /// Treats a lane as free when no collider lies within 20 units ahead or behind along a ray at
    /// height 0.3 through the lane's x at this car's z. Lanes outside 1 to 4 are refused, guarding
    /// the laneXpos index.
    /// </summary>
    bool LaneChangeRaycast(int lane)
    {
        if (lane < 1 || lane > 4)
            return false;

        float laneX = TrafficSpawner.laneXpos[lane - 1];
        Vector3 rayPos = new Vector3(laneX, 0.3f, transform.position.z);

        bool forwardHit = Physics.Raycast(rayPos, transform.forward, laneChangeRaycastDistance);
        bool backwardsHit = Physics.Raycast(rayPos, -transform.forward, laneChangeRaycastDistance);

        if (forwardHit || backwardsHit)
            return false;

        return true;
    }

    void ResetChangeLane()
    {
        canChangeLane = true;
    }

    /// <summary>
    /// Runs every 1 to 2 s; at a 1 percent chance per roll, a car attempts a random change about
    /// once every 150 s on average.
    /// </summary>
    void RandomLaneChange()
    {
        canRandomLaneChange = true;

        if(Random.Range(0f,1f) < randomLaneChangeChance)
        {
            ChangeLane();
        }
    }

    void TurnOnBrakeLights()
    {
        foreach (Light light in brakeLights)
        {
            light.enabled = true;
        }
    }

    void TurnOffBrakeLights()
    {
        foreach (Light light in brakeLights)
        {
            light.enabled = false;
        }
    }

    /// <summary>
    /// true selects rightBlinkers and false leftBlinkers; the parameter shadows the direction
    /// field.
    /// </summary>
    void TurnOnBlinkers(bool direction)
    {
        if (direction)
        {
            foreach (Light light in rightBlinkers)
            {
                light.enabled = true;
            }
        }
        else
        {
            foreach (Light light in leftBlinkers)
            {
                light.enabled = true;
            }
        }
    }

    void TurnOffBlinkers(bool direction)
    {
        if (direction)
        {
            foreach (Light light in rightBlinkers)
            {
                light.enabled = false;
            }
        }
        else
        {
            foreach (Light light in leftBlinkers)
            {
                light.enabled = false;
            }
        }
    }
}
