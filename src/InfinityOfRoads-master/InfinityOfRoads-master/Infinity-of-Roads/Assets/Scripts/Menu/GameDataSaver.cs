/*
 * Bridges the saved GameData and the running game. The first Start in a run reads the JSON save
 * into the static gameData. Every Start pushes that data into the LevelController flags, the
 * Wallet, the volume sliders and the toggle, and into the menu scrollers when game is false. The
 * Get methods copy a control's value back into gameData and apply it at once, and quitting writes
 * gameData to disk. canGame checks that the selected upgrades do not exceed the bought ones.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class GameDataSaver : MonoBehaviour
{
    [SerializeField]
    private Scroller TimeOfDay;
    [SerializeField]
    private Scroller Difficulty;
    [SerializeField]
    private UpgradeScroller Power;
    [SerializeField]
    private UpgradeScroller Handling;
    [SerializeField]
    private UpgradeScroller Braking;
    [SerializeField]
    private UpgradeScroller Durability;
    [SerializeField]
    private Slider Volume;
    [SerializeField]
    private Slider MusicVolume;
    [SerializeField]
    private VolumeSetter volumeSetter;
    [SerializeField]
    private CustomToggle SigmaMode;

    /// <summary>
    /// When true, Start skips LoadScrollers, which are the only reads of the six scroller fields in
    /// Start.
    /// </summary>
    public bool game = false;

    /// <summary>
    /// Static, so it is shared by every instance and survives scene loads; ReadJson replaces it
    /// whole when a save file exists.
    /// </summary>
    public static GameData gameData = new GameData();
    public static string jsonPath = "gameData.json";
    /// <summary>
    /// Ensures the file is read only on the first Start in a run; later scenes reuse the in-memory
    /// gameData, including changes not yet saved.
    /// </summary>
    public static bool jsonRead = false;

    private void Start()
    {
        if (!jsonRead)
        {
            jsonRead = true;
            ReadJson();
            LoadLevelSettings();
            LoadMoney();

            LoadVolumeSettings();
            LoadSigmaMode();
        }
        else
        {
            LoadLevelSettings();
            LoadMoney();

            LoadVolumeSettings();
            LoadSigmaMode();
        }

        if (!game)
        {
            LoadScrollers();
        }
    }

    private void Update()
    {
        
    }

    private void OnApplicationQuit()
    {
        // The Wallet holds the live money, so it is copied into gameData before writing.
        GetMoney();
        SaveToJson();
    }

    public static void SaveToJson()
    {
        string jsonData = JsonUtility.ToJson(gameData, true); // The 'true' parameter makes the JSON formatted for readability
        // Overwrites gameData.json under persistentDataPath with the current gameData.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, jsonPath), jsonData);
    }

    public static void ReadJson()
    {
        string path = Path.Combine(Application.persistentDataPath, jsonPath);
        // With no file, gameData keeps its constructor defaults.
        if (File.Exists(path))
        {
            string jsonData = File.ReadAllText(path);
            gameData = JsonUtility.FromJson<GameData>(jsonData);
        }
    }

    public static void GetMoney()
    {
        gameData.money = Wallet.GetMoney();
    }

    /// <summary>
    /// Difficulty sets the lane directions: 0 leaves both sides true, 1 sets only the left side
    /// false, and any other value sets both false. LoadLevelSettings repeats this mapping, so the
    /// two must be kept in step.
    /// </summary>
    public void GetDifficulty()
    {
        gameData.difficulty = Difficulty.current;

        if (gameData.difficulty == 0)
        {
            LevelController.rightLaneDirection = true;
            LevelController.leftLaneDirection = true;
        }
        else if (gameData.difficulty == 1)
        {
            LevelController.leftLaneDirection = false;
            LevelController.rightLaneDirection = true;
        }
        else
        {
            LevelController.leftLaneDirection = false;
            LevelController.rightLaneDirection = false;
        }
    }
    public void GetVolume()
    {
        gameData.volume = Volume.value;
        volumeSetter.SetVolume(Volume.value);
    }
    public void GetMusicVolume()
    {
        gameData.musicVolume = MusicVolume.value;
        volumeSetter.SetMusicVolume(MusicVolume.value);
    }

    /// <summary>
    /// Any nonzero time of day counts as night.
    /// </summary>
    public void GetTimeOfDay()
    {
        gameData.timeOfDay = TimeOfDay.current;

        if (gameData.timeOfDay == 0)
        {
            LevelController.night = false;
        }
        else
        {
            LevelController.night = true;
        }
    }

    public void GetPower()
    {
        gameData.power = Power.current;
        gameData.boughtPower = Power.boughtLevel;
    }
    public void GetHandling()
    {
        gameData.handling = Handling.current;
        gameData.boughtHandling = Handling.boughtLevel;
    }
    public void GetBraking()
    {
        gameData.braking = Braking.current;
        gameData.boughtBraking = Braking.boughtLevel;
    }
    public void GetDurability()
    {
        gameData.durability = Durability.current;
        gameData.boughtDurability = Durability.boughtLevel;
    }

    public void GetSigmaMode()
    {
        gameData.sigmaMode = SigmaMode.on;
        RyanMode.rm = SigmaMode.on;
    }




    public void LoadMoney()
    {
        Wallet.ResetMoney();
        Wallet.Add(gameData.money);
    }

    public void CompleteTutorial()
    {
        gameData.tutorialed = true;
    }




    /// <summary>
    /// Only reflects the saved state into the menu controls, setting bought levels before selected
    /// levels.
    /// </summary>
    public void LoadScrollers()
    {
        Difficulty.SetScroller(gameData.difficulty);
        TimeOfDay.SetScroller(gameData.timeOfDay);


        Power.SetBought(gameData.boughtPower);
        Handling.SetBought(gameData.boughtHandling);
        Braking.SetBought(gameData.boughtBraking);
        Durability.SetBought(gameData.boughtDurability);

        Power.SetScroller(gameData.power);
        Handling.SetScroller(gameData.handling);
        Braking.SetScroller(gameData.braking);
        Durability.SetScroller(gameData.durability);

    }

    public void LoadLevelSettings()
    {
        if (gameData.timeOfDay == 0)
        {
            LevelController.night = false;
        }
        else
        {
            LevelController.night = true;
        }


        if (gameData.difficulty == 0)
        {
            LevelController.rightLaneDirection = true;
            LevelController.leftLaneDirection = true;
        }
        else if (gameData.difficulty == 1)
        {
            LevelController.leftLaneDirection = false;
            LevelController.rightLaneDirection = true;
        }
        else
        {
            LevelController.leftLaneDirection = false;
            LevelController.rightLaneDirection = false;
        }
    }

    public void LoadVolumeSettings()
    {
        // Both the sliders and volumeSetter get the saved values, so the shown positions match the
        // applied volumes.
        Volume.value = gameData.volume;
        MusicVolume.value = gameData.musicVolume;
        volumeSetter.SetVolume(gameData.volume);
        volumeSetter.SetMusicVolume(gameData.musicVolume);
    }

    public void LoadSigmaMode()
    {
        SigmaMode.SetToggle(gameData.sigmaMode);
        RyanMode.rm = gameData.sigmaMode;
    }


    //Can you play game
    public static bool canGame()
    {
        // Returns false as soon as any selected upgrade level is above its bought level, e.g.
        // power 3 with boughtPower 2; equal or lower levels pass.
        if (gameData.power > gameData.boughtPower)
        {
            return false;
        }
        if (gameData.handling > gameData.boughtHandling)
        {
            return false;
        }
        if (gameData.braking > gameData.boughtBraking)
        {
            return false;
        }
        if (gameData.durability > gameData.boughtDurability)
        {
            return false;
        }

        return true;
    }
}
