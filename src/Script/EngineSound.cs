/*
 * Picks one of four engine loops each frame from the RPM and accelerating values read off the
 * sibling PlayerMovement, and crossfades between them. The loop just chosen is held in playing and
 * ramps toward full volume, while the previous one, held in fading, ramps toward silence. A third
 * change mutes the older fading source at once. Setting pause skips the per-frame work, and
 * PauseSound and UnPauseAll suspend and resume all four sources.
 */
using UnityEngine;

public class EngineSound : MonoBehaviour
{
    [SerializeField]
    private int minRPM = 1000;
    [SerializeField]
    private int maxRPM = 7000;
    [SerializeField]
    private AudioSource soundOn;
    [SerializeField]
    private AudioSource soundOff;
    [SerializeField]
    private AudioSource soundIdle;
    [SerializeField]
    private AudioSource soundMax;
    [SerializeField]
    private float varPitch;
    
    [SerializeField]
    private float defualtPitch;
    
    private AudioSource playing;
    private AudioSource fading;
    private float RPM;
    private bool accelerating;
    [SerializeField]
    private float soundTransitionSpeed;
    public bool pause;

    void Start()
    {
        // All four sources start muted, so only the crossfade ever raises a volume.
        ResetVolume();
        playing = null;
        fading = null;
    }

    // Update is called once per frame
    void Update()
    {
        if(pause){
            return;
        }
        RPM = GetComponent<PlayerMovement>().RPM;
        accelerating = GetComponent<PlayerMovement>().accelerating;
        PlayEngineSound();
    }

    private void PlayEngineSound(){
        AudioSource newSound = null;
        float pitch = defualtPitch;
        // Idle covers RPM up to minRPM + 200 and max covers RPM from maxRPM - 100. With the
        // defaults, 1200 or below is idle and 6900 or above is max, and only the band between gets
        // the RPM-based pitch.
        if(RPM <= minRPM + 200){
            newSound = soundIdle;
        }
        else if(RPM >= maxRPM - 100){
            newSound = soundMax;
        }
        else{
            if(accelerating){
                newSound = soundOn;
            }
            else{
                newSound = soundOff;
            }
            // RPM is a float, so this divides as float: 3500 over 7000 gives 0.5, plus varPitch.
            pitch = (RPM / maxRPM) + varPitch;
        }
        // On the first call the chosen source jumps straight to full volume instead of fading in.
        if(playing == null){
            playing = newSound;
            playing.volume = 1f;
        }
        if(playing != newSound){
            // Only two sources fade at a time, so a source still fading out is cut to silence
            // before the current one takes its place.
            if(fading != null){
                fading.volume = 0f;
            }
            fading = playing;
            playing = newSound;
        }
        SmoothVolumeTransition(1f);
        if(newSound != null){
            newSound.pitch = pitch;
        if(!newSound.isPlaying){
            newSound.Play();
        }
        }
    }
    private void ResetVolume(){
        soundOn.volume = 0f;
        soundOff.volume = 0f;
        soundIdle.volume = 0f;
        soundMax.volume = 0f;
    }
    public void PauseSound(){
        if(soundOn.isPlaying){
            soundOn.Pause();
        }
        if(soundOff.isPlaying){
            soundOff.Pause();
        }
        if(soundIdle.isPlaying){
            soundIdle.Pause();
        }
        if(soundMax.isPlaying){
            soundMax.Pause();
        }
    }

    public void UnPauseAll(){
        soundOn.UnPause();
        soundOff.UnPause();
        soundIdle.UnPause();
        soundMax.UnPause();
    }
    
    private void SmoothVolumeTransition(float targetVolume){
        if (playing != null){
            playing.volume = Mathf.Lerp(playing.volume, targetVolume, Time.deltaTime * soundTransitionSpeed);
        }
        if (fading != null){
            fading.volume = Mathf.Lerp(fading.volume, 0f, Time.deltaTime * soundTransitionSpeed);
        }
    }
}
