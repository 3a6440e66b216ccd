/*
 * Flashes the attached Light by switching its intensity between zero and its starting value every
 * half second.
 */
using UnityEngine;

public class Blinker : MonoBehaviour
{
    Light blinker;
    float startIntensity;

    void Start()
    {
        blinker = GetComponent<Light>();
        startIntensity = blinker.intensity;
        InvokeRepeating("Blink", 0.5f, 0.5f);
    }

    void Blink()
    {
        // Approximately avoids relying on exact float equality after intensity is restored.
        if (Mathf.Approximately(blinker.intensity, startIntensity))
        {
            blinker.intensity = 0;
        }
        else
        {
            blinker.intensity = startIntensity;
        }
    }
}
