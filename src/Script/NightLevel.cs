/*
 * Sets the camera background and the main light for night or day from LevelController.night, at
 * start and again whenever the flag changes. Night uses a near-black blue with the light at zero
 * intensity, and day uses a sky blue with full intensity.
 */
using UnityEngine;

public class NightLevel : MonoBehaviour
{
    [SerializeField]
    private Camera mainCamera;
    [SerializeField]
    private Light mainLight;
    private bool last;

    // Start is called before the first frame update
    void Start()
    {
        if(LevelController.night){
            mainCamera.backgroundColor = new Color(0.05f,0.05f,0.1f);
            mainLight.intensity = 0f;
        }
        else{
            mainCamera.backgroundColor = new Color(0.47f,0.75f,0.9f);
            mainLight.intensity = 1f;
        }
        last = LevelController.night;
    }

    // Update is called once per frame
    public void Update()
    {
        // last remembers the mode already applied, so the colors are set only when it changes.
        if(LevelController.night != last){
            if(LevelController.night){
                mainCamera.backgroundColor = new Color(0.05f,0.05f,0.1f);
                mainLight.intensity = 0f;
            }
            else{
                mainCamera.backgroundColor = new Color(0.47f,0.75f,0.9f);
                mainLight.intensity = 1f;
            }
            last = LevelController.night;
        }
    }
}
