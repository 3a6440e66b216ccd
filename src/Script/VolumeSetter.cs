/*
 * Sets the global listener volume and, when a music source is assigned, that source's own volume.
 */
using UnityEngine;

public class VolumeSetter : MonoBehaviour
{
    [SerializeField]
    private AudioSource music;

    public void SetVolume(float value)
    {
        AudioListener.volume = value;
    }

    public void SetMusicVolume(float value){
        if(music != null){
            music.volume = value;
        }
    }
}
