/*
 * Drives a running game through the GameTest harness to check how road pieces chain as the player
 * advances, and how traffic grows with the level. The level counter, car counts, spawn counts and
 * menu flags are static fields shared by every test, so the last test sets them by hand and
 * expects StaticReset to bring them all back to start values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoadTests : GameTest
{
    [Fact]
    public void ReachingTheInfinitorPutsTheNextPieceAheadAndThePieceBehindIsRemoved()
    {
        StartGame();
        Assert.Contains("road: Level0 |", Screen);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Obstacle").Length);
        // The 1000-step cap ends the loop even if the car never passes z 203, so the asserts below
        // fail rather than the test hanging.
        for (int i = 0; i < 1000 && Player.transform.position.z < 203f; i++) Run("drive 1 0 1");
        Assert.Contains("road: Level1 |", Screen);
        // Level1 should sit exactly one LevelLength ahead of Level0, and the level collider should
        // sit two LevelLengths past -100.
        Assert.Equal(Scenes.LevelLength, GameObject.Find("Level1").transform.position.z);
        Assert.Equal(-100f + 2 * Scenes.LevelLength, GameObject.FindGameObjectWithTag("LevelCollider").transform.position.z);
        // Only obstacles beyond the first piece are counted, so the two obstacles seen at start
        // must have been matched by two new ones on Level1.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Obstacle").Count(o => o.transform.position.z > Scenes.LevelLength));
    }

    [Fact]
    public void EverySixthLevelAddsTwoCarsUpToTheCap()
    {
        StartGame();
        var collider = Player.GetComponent<Collider>();
        Transform piece = GameObject.Find("Level0").transform;
        // Each tuple is the level before entry, the car count before, and the count expected
        // after. Levels 5, 11 and 17 are six apart: 5 takes 2 to 4, 11 takes 10 to 12, but 17
        // leaves 12 at 12. Level 4 changes nothing.
        foreach (var (level, cars, expected) in new[] { (4, 2, 2), (5, 2, 4), (11, 10, 12), (17, 12, 12) })
        {
            LevelController.level = level;
            TrafficSpawner.numberOfCarsToSpawn = cars;
            // The trigger is invoked directly with the player's collider instead of driving there,
            // and the piece for the next round is then looked up as Level(level+1).
            Call(piece.Find("Infinitor").GetComponent<Infinitor>(), "OnTriggerEnter", collider);
            piece = GameObject.Find("Level" + (level + 1)).transform;
            Assert.Equal(expected, TrafficSpawner.numberOfCarsToSpawn);
        }
    }

    [Fact]
    public void StaticResetStartsTheLevelAnew()
    {
        LevelController.level = 9;
        TrafficSpawner.numberOfCarsToSpawn = 8;
        TrafficSpawner.carsSpawned = TrafficSpawner.obstaclesSpawned = TrafficSpawner.collectiblesSpawned = 5;
        GameMenuScript.gameOver = GameMenuScript.paused = true;
        LevelController.StaticReset();
        // A single tuple compares all seven reset values at once, so any one mismatch shows the
        // whole set.
        Assert.Equal((0, 2, 0, 0, 0, false, false), (LevelController.level, TrafficSpawner.numberOfCarsToSpawn, TrafficSpawner.carsSpawned,
            TrafficSpawner.obstaclesSpawned, TrafficSpawner.collectiblesSpawned, GameMenuScript.gameOver, GameMenuScript.paused));
    }
}
