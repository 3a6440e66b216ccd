/*
 * Hides and locks the cursor after the mouse has been still for a second and shows it again on
 * movement. With unlock set, it stays visible and free every frame.
 */
using UnityEngine;

public class CursorHider : MonoBehaviour
{
    private float lastMouseMoveTime;
    public bool unlock = false;

    void Start()
    {
        if (unlock)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;

        }
        else
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }

        // Backdating by 3 s makes the idle test true on the first Update, so the cursor stays
        // hidden until the mouse moves.
        lastMouseMoveTime = Time.time - 3f;
    }

    void Update()
    {
        // Check for mouse movement
        if (unlock || Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            lastMouseMoveTime = Time.time;
        }

        // Hide the cursor if no movement for a second
        if (!unlock && Time.time - lastMouseMoveTime >= 1.0f)
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }
}
