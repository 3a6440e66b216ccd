using UnityEngine;

/// <summary>
/// Copies the world position and rotation of the Position transform onto this object every frame.
/// Position must be assigned, or every frame throws.
/// </summary>
public class CameraPositioner : MonoBehaviour
{
    [SerializeField]
    private Transform Position;

    // Update is called once per frame
    void Update()
    {
        transform.position = Position.position;
        transform.rotation = Position.rotation;
    }
}
