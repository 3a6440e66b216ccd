using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    private static PlayerLife Life => Player.GetComponent<PlayerLife>();
    private static int Durability => Get<int>(Life, "durability");

    private static void DriveUntilGone(GameObject target)
    {
        // The 300-frame cap stops the loop if the target is never removed. It ends early once the
        // target is inactive or its collider is off.
        for (int i = 0; i < 300 && target.activeInHierarchy && target.GetComponent<Collider>().enabled; i++) Run("drive 1 0 1");
    }

    [Fact]
    public void DistanceScoresTimesSpeedWrongWayAndOvertakes()
    {
        // Difficulty 1 is what makes 150 frames of full throttle reach the x3 High Speed band
        // checked below.
        GameDataSaver.gameData.difficulty = 1;
        StartGame();
        Run("drive 1 0 150");
        Assert.Contains("Notice1: High Speed  x3", Screen);
        Assert.Contains("Multiplier: x3", Screen);
        int distance = Player.GetComponent<Scorer>().distanceScore;
        // The distance score counts travel past z = 10 at between x2.5 and x3. At z = 110 it must
        // lie in 250..300.
        Assert.InRange(distance, 2.5f * (Player.transform.position.z - 10f), 3f * (Player.transform.position.z - 10f));
        Assert.Contains("Score: " + distance, Screen);
        // With no forward force the car stays put, so the player has to pass it closely.
        PlaceCar(1, Player.transform.position.z + 30f).forwardForce = 0f;
        Run("drive 1 0 40");
        Assert.Contains("Message1: Close Overtake  +", Screen);
        // Steering -1 moves the car into the other lanes, which sets off the wrong-way multiplier.
        Run("drive 1 -1 20");
        Assert.Contains("Notice2: Wrong way  x2", Screen);
        // 150 frames is long enough for the overtake message to age off the board.
        Run("wait 150");
        Assert.DoesNotContain("Close Overtake", Screen);
    }

    [Fact]
    public void CrashesDamageTheCarAndDestroyWhatWasHit()
    {
        // The raised durability lets the car survive the traffic hit and the obstacle below.
        GameDataSaver.gameData = new GameData { durability = 10, boughtDurability = 10 };
        StartGame();
        Run("drive 1 0 100");
        TrafficCarMovement car = PlaceCar(2, Player.transform.position.z + 40f);
        car.forwardForce = 0f;
        DriveUntilGone(car.gameObject);
        Assert.True(car.GetComponent<TrafficDestroyer>().destroyed);
        Assert.Contains("Message1: Destroyed traffic  +", Screen);
        Assert.InRange(Durability, 1, 250);
        Assert.True(Get<AudioSource>(Life, "impact1").isPlaying);
        Assert.True(GameObject.Find("DurabilityBar").GetComponent<UnityEngine.UI.Image>().fillAmount < 0.9f);
        Assert.NotEqual(0f, GameObject.Find("Durabilitymeter").transform.localRotation.eulerAngles.z);
        int durability = Durability;
        GameObject obstacle = Place(Scenes.Obstacle(), Scenes.Lanes[1], Player.transform.position.z + 40f);
        DriveUntilGone(obstacle);
        Assert.Contains("Message1: Destroyed obstacle  +", Screen);
        // One obstacle costs exactly 48 durability here.
        Assert.Equal(durability - 48, Durability);
        Place(Scenes.Hole(), Scenes.Lanes[1], Player.transform.position.z + 40f);
        float speed = Body.velocity.z;
        // No throttle, so the drop in speed below can't be hidden by the car speeding up.
        Run("drive 0 0 30");
        Assert.Contains("Message1: Ran over hole  +", Screen);
        Assert.True(Body.velocity.z < speed * 0.8f);
        Run("wait 150");
        Assert.Contains("traffic 0,", Screen);
        Assert.False(obstacle.activeInHierarchy);
        // This leaves a small reserve, which should be low enough to start the second smoke
        // effect.
        Life.dealDamage(Durability - 20);
        Run("wait 1");
        Assert.True(Get<ParticleSystem>(Life, "smoke2").isPlaying);
    }

    [Fact]
    public void PickUpsRepairRaiseTheMultiplierAndBoostPower()
    {
        StartGame();
        // dealDamage takes two off each hit (see RuleTests), so 52 leaves 50. The repair pick-up
        // then brings it to the 70 checked below.
        Life.dealDamage(52);
        Run("drive 1 0 60");
        foreach (var (kind, message) in new[] { ("RepairPickUp", "Picked up +20 durability"), ("MultiplierPickUp", "Picked up +x2"), ("SpeedPickUp", "Picked up speed boost") })
        {
            GameObject pickUp = Place(Scenes.PickUp(kind, kind.Replace("PickUp", "").ToLower()), Scenes.Lanes[1], Player.transform.position.z + 60f);
            Run("drive 1 0 5");
            // Pick-ups move away from their 0.3 placing height. They also turn to face back along
            // the road.
            Assert.NotEqual(0.3f, pickUp.transform.position.y);
            Assert.True(pickUp.transform.forward.z < -0.9f);
            DriveUntilGone(pickUp);
            Assert.Contains("Message1: " + message, Screen);
        }
        Assert.Equal(70, Durability);
        // Checked as a lower bound because the base multiplier decays while driving.
        Assert.True(Player.GetComponent<Scorer>().BaseScoreMultiplier >= 2.5f);
        Assert.Equal(0.2f, Get<float>(Player.GetComponent<PlayerMovement>(), "powerBoost"));
        Assert.Contains("collectibles 0", Screen);
    }

    [Fact]
    public void AtZeroDurabilityTheGameOverPanelShowsTheScoreAndSavesTheEarnings()
    {
        GameDataSaver.gameData.money = 50;
        StartGame(menuFrames: 500);
        Run("drive 1 0 100");
        // An oncoming car in lane 2 makes a head-on crash that ends the run.
        PlaceCar(2, Player.transform.position.z + 60f, forward: false);
        Run("drive 1 0 60");
        Assert.Contains("Durability: 0", Screen);
        Run("wait 30");
        Assert.False(Player.GetComponent<PlayerMovement>().enabled);
        Assert.Contains("panels: GameUI", Screen);
        Run("wait 100");
        Assert.Contains("panels: GameOver", Screen);
        int score = Player.GetComponent<Scorer>().GetScore();
        Assert.Contains("FinalScore: Score: " + score, Screen);
        // Earnings use integer division: a score of 1234 earns $123.
        Assert.Contains("Earned: $" + score / 10, Screen);
        Assert.Contains("ObjectsDestroyed: Objects Destroyed: 1", Screen);
        Assert.Contains("Time: Time: 00:04", Screen);
        Assert.Equal(50 + score / 10, Saved.money);
        // Submit restarts the run and must put timeScale back to 1.
        Run("press Submit");
        Assert.Contains("panels: GameUI", Screen);
        Assert.Equal(1f, Time.timeScale);
        Life.dealDamage(500);
        Run("wait 110");
        Assert.Contains("Time: Time: 00:02", Screen);
        Run("press Cancel");
        Assert.Contains("scene 0 | panels: Wallet, Menu2", Screen);
    }

    [Fact]
    public void PauseResumesRestartsAndTheTutorialShowsOnTheFirstGameOnly()
    {
        Menu2();
        Run("click Play", "wait 1");
        // The first game opens the tutorial with time stopped.
        Assert.Contains("panels: GameUI, Tutorial1", Screen);
        Assert.Equal(0f, Time.timeScale);
        var engine = Player.GetComponent<EngineSound>();
        engine.UnPauseAll();
        // UnPauseAll must not start the engine sound while the tutorial is open.
        Assert.False(Get<AudioSource>(engine, "soundOn").isPlaying);
        Run("press Submit");
        Assert.Contains("panels: GameUI, Tutorial2", Screen);
        Run("press Submit", "drive 1 0 100", "press Pause");
        Assert.Contains("panels: GameUI, Pause", Screen);
        Assert.True(GameDataSaver.gameData.tutorialed);
        float z = Player.transform.position.z;
        Run("wait 10");
        Assert.Equal(z, Player.transform.position.z);
        Run("click Settings");
        Assert.Contains("panels: GameUI, GameSettings", Screen);
        Run("press Cancel", "press Pause");
        // With line ends turned into \r\n, the \r proves GameUI is the only panel open.
        Assert.Contains("panels: GameUI\r", Screen.Replace("\n", "\r\n"));
        Run("wait 10");
        Assert.True(Player.transform.position.z > z);
        Assert.True(LevelController.level > 0);
        Run("press Cancel", "click Restart", "wait 1");
        Assert.Contains("panels: GameUI\r", Screen.Replace("\n", "\r\n"));
        Assert.Equal(0, LevelController.level);
        Run("press Pause", "click Menu");
        Assert.Contains("scene 0", Screen);
        // Clearing the in-memory data and jsonRead makes the next start read the saved data again.
        // The tutorial stays off only if tutorialed was saved.
        Application.Quit();
        GameDataSaver.gameData = new GameData();
        GameDataSaver.jsonRead = false;
        Program.Start();
        Run("click Play", "wait 1");
        Assert.Contains("panels: GameUI\r", Screen.Replace("\n", "\r\n"));
    }

    [Fact]
    public void TheSkyAndLightsFollowTheTimeOfDay()
    {
        // Time of day 1 is Night, as the scroller in RuleTests shows.
        GameDataSaver.gameData.timeOfDay = 1;
        StartGame();
        Assert.Contains("sky RGBA(0.050, 0.050, 0.100, 1.000)", Screen);
        Light headlights = Player.transform.Find("Car").Find("Headlights").GetComponent<Light>();
        Assert.True(headlights.enabled);
        Assert.Equal(0f, GameObject.Find("Sun").GetComponent<Light>().intensity);
        LevelController.night = false;
        // A change of the night flag only takes effect on the next frame.
        Run("wait 1");
        Assert.Contains("sky RGBA(0.470, 0.750, 0.900, 1.000)", Screen);
        Assert.False(headlights.enabled);
    }

    [Fact]
    public void TheCursorHidesInTheGameWhileTheMouseRestsAndStaysInTheMenu()
    {
        Program.Start();
        Run("wait 100");
        Assert.Contains("cursor shown", Screen);
        StartGame();
        Run("wait 40");
        Assert.Contains("cursor hidden", Screen);
        Run("mouse 1");
        Assert.Contains("cursor shown", Screen);
        // The cursor is still shown 45 frames after the mouse moved. By 55 frames it is hidden
        // again.
        Run("wait 45");
        Assert.Contains("cursor shown", Screen);
        Run("wait 10");
        Assert.Contains("cursor hidden", Screen);
    }
}
