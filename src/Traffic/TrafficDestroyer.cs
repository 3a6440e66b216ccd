/*
 * Resolves collisions on a traffic car: player hits deal damage both ways, wear down
 * damageToDestroy and either wreck the car or count a scratch, each reported to PlayerLife; hard
 * hits from other traffic or obstacles remove the car at once.
 */
using UnityEngine;

public class TrafficDestroyer : MonoBehaviour
{
    static float timeToDestroy = 3f;
    static float scratchCooldown = 1f;

    [SerializeField] float damageMultiplier = 2f;

    public int scratchScore = 40;
    public int destroyScore;
    public float destroyMultiplierIncrease = 0.5f;
    public float scratchMultiplierIncrease = 0.2f;
    public float damageToDestroy;
    public bool destroyed = false;

    public bool hit;

    public bool onScratchCooldown;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            CollisionSide collisionSide = GetComponent<CollisionSide>();
            PlayerLife playerLife = collision.gameObject.GetComponent<PlayerLife>();

            // Contacts within the CollisionSide cooldown after a counted hit are ignored entirely.
            if (collisionSide.onCooldown == true)
                return;

            // Damage comes from the relative z and x velocities sampled in Update, so it reflects
            // speeds from the last frame.
            float rearVelocityChange = Mathf.Abs(playerLife.currentVelocity.z - collisionSide.currentVelocity.z);
            float sideVelocityChange = Mathf.Abs(playerLife.currentVelocity.x - collisionSide.currentVelocity.x);

            float calculatedDamage = playerLife.GetDamage(rearVelocityChange, sideVelocityChange, collisionSide.side);

            float trafficDamage = calculatedDamage * damageMultiplier;

            if (trafficDamage > 0)
            {
                playerLife.dealDamage((int)trafficDamage);
            }

            // hit tells CloseOvertake to skip its bonus for this car.
            hit = true;

            // damageToDestroy works as remaining health: with 10 left, a 6-point hit is a scratch
            // leaving 4, and a later 5-point hit destroys. The early returns for an already
            // destroyed car or scratch cooldown skip the subtraction and cooldown reset below.
            if (calculatedDamage * playerLife.damageToTrafficMultiplier > damageToDestroy)
            {
                if (destroyed == true)
                    return;

                GetComponent<TrafficCarMovement>().enabled = false;
                destroyed = true;
                SelfDestruction(timeToDestroy);
                playerLife.DestroyTraffic(this);
            }
            else
            {
                if (onScratchCooldown == true)
                    return;

                onScratchCooldown = true;
                Invoke("ResetScratchCooldown", scratchCooldown);
                playerLife.ScratchTraffic(this);
            }

            damageToDestroy -= calculatedDamage * playerLife.damageToTrafficMultiplier;

            collisionSide.InvokeResetCooldown();
        }
        else if(collision.gameObject.CompareTag("Traffic") || collision.gameObject.CompareTag("Obstacle"))
        {
            // A relative speed above 5 removes the car immediately, after disabling this
            // component.
            if(collision.relativeVelocity.magnitude > 5)
            {
                enabled = false;
                Destr();
            }
        }
    }

    public void SelfDestruction(float time)
    {
        Invoke("Destr", time);
    }
    void Destr()
    {
        Destroy(gameObject);
    }

    void ResetScratchCooldown()
    {
        onScratchCooldown = false;
    }
}
