using UnityEngine;

public class Wave : MonoBehaviour
{
    [SerializeField] private float amplitude = 0.5f; // Wysokość pływania
    [SerializeField] private float speed = 2f; // Prędkość pływania

    private Vector3 initialPosition;

    void Start()
    {
        // Zapisujemy początkową pozycję obiektu
        initialPosition = transform.position;
    }

    void Update()
    {
        // Obliczamy nową pozycję Y, używając funkcji sinusoidalnej
        float newY = Mathf.Sin(Time.time * speed) * amplitude;

        // Aktualizujemy pozycję obiektu
        transform.position = initialPosition + Vector3.up * newY;
    }
}
