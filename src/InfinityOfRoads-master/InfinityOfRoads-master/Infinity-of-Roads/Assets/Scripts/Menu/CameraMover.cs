/*
 * Each frame eases the camera toward the Transform at index currentPosition, so changing that
 * field selects a new target. ImmediateMove snaps to the target instead.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour
{
    [SerializeField]
    private Transform[] cameraPositions;
    public int currentPosition = 0;
    public float cameraSpeed = 5.0f;
    public float cameraRotationSpeed = 5.0f;
    public bool inPosition = true;

    void Update()
    {
        if (currentPosition >= 0 && currentPosition < cameraPositions.Length)
        {
            float distance = Vector3.Distance(transform.position, cameraPositions[currentPosition].position);
            if(distance > 0.01f)
            {
                inPosition = false;
                // Lerping by deltaTime times speed covers a fixed share of the remaining gap each
                // frame, e.g. 5 × 0.02 s = 10%. Motion therefore slows near the target and stops
                // once the gap is under 0.01 units.
                transform.position = Vector3.Lerp(transform.position, cameraPositions[currentPosition].position, Time.deltaTime * cameraSpeed);
                transform.rotation = Quaternion.Lerp(transform.rotation, cameraPositions[currentPosition].rotation, Time.deltaTime * cameraRotationSpeed);
            }
            // inPosition turns true within 2 units, even while the camera is still gliding in.
            if(distance < 2f){
                inPosition = true;
            }
        }
        else
        {
            Debug.LogWarning("Current position index is out of bounds.");
        }
    }

     /// <summary>
     /// Unlike Update, this does no bounds check, so currentPosition must be a valid index into
     /// cameraPositions.
     /// </summary>
     public void ImmediateMove(){
        transform.position = cameraPositions[currentPosition].position;
        transform.rotation = cameraPositions[currentPosition].rotation;
    }
}
