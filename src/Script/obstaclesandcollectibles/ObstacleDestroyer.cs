/*
 * Makes a breakable obstacle that takes damage from Player collisions and then either resets or
 * flies off and is destroyed. Each hit reads the player's velocity and the side of the hit from
 * CollisionSide, and caps the damage at maxDamage. It hurts the player by a scaled share and
 * subtracts the rest from damageToDestroy, while CollisionSide's cooldown stops one contact from
 * counting twice. A surviving obstacle snaps back to its start pose. A destroyed one loses its
 * collider, is launched and is removed after three seconds, as is any obstacle that falls below y
 * = -2.
 */
using UnityEngine;

public class ObstacleDestroyer : MonoBehaviour
{
    public float maxDamage = 50;
    public float damageMultiplier;
    // how much this object can take before destroyed
    public float damageToDestroy;
    // score for destroying this object
    public int scoreForDestroy;
    // score multiplier increase for destroying the object
    public float scoreMultiplierIncrease;

    // how long to wait before destroying the object 
    private static float timeToDestroy = 3f;
    // how high the object flies when destroyed
    [SerializeField]
    private float jumpOnDestroy = 1000f;
    // wether or not this object has been destroyed already
    public bool destroyed;
    // original position and rotation
    private Rigidbody rb;
    private Quaternion originalRotation;
    private Vector3 originalPosition;

    // Start is called before the first frame update
    void Start()
    {   
      rb = GetComponent<Rigidbody>();
      rb.isKinematic = false;
      originalRotation = transform.rotation;
      originalPosition = transform.position;
      // Rotation stays frozen for the first second, so the obstacle can settle without tipping.
      rb.freezeRotation = true;
      Invoke("UnfreezeRotation", 1f);
    }
    void Update(){
      if(rb.position.y < -2f){
        Destr();
      }
    }
    private void UnfreezeRotation(){
      rb.freezeRotation = false;
    }
    
    public void Hit(bool destroy){
      // Once the obstacle is destroyed, further hits do nothing.
      if(destroyed){
        return;
      }
      if(destroy){
        rb.isKinematic = false;
        destroyed = true;
        NoCollider();
        Invoke("Destr", timeToDestroy);
        // Launch strength varies per hit: upward by 0.5 to 1.5 times jumpOnDestroy, and sideways
        // by up to 0.75 times it in either direction.
        rb.AddForce(transform.up * jumpOnDestroy * Random.Range(0.5f,1.5f) + 
                    transform.right * Random.Range(-0.75f,0.75f) * jumpOnDestroy);
      }
      else{
        transform.rotation = originalRotation;
        transform.position = originalPosition;
        rb.velocity = new Vector3(0,0,0);
        rb.angularVelocity = new Vector3(0,0,0);
        // It stays kinematic until OnCollisionExit, so the colliding body cannot push it off its
        // start pose.
        rb.isKinematic = true;
      }
    }
    private void Destr(){
      Destroy(gameObject);
    }
    private void NoCollider(){
      GetComponent<Collider>().enabled = false;
    }
    private void ResetKinematic(){
      rb.isKinematic = false;
    }
    void OnCollisionEnter(Collision collision){
      if(collision.gameObject.CompareTag("Traffic")){
        Hit(false);
      }
      if(collision.gameObject.CompareTag("Player")){
        // Vertical velocity is zeroed on contact, even when the hit itself is ignored below.
        rb.velocity = new Vector3(rb.velocity.x,0,rb.velocity.z);
        CollisionSide cs = GetComponent<CollisionSide>();
        if(cs.onCooldown){
          return;
        }
        if(destroyed){
          return;
        }
        PlayerLife pl = collision.gameObject.GetComponent<PlayerLife>();
        float mySpeed = Mathf.Abs(pl.currentVelocity.z);
        float sideSpeed = Mathf.Abs(pl.currentVelocity.x);
        float dealToSelf = pl.GetDamage(mySpeed, sideSpeed, cs.side);
        if(dealToSelf > maxDamage){
          dealToSelf = maxDamage;
        }
        float dealToOther = dealToSelf * damageMultiplier;
        pl.dealDamage((int)dealToOther);
        // Destruction compares the damage scaled by the player's multiplier to the remaining
        // toughness. With damageToDestroy at 50, 30 damage times 2 exceeds 50 and destroys the
        // obstacle, while 30 times 1 leaves 20 toughness.
        if(dealToSelf * pl.damageToObstacleMultiplier > damageToDestroy){
          Hit(true);
          pl.DestroyObstacle(this);
        }
        else{
          Hit(false);
          damageToDestroy -= dealToSelf * pl.damageToObstacleMultiplier;
        }
        cs.InvokeResetCooldown();
      }
    }
    void OnCollisionExit(Collision collision){
      if(collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("Traffic")){
        rb.isKinematic = false;
      }
    }
    public void OnCollisionStay(Collision collision) {
      if(collision.gameObject.CompareTag("Player") && !destroyed){
        // While the player stays in contact, the obstacle is pinned to its start pose on every
        // physics step.
        transform.rotation = originalRotation;
        transform.position = originalPosition;
        rb.velocity = new Vector3(0,0,0);
        rb.angularVelocity = new Vector3(0,0,0);
      }
    }
}
