/*
 * Shows or hides this object's sprite every frame from the shared static rm flag.
 */
using UnityEngine;

public class RyanMode : MonoBehaviour
{
    public static bool rm = true;

    private void Update()
    {
        GetComponent<SpriteRenderer>().enabled = rm;
    }
}
