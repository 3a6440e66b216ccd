/*
 * Turns the Light on this GameObject on at night and off by day, following LevelController.night.
 * It checks every frame but touches the Light only when the flag has changed since the last check.
 */
using UnityEngine;

public class LightSwitch : MonoBehaviour
{
    private bool last;
    // Start is called before the first frame update
    void Start()
    {
        if(LevelController.night){
            gameObject.GetComponent<Light>().enabled = true;
        }
        else{
            gameObject.GetComponent<Light>().enabled = false;
        }
        last = LevelController.night;
    }

    // Update is called once per frame
    void Update()
    {
        if(LevelController.night != last){
            if(LevelController.night){
                gameObject.GetComponent<Light>().enabled = true;
            }
            else{
                gameObject.GetComponent<Light>().enabled = false;
            }
            last = LevelController.night;
        }
    }
}
