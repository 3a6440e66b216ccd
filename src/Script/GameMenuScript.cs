/*
 * Runs the in-game pause, settings and tutorial screens as a small state machine kept in static
 * fields, which other scripts can read. Update picks one state per frame in the order tutorial,
 * settings, paused, game over, then normal play, and maps the Pause, Cancel and Submit buttons to
 * the matching action. Pausing sets the time scale to zero and silences the player, engine and
 * music through Silence, and resuming reverses both. Restart and menu set the time scale back to 1
 * before handing off to LevelController.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameMenuScript : MonoBehaviour
{
    [SerializeField]
    private GameObject PauseMenu;
    [SerializeField]
    private GameObject settingsMenu;
    [SerializeField]
    private GameObject tutorial1;
    [SerializeField]
    private GameObject tutorial2;

    [SerializeField]
    private PlayerMovement pm;
    [SerializeField]
    private EngineSound es;
    [SerializeField]
    private AudioSource sound;
    [SerializeField]
    private AudioSource music;
    public static bool paused;
    public static bool settings;
    public static int tutorialState;
    public static bool gameOver;


    // Start is called before the first frame update
    void Start()
    {
        // Statics outlive the scene, so they are cleared on every load. Otherwise a restart from
        // the pause menu would leave paused set to true.
        paused = false;
        settings = false;
        tutorialState = 0;
        gameOver = false;
        // The tutorial opens on its own until its last page sets the saved tutorialed flag.
        if(!GameDataSaver.gameData.tutorialed){
            Tutorial();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(tutorialState != 0){
            if(Input.GetButtonDown("Pause")){
                Tutorial();
            }
            if(Input.GetButtonDown("Cancel")){
                Tutorial();
            }
            if(Input.GetButtonDown("Submit")){
                Tutorial();
            }
        }
        else if(settings){
            if(Input.GetButtonDown("Pause")){
                // Pause on the settings screen closes settings first, so ToPause then finds paused
                // still true and resumes play.
                UnShowSettings();
                ToPause();
            }
            else if(Input.GetButtonDown("Cancel")){
                UnShowSettings();
            }
        }
        else if(paused){
            if(Input.GetButtonDown("Pause")){
                ToPause();
            }
            if(Input.GetButtonDown("Cancel")){
                ToMenu();
            }
            if(Input.GetButtonDown("Submit")){
                ToRestart();
            }
        }
        else if(gameOver){
            if(Input.GetButtonDown("Cancel")){
                ToMenu();
            }
            if(Input.GetButtonDown("Submit")){
                ToRestart();
            }
        }
        else{
            if(Input.GetButtonDown("Pause")){
                ToPause();
            }
            if(Input.GetButtonDown("Cancel")){
                ToPause();
            }
        }
    }

    public void ToPause(){
        sound.Play();
        // While the tutorial is open, the pause toggle does nothing apart from the click sound.
        if(tutorialState != 0){
            return;
        }
        else if(settings){
            UnShowSettings();
            ToResume();
        }
        else if(paused){
            ToResume();
        }
        else{
        paused = true;
        Silence();
        PauseMenu.SetActive(true);
        Time.timeScale = 0;
        }
    }

    public void ToResume(){
        sound.Play();
        paused = false;
        UnSilence();
        PauseMenu.SetActive(false);
        Time.timeScale = 1;
    }

    public void ToRestart(){
        sound.Play();
        Time.timeScale = 1;
        LevelController.RestartScene();
    }

    public void ToMenu(){
        sound.Play();
        Time.timeScale = 1;
        LevelController.ToMenu();
    }

    public void ShowSettings(){
        sound.Play();
        settings = true;
        PauseMenu.SetActive(false);
        settingsMenu.SetActive(true);
    }

    public void UnShowSettings(){
        sound.Play();
        settings = false;
        PauseMenu.SetActive(true);
        settingsMenu.SetActive(false);
    }

    public void Tutorial(){
        sound.Play();
        if(tutorialState == 0){
            settings = false;
            settingsMenu.SetActive(false);
            tutorialState++;
            // The first tutorial page freezes time and silences audio like the pause menu does,
            // and it closes any open settings screen.
            Time.timeScale = 0;
            Silence();
            tutorial1.SetActive(true);
        }
        else if(tutorialState == 1){
            tutorialState++;
            tutorial1.SetActive(false);
            tutorial2.SetActive(true);
        }
        else if(tutorialState == 2){
            sound.Play();
            tutorialState = 0;
            tutorial2.SetActive(false);
            GameDataSaver.gameData.tutorialed = true;
            // Finishing the tutorial goes through ToResume, so time and sound come back as they do
            // after a pause.
            ToResume();
        }
    }

    private void Silence(){
        pm.pauseSound = true;
        es.pause = true;
        es.PauseSound();
        music.Pause();
    }
    /// <summary>
    /// Unlike Silence, this does not resume the engine sources. Clearing es.pause lets
    /// EngineSound's own Update start the chosen source again.
    /// </summary>
    private void UnSilence(){
        pm.pauseSound = false;
        es.pause = false;
        music.Play();
    }
}
