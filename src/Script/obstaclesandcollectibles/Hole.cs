/*
 * Applies a pothole hit to a Player that enters the trigger: damage and slowdown based on forward
 * speed, then a score bonus on the player's Scorer and a line on the shared InfoBoard. info is
 * static, so every Hole shares the one board found by the Info tag.
 */
using UnityEngine;

public class Hole : MonoBehaviour
{
    public float minDamageSpeed = 1;
    public float maxDamage = 50;
    public float speedDamageMultiplier = .5f;
    public float stopForce = 2;
    // how much points are added for this when hit
    public int score = 100;
    public float scoreMultiplierIncrease = .2f;
    private static InfoBoard info;

    void Start()
    {
        info = GameObject.FindGameObjectWithTag("Info").GetComponent<InfoBoard>();
    }
    void OnTriggerEnter(Collider other){
        if(other.gameObject.CompareTag("Player")){
            Rigidbody rb = other.gameObject.GetComponent<Rigidbody>();
            int damageToDeal;
            if(rb.velocity.z < minDamageSpeed){
                damageToDeal = 0;
            }
            else{
            // Damage shrinks as forward speed grows. With the defaults, a z speed of 20 gives 50 -
            // 10 = 40, and a speed of 100 or more gives 0. Below minDamageSpeed no damage is
            // dealt.
            damageToDeal = (int) (maxDamage - (rb.velocity.z * speedDamageMultiplier));
            Debug.Log(damageToDeal);
            if(damageToDeal < 0){
                damageToDeal = 0;
            }
            }
            // The speed lost is the damage's share of maxDamage: 40 out of 50 keeps a fifth of the
            // forward speed.
            float newSpeed = rb.velocity.z - (damageToDeal/maxDamage * rb.velocity.z);
            if(newSpeed < 0){
                newSpeed = 0;
            }
            rb.velocity = new Vector3(rb.velocity.x, rb.velocity.y, newSpeed);
            other.gameObject.GetComponent<PlayerLife>().dealDamage(damageToDeal);
            Scorer scorer = other.gameObject.GetComponent<Scorer>();
            // The base multiplier is raised and refreshed before scoreMultiplier is read for this
            // hit's score.
            scorer.BaseScoreMultiplier += scoreMultiplierIncrease;
            scorer.UpdateScoreMultiplier();
            int addedScore = (int) (score * scorer.scoreMultiplier);
            scorer.destructionScore += addedScore;
            info.AddInfo("Ran over hole  +" + addedScore.ToString() + (scorer.isStreakSpeed? ("  +x" + scoreMultiplierIncrease.ToString()) : ""));
            Debug.Log(this.name + " Ran over hole  +" + addedScore.ToString() + "  +x" + scoreMultiplierIncrease.ToString());
        }
    }
}
