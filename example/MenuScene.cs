/*
 * Builds the menu scene and registers both scene builders with SceneManager, so that loading an
 * index calls Menu or Game. Menu creates the camera with its two camera points, the music, the
 * wallet panel and three panels run by MainMenuScript. It then links GameDataSaver two ways. The
 * saver keeps the difficulty, time-of-day and four upgrade selectors. The selectors' buttons call
 * the saver's record methods. Scroller and Upgrade each build one such selector under a panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using static Build;

// The scenes of the game, built in code out of its scripts: build index 0 the menu, 1 the game.
public static partial class Scenes
{
    public static void Register()
    {
        SceneManager.Register(0, Menu);
        SceneManager.Register(1, Game);
    }

    public static void Menu()
    {
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var cameraMover = camera.AddComponent<CameraMover>();
        // CameraMover gets two points: (0, 2, −10) and (12, 3, −4).
        Set(cameraMover, "cameraPositions", new[] { Make("CameraPosition1", null, 0f, 2f, -10f).transform, Make("CameraPosition2", null, 12f, 3f, -4f).transform });

        var music = Make("Music").AddComponent<AudioSource>();
        music.Play();
        // Unlike the game scene, this CursorHider is told to unlock.
        Make("CursorHider").AddComponent<CursorHider>().unlock = true;

        GameObject canvas = Make("Canvas");
        var sound = canvas.AddComponent<AudioSource>();
        GameObject walletPanel = Panel(canvas, "Wallet");
        Set(walletPanel.AddComponent<Wallet>(), "moneyText", Text(walletPanel, "Money"));

        var main = Make("MainMenu").AddComponent<MainMenuScript>();
        var saver = Make("GameDataSaver").AddComponent<GameDataSaver>();
        GameObject menu1 = Panel(canvas, "Menu1");
        GameObject menu2 = Panel(canvas, "Menu2", false);
        GameObject settings = Panel(canvas, "Settings", false);
        Set(main, "buttonSound", sound);
        Set(main, "cameraMover", cameraMover);
        Set(main, "menu1", menu1);
        Set(main, "menu2", menu2);
        Set(main, "settingsMenu", settings);
        Set(main, "gameDataSaver", saver);

        // Start on the first panel and Back on the second both call ChangeMenuState.
        Button(menu1, "Start", main.ChangeMenuState);
        Button(menu1, "Settings", main.ShowSettings);
        Button(menu1, "Exit", main.ExitGame);

        Button(menu2, "Back", main.ChangeMenuState);
        Button(menu2, "Play", main.LoadGame);
        // Each selector is stored in the saver, while its buttons are given a saver method such as
        // GetDifficulty. The three texts are the choices shown.
        Set(saver, "Difficulty", Scroller(menu2, "Difficulty", sound, saver.GetDifficulty, "Easy", "Medium", "Hard"));
        Set(saver, "TimeOfDay", Scroller(menu2, "TimeOfDay", sound, saver.GetTimeOfDay, "Day", "Night"));
        Set(saver, "Power", Upgrade(menu2, "Power", sound, saver.GetPower));
        Set(saver, "Handling", Upgrade(menu2, "Handling", sound, saver.GetHandling));
        Set(saver, "Braking", Upgrade(menu2, "Braking", sound, saver.GetBraking));
        Set(saver, "Durability", Upgrade(menu2, "Durability", sound, saver.GetDurability));

        Settings(settings, saver, music);
        Button(settings, "Back", main.UnShowSettings);
    }

    /// <summary>
    /// Builds a text selector. Both arrow buttons get the selector's own handler and the record
    /// callback. The selector shows choices from texts in the text named after the panel entry.
    /// </summary>
    private static Scroller Scroller(GameObject panel, string name, AudioSource sound, System.Action record, params string[] texts)
    {
        var scroller = Make(name + "Scroller", panel).AddComponent<Scroller>();
        Set(scroller, "textObj", Text(panel, name));
        Set(scroller, "texts", texts);
        Set(scroller, "sound", sound);
        Button(panel, name + "Left", scroller.Left, record);
        Button(panel, name + "Right", scroller.Right, record);
        return scroller;
    }

    /// <summary>
    /// Like Scroller, but with a buy menu holding a price text. The Buy button also calls the
    /// record callback.
    /// </summary>
    private static UpgradeScroller Upgrade(GameObject panel, string name, AudioSource sound, System.Action record)
    {
        var scroller = Make(name + "Scroller", panel).AddComponent<UpgradeScroller>();
        GameObject buyMenu = Make(name + "BuyMenu", panel);
        Set(scroller, "textObj", Text(panel, name));
        Set(scroller, "buyMenu", buyMenu);
        Set(scroller, "priceText", Text(buyMenu, name + "Price"));
        Set(scroller, "sound", sound);
        Button(panel, name + "Left", scroller.Left, record);
        Button(panel, name + "Right", scroller.Right, record);
        Button(buyMenu, name + "Buy", scroller.Buy, record);
        return scroller;
    }
}
