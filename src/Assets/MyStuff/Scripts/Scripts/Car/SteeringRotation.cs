using UnityEngine;

public class SteeringRotation : MonoBehaviour
{
    [SerializeField] private float rotationSpeed = 5f;
    [SerializeField] private float maxAngle = 75f;
    [SerializeField] private Rigidbody rb;

    private Quaternion initialRotation;

    private void Start()
    {
        // Store the initial rotation
        initialRotation = transform.localRotation;
    }

    void Update()
    {
        // Get input from horizontal axis
        float horizontalInput = Input.GetAxisRaw("Horizontal") * maxAngle * Mathf.Sign(rb.velocity.z);

        // Calculate target rotation based on horizontal input
        Quaternion targetRotation = initialRotation * Quaternion.Euler(0, horizontalInput, 0);

        // Eases toward the target instead of snapping.
        transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRotation, Time.deltaTime * rotationSpeed);
    }
}
