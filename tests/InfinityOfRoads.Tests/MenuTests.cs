using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartAndBackMoveBetweenMenusAndExitQuits()
    {
        Program.Start();
        Assert.Contains("panels: Wallet, Menu1", Screen);
        Run("click Start");
        Assert.Contains("panels: Wallet\r", Screen.Replace("\n", "\r\n"));
        Run("wait 30");
        Assert.Contains("panels: Wallet, Menu2", Screen);
        Assert.True(Vector3.Distance(Camera.main.transform.position, GameObject.Find("CameraPosition2").transform.position) < 2f);
        Run("press Cancel", "wait 30");
        Assert.Contains("panels: Wallet, Menu1", Screen);
        Run("press Submit", "wait 30", "click Back", "wait 30", "click Settings");
        Assert.Contains("panels: Wallet, Settings", Screen);
        Run("click Back");
        Assert.Contains("panels: Wallet, Menu1", Screen);
        Assert.False(File.Exists(SavePath));
        Run("press Cancel");
        Assert.True(Application.hasQuit);
        Assert.True(File.Exists(SavePath));
    }

    [Fact]
    public void SettingsSetVolumesAndSigmaModeInMenuAndGame()
    {
        Program.Start();
        Run("click Settings", "slide Volume 0.3", "slide Music 0.5", "click SigmaMode");
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(0.5f, GameObject.Find("Music").GetComponent<AudioSource>().volume);
        Assert.Equal("Off", Find<CustomToggle>().GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.False(RyanMode.rm);
        Run("click Back");
        StartGame();
        Assert.Contains("sticker hidden", Screen);
        Run("press Pause", "click Settings", "slide Volume 0.8", "click SigmaMode");
        Assert.Equal(0.8f, AudioListener.volume);
        Assert.Contains("sticker shown", Screen);
        Assert.True(GameDataSaver.gameData.sigmaMode);
    }

    [Fact]
    public void LevelOptionsStepWithinBoundsAndSetLanesAndNight()
    {
        Menu2();
        Run("click DifficultyRight", "click DifficultyRight", "click DifficultyRight");
        Assert.Contains("Difficulty: Hard", Screen);
        Assert.False(LevelController.rightLaneDirection || LevelController.leftLaneDirection);
        Run("click DifficultyLeft");
        Assert.Contains("Difficulty: Medium", Screen);
        Assert.True(LevelController.rightLaneDirection && !LevelController.leftLaneDirection);
        Run("click TimeOfDayLeft");
        Assert.Contains("TimeOfDay: Day", Screen);
        Run("click TimeOfDayRight", "click TimeOfDayRight");
        Assert.Contains("TimeOfDay: Night", Screen);
        Assert.True(LevelController.night);
        Assert.Equal(1, GameDataSaver.gameData.difficulty);
    }

    [Fact]
    public void ShopSellsOneLevelPastTheBoughtOneAndPlayWaitsForIt()
    {
        GameDataSaver.gameData.money = 1000;
        Menu2();
        Assert.DoesNotContain("PowerPrice", Screen);
        Run("click PowerRight", "click PowerRight");
        Assert.Contains("Power: 2", Screen);
        Assert.Contains("PowerPrice: $500", Screen);
        Run("click Play");
        Assert.Contains("scene 0", Screen);
        Run("click PowerBuy");
        Assert.Contains("Money: $500", Screen);
        Assert.DoesNotContain("PowerPrice", Screen);
        Run("click PowerRight");
        Assert.Contains("PowerPrice: $800", Screen);
        Run("click PowerBuy");
        Assert.Contains("Money: $500", Screen);
        Assert.Equal(1, GameDataSaver.gameData.boughtPower);
        Run("click PowerLeft", "click Play", "wait 1");
        Assert.Contains("scene 1", Screen);
    }

    [Fact]
    public void ChoicesAndPurchasesAreSavedAndReadAtTheNextStart()
    {
        GameDataSaver.gameData.money = 700;
        Menu2();
        Run("click HandlingRight", "click HandlingBuy", "click DifficultyRight", "click TimeOfDayRight", "click Back", "wait 30",
            "click Settings", "slide Volume 0.4", "slide Music 0.6", "click SigmaMode", "click Back", "click Exit");
        GameData saved = Saved;
        Assert.Equal((200, 1, 1, 1, 1, 0.4f, 0.6f, false), (saved.money, saved.handling, saved.boughtHandling, saved.difficulty, saved.timeOfDay, saved.volume, saved.musicVolume, saved.sigmaMode));

        GameDataSaver.gameData = new GameData();
        GameDataSaver.jsonRead = false;
        Menu2();
        Assert.Contains("Money: $200", Screen);
        Assert.Contains("Handling: 2", Screen);
        Assert.Contains("Difficulty: Medium", Screen);
        Assert.Contains("TimeOfDay: Night", Screen);
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.False(RyanMode.rm);
    }

    [Fact]
    public void PlayAppliesTheChosenUpgradesLanesAndTimeOfDay()
    {
        GameDataSaver.gameData = new GameData { power = 2, boughtPower = 2, handling = 1, boughtHandling = 1, braking = 3, boughtBraking = 3, durability = 2, boughtDurability = 2, difficulty = 2, timeOfDay = 1 };
        StartGame();
        var pm = Player.GetComponent<PlayerMovement>();
        Assert.Equal((120f, 11f, 13f), (pm.Power, pm.handling, pm.brakingPower));
        Assert.Contains("Durability: 140", Screen);
        Assert.False(LevelController.rightLaneDirection || LevelController.leftLaneDirection);
        Assert.True(LevelController.night);
    }

    [Fact]
    public void MoneySpentInTheShopStaysSpentThroughPlayAndQuitting()
    {
        GameDataSaver.gameData.money = 600;
        Menu2();
        Run("click BrakingRight", "click BrakingBuy", "click Play", "wait 1");
        Assert.Equal(100, Saved.money);
        Assert.Equal(100, Wallet.GetMoney());
        Run("click Next", "click Next", "press Pause", "click Menu", "click Back", "wait 30", "click Exit");
        Assert.Equal(100, Saved.money);
    }
}
