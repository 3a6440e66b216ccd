using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Camera mainCamera;

    void Start()
    {
        // Grab a reference to the main camera in the scene
        mainCamera = Camera.main;
    }

    /// <summary>
    /// The camera is cached once in Start; a camera that appears later is never picked up.
    /// </summary>
    void Update()
    {
        // Ensure the camera reference is valid to avoid null reference exceptions
        if (mainCamera != null)
        {
            // Make the sign face towards the camera
            transform.LookAt(mainCamera.transform);
        }
        else
        {
            Debug.LogError("Camera not found");
        }
    }
}
