/*
 * Checks traffic behaviour in a running game: spawning on a new piece, following and braking, lane
 * changes with blinkers, removal at the piece's end, and lane choice by road direction. Tests read
 * private fields and call private methods through the harness helpers, and temporarily overwrite
 * static tuning values on TrafficCarMovement.
 */
using UnityEngine;
using Xunit;

public class TrafficTests : GameTest
{
    /// <summary>
    /// The scene is searched on each access, so the array counts only cars alive at that moment.
    /// </summary>
    private static TrafficCarMovement[] Cars => UnityEngine.Object.FindObjectsOfType<TrafficCarMovement>();

    [Fact]
    public void EnteringAPieceSpawnsTrafficOnFreeMarkersDrivingItsLanesWay()
    {
        GameDataSaver.gameData.difficulty = 1;
        // At difficulty 1, three cars and one obstacle are expected 50 frames after start.
        StartGame(quiet: false);
        Run("wait 50");
        Assert.Equal(3, Cars.Length);
        Assert.Equal(1, TrafficSpawner.obstaclesSpawned);
        foreach (TrafficCarMovement car in Cars)
        {
            // Lanes is zero-based while currentLane starts at 1, hence the -1.
            Assert.Equal(Scenes.Lanes[car.currentLane - 1], car.transform.position.x);
            // Lanes 1 and 2 should drive toward +z facing 0 degrees, and lanes 3 and 4 should face
            // 180 degrees, within one degree.
            Assert.Equal(car.currentLane <= 2, car.GetComponent<Rigidbody>().velocity.z > 0f);
            Assert.Equal(car.currentLane <= 2 ? 0f : 180f, car.transform.rotation.eulerAngles.y, 1);
        }
        Run("wait 500");
        Assert.True(TrafficSpawner.carsSpawned > 2);
    }

    [Fact]
    public void ACarFollowsAndBrakesBehindAnotherThenChangesLaneWithBlinkers()
    {
        StartGame();
        // The rear car is faster in the same lane, so it must close in, brake and then leave lane
        // 3.
        TrafficCarMovement front = PlaceCar(3, 100f), rear = PlaceCar(3, 20f);
        front.forwardForce = 0.5f;
        rear.forwardForce = 2f;
        bool braked = false, blinked = false, dimmed = false;
        // The loop stops early once the blinker has been seen both lit and dimmed, or after 600
        // frames.
        for (int i = 0; i < 600 && !(blinked && dimmed); i++)
        {
            Run("wait 1");
            // Braking counts only when the brake light is on and the rear car has taken the front
            // car's force of 0.5.
            braked |= Get<Light[]>(rear, "brakeLights")[0].enabled && rear.forwardForce == 0.5f;
            Light blinker = Get<Light[]>(rear, rear.currentLane == 4 ? "leftBlinkers" : "rightBlinkers")[0];
            blinked |= blinker.enabled && blinker.intensity == 1f;
            dimmed |= blinker.enabled && blinker.intensity == 0f;
        }
        Assert.True(braked);
        Assert.NotEqual(3, rear.currentLane);
        Assert.True(blinked && dimmed);
        UnityEngine.Object.Destroy(rear.gameObject);
        // Unity destroys objects at the end of the frame, so one frame passes before the blinkers
        // are checked.
        Run("wait 1");
        Assert.False(Get<Light[]>(rear, "rightBlinkers")[0].enabled || Get<Light[]>(rear, "leftBlinkers")[0].enabled);

        // A slower car ahead seen by the first ray alone still lights the brake lights.
        Place(Scenes.TrafficCar(), Scenes.Lanes[0] - 1.2f, front.transform.position.z + 10f).GetComponent<TrafficCarMovement>().currentLane = 1;
        // The follower starts level with the stopped front car but in lane 1, at 30 along z,
        // behind the offset car placed above.
        TrafficCarMovement follower = PlaceCar(1, front.transform.position.z);
        follower.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 30f);
        Run("wait 1");
        Assert.True(Get<Light[]>(follower, "brakeLights")[0].enabled);
    }

    [Fact]
    public void TheAnnihilatorRemovesTrafficAtThePiecesEnd()
    {
        StartGame();
        // A car near the piece's end is counted after 50 frames and gone after another 100.
        PlaceCar(1, 180f);
        Run("wait 50");
        Assert.Contains("traffic 1,", Screen);
        Run("wait 100");
        Assert.Contains("traffic 0,", Screen);
    }

    [Fact]
    public void LaneChangesKeepToTheRoadsDirections()
    {
        StartGame();
        // The car in lane 2 at 160 sits beside the lane-1 car, blocking its only neighbour lane.
        TrafficCarMovement car = PlaceCar(4, 100f), blocked = PlaceCar(1, 150f);
        PlaceCar(2, 160f);
        Run("wait 1");
        LevelController.leftLaneDirection = false;
        Call(blocked, "ChangeLane");
        // The cooldown is zeroed so the second car can change right after the blocked one's
        // attempt.
        Static(typeof(TrafficCarMovement), "changeLaneCooldown", 0f);
        Call(car, "ChangeLane");
        // The lane-4 car moves to 3, and the blocked car stays in 1.
        Assert.Equal((3, 1), (car.currentLane, blocked.currentLane));
        Run("wait 60");
        Assert.True(Get<bool>(blocked, "canChangeLane"));
        // Each pair is the lane set and the lane expected after one ChangeLane under the current
        // direction flags.
        foreach (var (from, to) in new[] { (3, 4), (4, 3), (1, 2) })
        {
            car.currentLane = from;
            Run("wait 1");
            Call(car, "ChangeLane");
            Assert.Equal(to, car.currentLane);
        }
        // With the random chance at 1, at least two lane changes are expected in 250 frames.
        Static(typeof(TrafficCarMovement), "randomLaneChangeChance", 1f);
        int changes = 0;
        for (int i = 0, lane = car.currentLane; i < 250; i++, lane = car.currentLane)
        {
            Run("wait 1");
            if (car.currentLane != lane) changes++;
        }
        Assert.True(changes >= 2);
        // The statics are shared across tests, so they are put back to 0.01 and 10 afterwards.
        Static(typeof(TrafficCarMovement), "randomLaneChangeChance", 0.01f);
        Static(typeof(TrafficCarMovement), "changeLaneCooldown", 10f);
    }
}
