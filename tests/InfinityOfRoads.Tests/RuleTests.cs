/*
 * Checks game rules one at a time against a started game or the second menu: upgrade and option
 * scrollers, the can-play check and the wallet, score multipliers, damage, hits on traffic and
 * holes, the message board and gears. Most tests set fields or static game data directly and then
 * call the method under test, or advance frames with Run commands.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>
    /// GameObject.Find returns null when no object has the name, so a renamed object ends the test
    /// with a NullReferenceException.
    /// </summary>
    private static T Shown<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    [Fact]
    public void UpgradePricesRiseByHalfRoundedToHundredsAndArrowsStopPastTheBoughtLevel()
    {
        Menu2();
        var power = Shown<UpgradeScroller>("PowerScroller");
        // The expected price for each bought count runs 500, 800, 1100, 1700, 2500.
        foreach (var (bought, price) in new[] { (0, 500), (1, 800), (2, 1100), (3, 1700), (4, 2500) })
        {
            power.SetBought(bought);
            Assert.Equal(price, power.price);
        }
        // With four levels bought, asking for 6 leaves current at 4. Two Right presses then stop
        // at 5, one past the bought level.
        power.SetScroller(6);
        Assert.Equal(4, power.current);
        power.Right();
        power.Right();
        Assert.Equal(5, power.current);
        // With 11 bought and 11 shown, Right stays at 11 until loop is on. It then wraps to 0, and
        // Left wraps back to 11.
        power.SetBought(11);
        power.SetScroller(11);
        power.Right();
        Assert.Equal(11, power.current);
        power.loop = true;
        power.Right();
        Assert.Equal(0, power.current);
        power.Left();
        Assert.Equal(11, power.current);
        // A bought count of 12 is expected to read back as level 0.
        power.SetBought(12);
        Assert.Equal(0, power.boughtLevel);
    }

    [Fact]
    public void ScrollersStopAtTheirEndsOrLoopAndIgnoreChoicesPastThem()
    {
        Menu2();
        // This scroller has two positions. Left at 0 stays put without loop, wraps to 1 ("Night")
        // with loop, and SetScroller(2) is ignored.
        var time = Shown<Scroller>("TimeOfDayScroller");
        time.Left();
        Assert.Equal(0, time.current);
        time.loop = true;
        time.Left();
        Assert.Equal((1, "Night"), (time.current, Shown<TextMeshProUGUI>("TimeOfDay").text));
        time.Right();
        Assert.Equal(0, time.current);
        time.SetScroller(2);
        Assert.Equal(0, time.current);
    }

    [Fact]
    public void CanGameOnlyWithEveryChosenLevelBoughtAndTheWalletNeverOverdraws()
    {
        // Chosen levels at or below the bought ones pass: power 1 of 1 bought, handling 2 of 3
        // bought.
        GameDataSaver.gameData = new GameData { power = 1, boughtPower = 1, handling = 2, boughtHandling = 3 };
        Assert.True(GameDataSaver.canGame());
        foreach (string field in new[] { "power", "handling", "braking", "durability" })
        {
            // A fresh GameData is made for each field, so exactly one level is chosen above its
            // bought level of 0 and the check must fail.
            var data = GameDataSaver.gameData = new GameData();
            typeof(GameData).GetField(field).SetValue(data, 1);
            Assert.False(GameDataSaver.canGame());
        }
        // The zero balance at the end assumes the wallet starts empty in this test.
        Wallet.Add(300);
        Assert.False(Wallet.Spend(301));
        Assert.True(Wallet.Spend(300));
        Assert.Equal(0, Wallet.GetMoney());
    }

    [Fact]
    public void ScoreMultipliersFollowSpeedBandsWrongWayStreakCapAndDecay()
    {
        GameDataSaver.gameData.difficulty = 2;
        StartGame();
        var scorer = Player.GetComponent<Scorer>();
        var info = Find<InfoBoard>();
        // The local helper converts km/h to m/s, puts the car at lane position x, sets the base
        // multiplier and recomputes the score multiplier.
        float Multiplier(float kph, float x, float baseMultiplier = 1f)
        {
            Body.velocity = new Vector3(0, 0, kph / 3.6f);
            Player.transform.position = new Vector3(x, 0, 20);
            scorer.BaseScoreMultiplier = baseMultiplier;
            scorer.UpdateScoreMultiplier();
            return scorer.scoreMultiplier;
        }
        LevelController.rightLaneDirection = true;
        // At difficulty 2 with base 2 at x 6.5, the expected results are: 90 km/h keeps 2, 70
        // gives 1, 120 gives 3, 160 gives 4 with a speed message, and 210 with base 12.34 is
        // capped at 30.
        Assert.Equal(2f, Multiplier(90f, 6.5f, 2f));
        Assert.Null(info.speedInfo);
        Assert.Equal(1f, Multiplier(70f, 6.5f, 2f));
        Assert.Equal(3f, Multiplier(120f, 6.5f, 2f));
        Assert.Equal(4f, Multiplier(160f, 6.5f, 2f));
        Assert.Equal("High Speed  x2", info.speedInfo);
        Assert.Equal(30f, Multiplier(210f, 6.5f, 12.34f));
        // At x 3 with the right lane direction set, base 1 doubles to 2 with a wrong-way message.
        // Flipping the lane direction flags below removes that bonus.
        Assert.Equal(2f, Multiplier(90f, 3f));
        Assert.Equal("Wrong way  x2", info.wrongWayInfo);
        LevelController.rightLaneDirection = false;
        Assert.Equal(2f, Multiplier(90f, 6.5f));
        LevelController.leftLaneDirection = true;
        Assert.Equal(1f, Multiplier(90f, 3f));
        Assert.Null(info.wrongWayInfo);
        // Each step is one decay: 7 to 6.6, 5 to 4.7, 3 to 2.8, 2 to 1.9. At 1 it stays at 1.
        // Values are compared to four decimals.
        foreach (var (from, to) in new[] { (7f, 6.6f), (5f, 4.7f), (3f, 2.8f), (2f, 1.9f), (1f, 1f) })
        {
            scorer.BaseScoreMultiplier = from;
            scorer.BaseMultiplierDecrease();
            Assert.Equal(to, scorer.BaseScoreMultiplier, 4);
        }
    }

    [Fact]
    public void DamageCountsSideHitsLessAndSmallHitsNotAtAll()
    {
        StartGame();
        var life = Player.GetComponent<PlayerLife>();
        // For the same inputs, a head-on hit is expected to cost 14 and a side hit 5.
        Assert.Equal(14f, life.GetDamage(10f, 4f, false));
        Assert.Equal(5f, life.GetDamage(10f, 4f, true));
        // A hit of 2 leaves durability at 100, and a hit of 3 takes it to 99.
        life.dealDamage(2);
        Assert.Equal(100, Get<int>(life, "durability"));
        life.dealDamage(3);
        Assert.Equal(99, Get<int>(life, "durability"));
    }

    [Fact]
    public void TrafficAndObstaclesAreScratchedUntilAHitOutdoesWhatTheyTake()
    {
        StartGame();
        var life = Player.GetComponent<PlayerLife>();
        TrafficCarMovement car = PlaceCar(1, 100f);
        car.forwardForce = 0f;
        GameObject obstacle = Place(Scenes.Obstacle(), Scenes.Lanes[0], 150f);
        void Hit(GameObject hit, MonoBehaviour destroyer)
        {
            // The hit is forced to count as head-on, at 8 along z, and delivered by calling the
            // destroyer's collision handler directly.
            hit.GetComponent<CollisionSide>().side = false;
            life.currentVelocity = new Vector3(0, 0, 8f);
            Call(destroyer, "OnCollisionEnter", new Collision { gameObject = Player });
        }
        var traffic = car.GetComponent<TrafficDestroyer>();
        var ob = obstacle.GetComponent<ObstacleDestroyer>();
        Run("wait 60");
        Hit(car.gameObject, traffic);
        Hit(obstacle, ob);
        // The first pair of hits only scratches: the car stays with 7 still needed and the
        // obstacle with 2, while durability drops by 14 and 6.
        Assert.Equal((false, 7f, false, 2f), (traffic.destroyed, traffic.damageToDestroy, ob.destroyed, ob.damageToDestroy));
        Assert.Equal(100 - 14 - 6, Get<int>(life, "durability"));
        Run("wait 60");
        // Sixty frames later the board shows the scratch bonus of 40.
        Assert.Contains("Message1: Scratched traffic  +40", Screen);
        Hit(car.gameObject, traffic);
        Hit(obstacle, ob);
        Assert.True(traffic.destroyed && ob.destroyed);
    }

    [Fact]
    public void HolesHurtSlowCarsMostAndSlowThemByTheDamage()
    {
        StartGame();
        var hole = Place(Scenes.Hole(), Scenes.Lanes[0], 150f).GetComponent<Hole>();
        var life = Player.GetComponent<PlayerLife>();
        Run("wait 1");
        // Each tuple is speed, z velocity after the hole, and durability after. At 0.5 nothing
        // changes. At 10 the car drops to 1 and durability to 57. At 120 the speed is kept and no
        // further damage is taken.
        foreach (var (speed, after, durability) in new[] { (0.5f, 0.5f, 100), (10f, 1f, 57), (120f, 120f, 57) })
        {
            Body.velocity = new Vector3(0, 0, speed);
            Call(hole, "OnTriggerEnter", Player.GetComponent<Collider>());
            Assert.Equal(after, Body.velocity.z, 4);
            Assert.Equal(durability, Get<int>(life, "durability"));
        }
    }

    [Fact]
    public void TheInfoBoardShiftsNewMessagesInAndAgesTheOldestOut()
    {
        StartGame();
        var info = Find<InfoBoard>();
        // Five messages are added but only four lines show, newest first, so m1 is pushed out.
        for (int i = 1; i <= 5; i++) info.AddInfo("m" + i);
        Run("wait 1");
        Assert.Contains("Message1: m5\nMessage2: m4\nMessage3: m3\nMessage4: m2\n", Screen.Replace("\r", ""));
        // After 160 frames the oldest shown line has aged out and Message4 is empty.
        Run("wait 160");
        Assert.Contains("Message3: m3\nMessage4: \n", Screen.Replace("\r", ""));
        info.RemoveAll();
        Run("wait 1");
        Assert.Contains("Message1: \n", Screen.Replace("\r", ""));
        // A message added 150 frames after RemoveAll must still age out within 160 frames.
        Run("wait 150");
        info.AddInfo("m6");
        Run("wait 160");
        Assert.Contains("Message1: \n", Screen.Replace("\r", ""));
    }

    [Fact]
    public void GearsShiftDownAsTheCarSlowsAndReverseNeedsTheCarStopped()
    {
        StartGame();
        var pm = Player.GetComponent<PlayerMovement>();
        // After full throttle and a 700-frame coast, the gear is back to 1.
        Run("drive 1 0 250", "wait 700");
        Assert.Equal("1", Shown<TextMeshProUGUI>("Gear").text);
        // One frame of reverse input does not engage reverse, but 200 frames does. One frame
        // forward keeps reverse, and 100 frames clears it.
        Run("drive -1 0 1");
        Assert.False(pm.reverse);
        Run("drive -1 0 200");
        Assert.True(pm.reverse);
        Run("drive 1 0 1");
        Assert.True(pm.reverse);
        Run("drive 1 0 100");
        Assert.False(pm.reverse);
    }
}
