using UnityEngine;

public class Tilter : MonoBehaviour
{
    [SerializeField] private float Xtilt;
    [SerializeField] private float Ztilt;
    [SerializeField] private float rotationSmoothing = 5f;
    [SerializeField] private GameObject player;

    private Rigidbody rb;
    private PlayerMovement pm;

    // Start is called before the first frame update
    void Start()
    {
        rb = player.GetComponent<Rigidbody>();
        pm = player.GetComponent<PlayerMovement>();
    }

    // Update is called once per frame
    void Update()
    {
        float vertical = Input.GetAxisRaw("Vertical");
        float horizontal = Input.GetAxisRaw("Horizontal");

        // Get the current rotation of the object
        Vector3 currentRotation = transform.rotation.eulerAngles;

        // Create a new quaternion with the specified rotation around the X-axis
        Quaternion targetRotation = Quaternion.Euler((pm.neutral && !pm.braking || Mathf.Abs(rb.velocity.z) < 1) ? 0 : -vertical * Xtilt, currentRotation.y, Mathf.Clamp(rb.velocity.x, -Ztilt, Ztilt));
            
        // Smoothly rotate the object towards the target rotation
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * rotationSmoothing);
    }
}
