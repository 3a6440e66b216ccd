/*
 * Spins a wheel about its local x axis in step with the parent Rigidbody's z velocity.
 */
using UnityEngine;

public class WheelRotation : MonoBehaviour
{
    public float rotationSpeedMultiplier = 100f;
    private Rigidbody parentRigidbody;

    void Start()
    {
        parentRigidbody = transform.parent.GetComponent<Rigidbody>();

        if (parentRigidbody == null)
        {
            Debug.LogError("Parent GameObject does not have a Rigidbody component!");
            enabled = false;
        }
    }

    void Update()
    {
        // Degrees per frame: a z speed of 10 at 0.02 s gives 10 * 100 * 0.02 = 20.
        float rotationAngle = parentRigidbody.velocity.z * rotationSpeedMultiplier * Time.deltaTime;
        transform.Rotate(rotationAngle, 0f, 0f);
    }
}
