/*
 * Switches the main menu between two pages, each tied to a camera position, with a settings page
 * that can open over either. mainMenuState is static, so returning to this scene reopens the page
 * last shown, with the camera placed there at once. A page change hides the current menu and sets
 * the camera target, and Update shows the new menu only once the camera reports it is in position.
 * Submit moves forward, from the first page to the second and from the second into the game, while
 * Cancel moves back or exits.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MainMenuScript : MonoBehaviour
{
    private bool showingMenu = true;
    private static bool mainMenuState;
    [SerializeField]
    private AudioSource buttonSound;
    [SerializeField]
    private CameraMover cameraMover;
    [SerializeField]
    private GameObject menu1;
    [SerializeField]
    private GameObject menu2;
    [SerializeField]
    private GameObject settingsMenu;
    [SerializeField]
    private GameDataSaver gameDataSaver;

    // Start is called before the first frame update
    void Start()
    {
        if(!mainMenuState){
            cameraMover.currentPosition = 0;
            menu1.SetActive(true);
            menu2.SetActive(false);
        }
        else{
            cameraMover.currentPosition = 1;
            menu1.SetActive(false);
            menu2.SetActive(true);
        }
        cameraMover.ImmediateMove();
    }

    // Update is called once per frame
    void Update()
    {
        // ChangeMenuState clears showingMenu, so the next menu stays hidden while the camera
        // travels.
        if(!showingMenu && cameraMover.inPosition){
            showingMenu = true;
            if(!mainMenuState){
                menu1.SetActive(true);
            }
            else{
                menu2.SetActive(true);
            }
        }
        if(Input.GetButtonDown("Submit")){
            if(!mainMenuState){
                ChangeMenuState();
            }
            else{
                LoadGame();
            }
        }
        if(Input.GetButtonDown("Cancel")){
            if(!mainMenuState){
                ExitGame();
            }
            else{
                ChangeMenuState();
            }
        }
    }
    
    public void LoadGame(){
        buttonSound.Play();
        // The button sound plays even when GameDataSaver refuses to start the game.
        if(!GameDataSaver.canGame()){
            return;
        }
        GameDataSaver.GetMoney();
        GameDataSaver.SaveToJson();
        LevelController.LoadGame();
    }
    public void ExitGame(){
        buttonSound.Play();
        LevelController.ExitGame();
    }
    public void ChangeMenuState(){
        buttonSound.Play();
        // Toggling hides the old page at once but leaves the new page for Update to show.
        mainMenuState = ! mainMenuState;
        if(!mainMenuState){
            menu2.SetActive(false);
            cameraMover.currentPosition = 0;
        }
        else{
            menu1.SetActive(false);
            cameraMover.currentPosition = 1;
        }
        showingMenu = false;
    }
    public void ShowSettings(){
        buttonSound.Play();
        if(!mainMenuState){
            menu1.SetActive(false);
        }
        else{
            menu2.SetActive(false);
        }
        
        settingsMenu.SetActive(true);

    }
    public void UnShowSettings(){
        buttonSound.Play();
        settingsMenu.SetActive(false);
        if(!mainMenuState){
            menu1.SetActive(true);
        }
        else{
            menu2.SetActive(true);
        }
    }


}
