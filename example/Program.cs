/*
 * Drives the game from the console. Main sets the invariant culture, loads the menu scene and
 * prints the screen. Then, for each non-blank input line, it echoes the line, runs it and prints
 * either Run's error line or a fresh Screen. Run turns each command into stub input or direct UI
 * calls, and advances PlayerLoop one frame per step. Screen rebuilds its text from the objects
 * active after the last frame. The loop stops at the end of input or once Application.hasQuit is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: starts the game at the menu scene, plays typed commands and prints the screen.
public static class Program
{
    public static void Main()
    {
        // Both the default and the current culture are set, so numbers in the printed positions,
        // colours and volume use a dot whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start();
        Console.WriteLine(Screen());
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped, which also keeps Run from reading the first word of an
            // empty command.
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            // Run returns null on success, and the screen is printed; on an error only the error
            // line is printed.
            Console.WriteLine(Run(line) ?? Screen());
        }
        // If input ran out before the game quit, it is quit here.
        if (!Application.hasQuit) Application.Quit();
    }

    // Loads the menu scene, as a built Unity game starts.
    public static void Start()
    {
        // Registering comes first so that index 0 is known when it is loaded. One frame is then
        // run before the first screen is printed.
        Scenes.Register();
        SceneManager.LoadScene(0);
        PlayerLoop.Frame();
    }

    // Runs one command; returns the line that says what is wrong with it, or null.
    public static string Run(string command)
    {
        // The command must hold at least one word, or words[0] throws.
        string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int n = 0;
        // With these defaults, wait and mouse hold both axes at 0 for each frame, since only drive
        // parses v and h.
        float v = 0f, h = 0f;
        switch (words[0])
        {
            // Only the Submit, Cancel and Pause buttons are accepted. Each press runs one frame.
            case "press" when words.Length == 2 && (words[1] == "Submit" || words[1] == "Cancel" || words[1] == "Pause"):
                Input.PressButton(words[1]);
                PlayerLoop.Frame();
                return null;
            // For example, "drive 1 -1 5" sets Vertical to 1 and Horizontal to −1 before each of
            // five frames. If a guard fails, the command falls through to default.
            case "drive" when words.Length == 4 && Axis(words[1], out v) && Axis(words[2], out h) && int.TryParse(words[3], out n) && n > 0:
            case "wait" when words.Length == 2 && int.TryParse(words[1], out n) && n > 0:
            case "mouse" when words.Length == 2 && int.TryParse(words[1], out n) && n > 0:
                for (int i = 0; i < n; i++)
                {
                    Input.SetAxis("Vertical", v);
                    Input.SetAxis("Horizontal", h);
                    // Mouse also sets Mouse X to 1 before each frame.
                    if (words[0] == "mouse") Input.SetAxis("Mouse X", 1f);
                    PlayerLoop.Frame();
                }
                return null;
            case "click" when words.Length == 2:
                // The handler is invoked directly rather than by a simulated press, then one frame
                // runs.
                var button = Shown<Button>(words[1]);
                if (button == null) return "No button " + words[1] + " on screen.";
                button.onClick.Invoke();
                PlayerLoop.Frame();
                return null;
            // The value is parsed with the invariant culture, written to the slider, and then the
            // slider's change event is raised.
            case "slide" when words.Length == 3 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out v):
                var slider = Shown<Slider>(words[1]);
                if (slider == null) return "No slider " + words[1] + " on screen.";
                slider.value = v;
                slider.onValueChanged.Invoke();
                PlayerLoop.Frame();
                return null;
            default:
                return "Unknown command: " + command.Trim() + " (press Submit|Cancel|Pause, drive V H N, wait N, mouse N, click NAME, slide NAME VALUE)";
        }
    }

    /// <summary>
    /// Accepts exactly −1, 0 or 1; a value such as "0.5" is rejected.
    /// </summary>
    private static bool Axis(string word, out float value) =>
        float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && (value == -1f || value == 0f || value == 1f);

    /// <summary>
    /// Finds the first component of the type whose object has that name. Only active objects are
    /// searched, so controls on hidden panels count as not on screen.
    /// </summary>
    private static T Shown<T>(string name) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);

    // The screen, read from the objects themselves.
    public static string Screen()
    {
        var lines = new List<string>();
        GameObject canvas = GameObject.Find("Canvas");
        var panels = new List<string>();
        // Only direct children of Canvas that are active are listed as panels.
        for (int i = 0; canvas != null && i < canvas.transform.childCount; i++)
            if (canvas.transform.GetChild(i).gameObject.activeInHierarchy) panels.Add(canvas.transform.GetChild(i).name);
        lines.Add("scene " + SceneManager.GetActiveScene().buildIndex + " | panels: " + string.Join(", ", panels));
        foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>()) lines.Add(text.name + ": " + text.text);

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        RyanMode sticker = UnityEngine.Object.FindObjectsOfType<RyanMode>().FirstOrDefault();
        // The road part lists the parent of each Infinitor, that is each level copy, for example
        // Level0. The sky is left blank when there is no main camera.
        lines.Add("camera: player " + (player != null ? player.transform.position.ToString() : "none")
            + " | road: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Infinitor>().Select(i => i.transform.parent.name))
            + " | traffic " + GameObject.FindGameObjectsWithTag("Traffic").Length
            + ", obstacles " + GameObject.FindGameObjectsWithTag("Obstacle").Length
            + ", collectibles " + GameObject.FindGameObjectsWithTag("Collectible").Length
            + " | sky " + Camera.main?.backgroundColor
            + " | volume " + AudioListener.volume
            + " | sticker " + (sticker == null ? "none" : sticker.GetComponent<SpriteRenderer>().enabled ? "shown" : "hidden")
            + " | cursor " + (Cursor.visible ? "shown" : "hidden"));
        return string.Join(Environment.NewLine, lines);
    }
}
