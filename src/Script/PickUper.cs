/*
 * When a trigger tagged Collectible is entered, plays the pickup sound and runs the object's
 * OnPickUp if it has one. The object is destroyed in either case.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickUper : MonoBehaviour
{
    [SerializeField]
    private AudioSource sound;
    public InfoBoard info;
    private void OnTriggerEnter(Collider other){
        if(other.gameObject.CompareTag("Collectible")){
            OnPickUp onpickup = other.gameObject.GetComponent<OnPickUp>();
            if(onpickup != null){
                sound.Play();
                onpickup.PickUp();
            }
            Destroy(other.gameObject);
        }
    }
}
