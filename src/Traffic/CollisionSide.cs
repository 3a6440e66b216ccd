/*
 * Tracks a traffic car's velocity each frame, whether a "Front"-tagged trigger currently overlaps
 * it, and a short damage cooldown; TrafficDestroyer reads all three when the player hits the car.
 */
using UnityEngine;

public class CollisionSide : MonoBehaviour
{
    /// <summary>
    /// False while a "Front"-tagged trigger overlaps this one; PlayerLife.GetDamage receives it as
    /// its side flag.
    /// </summary>
    public bool side = true;
    static float damageCooldown = 0.1f;

    public Vector3 currentVelocity;
    public bool onCooldown;

    void Update()
    {
        currentVelocity = GetComponent<Rigidbody>().velocity;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Front"))
        {
            side = false;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Front"))
        {
            side = true;
        }
    }

    void ResetCooldown()
    {
        onCooldown = false;
    }

    public void InvokeResetCooldown()
    {
        onCooldown = true;
        // The cooldown is 0.1 s, so hits arriving within that window after a counted one are
        // ignored by TrafficDestroyer.
        Invoke("ResetCooldown", damageCooldown);
    }
}
