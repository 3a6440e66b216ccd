/*
 * Builds the game scene in code. Game creates the ground, the player car with its child parts, the
 * HUD, the menus, the camera and the sun, then wires their scripts' fields and button handlers
 * through Build's helpers. Level, TrafficCar, Obstacle, Hole and PickUp each return a root marked
 * as a prefab, which serves only as a template. The level keeps the car, obstacle and pick-up
 * prefabs in its spawners. Only the copy instantiated at the end of Game, named Level0, enters the
 * scene. Lanes, the middle line at x 4.75 and LevelLength fix where markers, triggers, sidewalks
 * and the ground sit.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Length of one road piece along z. The marker loop, the Infinitor and LevelDestructor
    /// triggers, the sidewalks, RoadPosition and the annihilator all derive from it, and the ground
    /// box is twice this long.
    /// </summary>
    public const float LevelLength = 198.5f;
    // x of the lane markers 1 to 4: 1 and 2 on the right of the middle line at 4.75, 3 and 4 on the left.
    public static readonly float[] Lanes = { 10f, 6.5f, 3f, -0.5f };

    public static void Game()
    {
        // One obstacle prefab is used twice: as a traffic obstacle next to the hole, and as the
        // only sidewalk obstacle, passed as Level's last argument.
        GameObject obstacle = Obstacle();
        GameObject level = Level(new[] { TrafficCar() }, new[] { obstacle, Hole() },
            new[] { PickUp("RepairPickUp", "repair"), PickUp("MultiplierPickUp", "multiplier"), PickUp("SpeedPickUp", "speed") }, obstacle);

        // The ground is centred under the middle line. Its box is 24 across, the same as the level
        // triggers, and 397 long (2 × 198.5).
        GameObject ground = Make("Ground", null, 4.75f, -1f, -100f);
        ground.tag = "LevelCollider";
        Box(ground, 0f, 0f, 0f, 24f, 2f, 2f * LevelLength);

        // This one music source is shared: PlayerLife, GameMenuScript and the settings panel all
        // receive the same AudioSource.
        var music = Make("Music").AddComponent<AudioSource>();
        music.Play();
        GameObject canvas = Make("Canvas");
        var sound = canvas.AddComponent<AudioSource>();

        GameObject hud = Panel(canvas, "GameUI");
        GameObject infoObject = Make("InfoBoard", hud);
        infoObject.tag = "Info";
        // The single InfoBoard gets two notice texts and four message texts. The same board is
        // then handed to Scorer, PickUper and PlayerLife.
        var info = infoObject.AddComponent<InfoBoard>();
        Set(info, "board1", new[] { Text(infoObject, "Notice1"), Text(infoObject, "Notice2") });
        Set(info, "board2", new[] { Text(infoObject, "Message1"), Text(infoObject, "Message2"), Text(infoObject, "Message3"), Text(infoObject, "Message4") });

        // The player starts at x 6.5, the value of Lanes[1], just right of the middle line, and at
        // z 10.
        GameObject player = Make("Player", null, Lanes[1], 0f, 10f);
        player.tag = "Player";
        // SteeringRotation on the front wheels is given this Rigidbody through player.GetComponent
        // further down, so the Rigidbody must be added before that call.
        player.AddComponent<Rigidbody>();
        Box(player, 0f, 0.5f, 0f, 1.8f, 1f, 4f);
        var pm = player.AddComponent<PlayerMovement>();
        var pl = player.AddComponent<PlayerLife>();
        var scorer = player.AddComponent<Scorer>();
        var es = player.AddComponent<EngineSound>();
        var pickUper = player.AddComponent<PickUper>();
        player.AddComponent<Upgrader>();

        GameObject car = Make("Car", player);
        // The car body and the camera position both go through Tilt, so they share the same tilt
        // settings.
        Tilt(car, player);
        GameObject front = Make("Front", car);
        front.tag = "Front";
        // Boxes here are placed by their centre; the body's 1-high box is centred at y 0.5. So
        // this 0.6-long trigger at z 2.3 covers z 2.0 to 2.6, directly ahead of the 4-long body,
        // which ends at z 2.
        Box(front, 0f, 0.5f, 2.3f, 1.8f, 1f, 0.6f, true);
        GameObject sticker = Make("RyanMode", car);
        sticker.AddComponent<SpriteRenderer>();
        sticker.AddComponent<RyanMode>();
        GameObject headlights = Make("Headlights", car);
        headlights.AddComponent<Light>();
        headlights.AddComponent<LightSwitch>();
        // The camera point sits 3 up and 8 behind the player. It is handed to the main camera's
        // CameraPositioner as Position.
        GameObject cameraPosition = Make("CameraPosition", player, 0f, 3f, -8f);
        Tilt(cameraPosition, player);
        GameObject frontWheels = Make("FrontWheels", player);
        Set(frontWheels.AddComponent<SteeringRotation>(), "rb", player.GetComponent<Rigidbody>());
        frontWheels.AddComponent<WheelRotation>();
        // Only the front wheels get SteeringRotation; both wheel groups get WheelRotation.
        Make("RearWheels", player).AddComponent<WheelRotation>();
        // The right climber is offset +1 in x and the left one −1. With the body's box 1.8 wide
        // (±0.9), each 0.4-wide trigger spans 0.8 to 1.2 from the centre and overlaps one side of
        // the body. The bool is stored as side.
        foreach (bool right in new[] { true, false })
        {
            GameObject climber = Make(right ? "SidewalkClimberRight" : "SidewalkClimberLeft", player);
            Box(climber, right ? 1f : -1f, 0.5f, 0f, 0.4f, 0.8f, 3f, true);
            Set(climber.AddComponent<SidewalkClimber>(), "side", right);
        }

        Set(pm, "speedText", Text(hud, "Speed"));
        Set(pm, "gearText", Text(hud, "Gear"));
        Set(pm, "brakingSound", player.AddComponent<AudioSource>());
        Set(pm, "gearshiftSound", player.AddComponent<AudioSource>());
        // Four gear ratios, so four gears.
        Set(pm, "gearRatios", new[] { 10f, 20f, 30f, 40f });
        Set(pm, "Speedometer", Make("Speedometer", hud).transform);
        Set(pm, "RPMmeter", Make("RPMmeter", hud).transform);

        Set(scorer, "info", info);
        Set(scorer, "scoreText", Text(hud, "Score"));
        Set(scorer, "multiplierText", Text(hud, "Multiplier"));
        Set(scorer, "speedMultipliers", new[] { 1.5f, 2f, 3f });
        Set(scorer, "speedMultiplierSpeeds", new[] { 100f, 150f, 200f });
        // The streak speed of 80 is below the lowest multiplier speed of 100.
        Set(scorer, "streakSpeed", 80f);

        // The player carries eleven AudioSources: braking, gearshift, these four, pick-up, game
        // over and three impacts. GetComponent<AudioSource> would return only the first one, so
        // each script is given its own reference.
        foreach (string field in new[] { "soundOn", "soundOff", "soundIdle", "soundMax" }) Set(es, field, player.AddComponent<AudioSource>());
        Set(es, "varPitch", 0.5f);
        Set(es, "defualtPitch", 1f);
        Set(es, "soundTransitionSpeed", 5f);

        Set(pickUper, "sound", player.AddComponent<AudioSource>());
        pickUper.info = info;

        // PlayerLife receives both the game-over panel and the HUD panel, and the game-over
        // panel's six result texts.
        GameObject gameOver = Panel(canvas, "GameOver", false);
        Set(pl, "gameOverMenu", gameOver);
        Set(pl, "gameUI", hud);
        Set(pl, "gameOverScoreText", Text(gameOver, "FinalScore"));
        Set(pl, "gameOverEarnedText", Text(gameOver, "Earned"));
        Set(pl, "gameOverDistanceText", Text(gameOver, "DistanceScore"));
        Set(pl, "gameOverDrivingText", Text(gameOver, "DrivingScore"));
        Set(pl, "gameOverObjectsDestroyedText", Text(gameOver, "ObjectsDestroyed"));
        Set(pl, "gameOverTimeText", Text(gameOver, "Time"));
        Set(pl, "gameOverSound", player.AddComponent<AudioSource>());
        Set(pl, "info", info);
        Set(pl, "durabilityText", Text(hud, "Durability"));
        GameObject bar = Make("DurabilityBar", hud);
        bar.AddComponent<Image>();
        Set(pl, "durabilityBar", bar);
        Set(pl, "Durabilitymeter", Make("Durabilitymeter", hud).transform);
        foreach (string field in new[] { "impact1", "impact2", "impact3" }) Set(pl, field, player.AddComponent<AudioSource>());
        // The two smoke effects are separate child objects, each with its own ParticleSystem.
        Set(pl, "smoke1", Make("Smoke", player).AddComponent<ParticleSystem>());
        Set(pl, "smoke2", Make("HeavySmoke", player).AddComponent<ParticleSystem>());
        Set(pl, "music", music);

        GameObject sun = Make("Sun");
        GameObject camera = Make("Main Camera");
        // The tag must be MainCamera for Camera.main to find this object, and the Camera component
        // added below must stay enabled.
        camera.tag = "MainCamera";
        Set(camera.AddComponent<CameraPositioner>(), "Position", cameraPosition.transform);
        var night = camera.AddComponent<NightLevel>();
        // NightLevel gets this camera and the sun's light.
        Set(night, "mainCamera", camera.AddComponent<Camera>());
        Set(night, "mainLight", sun.AddComponent<Light>());

        var menu = Make("GameMenu").AddComponent<GameMenuScript>();
        GameObject pause = Panel(canvas, "Pause", false);
        GameObject settings = Panel(canvas, "GameSettings", false);
        GameObject tutorial1 = Panel(canvas, "Tutorial1", false);
        GameObject tutorial2 = Panel(canvas, "Tutorial2", false);
        Set(menu, "PauseMenu", pause);
        Set(menu, "settingsMenu", settings);
        Set(menu, "tutorial1", tutorial1);
        Set(menu, "tutorial2", tutorial2);
        Set(menu, "pm", pm);
        Set(menu, "es", es);
        Set(menu, "sound", sound);
        Set(menu, "music", music);
        // Restart and Menu on both the pause panel and the game-over panel call the same
        // GameMenuScript handlers.
        Button(pause, "Resume", menu.ToResume);
        Button(pause, "Settings", menu.ShowSettings);
        Button(pause, "Restart", menu.ToRestart);
        Button(pause, "Menu", menu.ToMenu);
        // Both tutorial panels' Next buttons call the same Tutorial handler.
        Button(tutorial1, "Next", menu.Tutorial);
        Button(tutorial2, "Next", menu.Tutorial);
        Button(gameOver, "Restart", menu.ToRestart);
        Button(gameOver, "Menu", menu.ToMenu);

        var saver = Make("GameDataSaver").AddComponent<GameDataSaver>();
        // Only the game scene's saver sets game; the menu scene leaves it at its default.
        saver.game = true;
        Settings(settings, saver, music);
        // Back is added to the settings panel after Settings has filled it.
        Button(settings, "Back", menu.UnShowSettings);
        Make("CursorHider").AddComponent<CursorHider>();

        // This copy is the only level in the scene. Instantiate names it Level(Clone) before it is
        // renamed Level0. References inside the copied hierarchy, such as Infinitor's road, point
        // at the copy. The car, obstacle and pick-up prefabs lie outside that hierarchy, so the
        // copy still refers to the shared prefabs.
        Object.Instantiate(level, Vector3.zero, Quaternion.identity).name = "Level0";
    }

    /// <summary>
    /// Gives the object a Tilter with Xtilt 3, Ztilt 5 and the player as its reference.
    /// </summary>
    private static void Tilt(GameObject go, GameObject player)
    {
        var tilter = go.AddComponent<Tilter>();
        Set(tilter, "Xtilt", 3f);
        Set(tilter, "Ztilt", 5f);
        Set(tilter, "player", player);
    }

    // The road piece: four lanes of markers, its triggers (on Ignore Raycast), sidewalks and the annihilator at its end.
    public static GameObject Level(GameObject[] cars, GameObject[] obstacles, GameObject[] collectibles, GameObject sidewalkObstacle)
    {
        GameObject level = Make("Level");
        // Marking the root as a prefab makes the root and every child inactive, because
        // activeInHierarchy climbs to the prefab root. This lasts until Instantiate copies it.
        level.prefab = true;
        for (int lane = 1; lane <= 4; lane++)
        {
            GameObject markers = Make("LaneMarkers" + lane, level, Lanes[lane - 1], 0.3f, 0f);
            // Markers go at z 20, 60, 100, 140 and 180; the next, 220, passes 198.5. That gives
            // five markers per lane and twenty per piece.
            for (float z = 20f; z < LevelLength; z += 40f) Make("Marker", markers, 0f, 0f, z);
        }

        // The Entry trigger is centred at z 5 and is 10 long, covering z 0 to 10. It carries both
        // spawners and the RoadColliderMover.
        GameObject entry = Trigger(level, "Entry", 5f, 10f);
        var spawner = entry.AddComponent<TrafficSpawner>();
        Set(spawner, "carPrefabs", cars);
        Set(spawner, "obstaclePrefabs", obstacles);
        Set(spawner, "collectiblePrefabs", collectibles);
        // TrafficSpawnerRP receives only the car prefabs.
        Set(entry.AddComponent<TrafficSpawnerRP>(), "carPrefabs", cars);
        entry.AddComponent<RoadColliderMover>();

        // The Infinitor trigger is centred mid-piece at z 99.25 and is 2 long. Its RoadPosition
        // marks the far end at z 198.5. Its road is the level root.
        var infinitor = Trigger(level, "Infinitor", LevelLength / 2f, 2f).AddComponent<Infinitor>();
        Set(infinitor, "roadPosition", Make("RoadPosition", level, 0f, 0f, LevelLength).transform);
        Set(infinitor, "road", level);
        // Centred at 99.25 and 198.5 long, this trigger covers the whole piece, z 0 to 198.5.
        Trigger(level, "LevelDestructor", LevelLength / 2f, LevelLength).AddComponent<LevelDestructor>();

        var sidewalkSpawner = Make("SidewalkObstacles", level).AddComponent<SidewalkObstacleSpawner>();
        // Both sidewalks are 8.5 from the middle line (13.25 − 4.75 and 4.75 − (−3.75)). At 3 wide
        // they span 11.75 to 14.75 and −5.25 to −2.25, inside the triggers' 24-wide span of −7.25
        // to 16.75.
        foreach (var (name, x) in new[] { ("Right", 13.25f), ("Left", -3.75f) })
        {
            GameObject sidewalk = Make("Sidewalk" + name, level, x, 0f, LevelLength / 2f);
            sidewalk.tag = "Sidewalk";
            Box(sidewalk, 0f, 0.125f, 0f, 3f, 0.25f, LevelLength);
            // Sets posRight or posLeft. The point sits at y 0.25, the top of the sidewalk box,
            // which is centred at 0.125 and is 0.25 tall.
            Set(sidewalkSpawner, "pos" + name, Make("Pos" + name, level, x, 0.25f, LevelLength / 2f).transform);
        }
        Set(sidewalkSpawner, "ObstaclePrefabs", new[] { sidewalkObstacle });

        // The annihilator stands across the far end at z 198.5: 24 wide, 3 tall and 1 deep.
        GameObject anihilator = Make("TrafficAnihilator", level, 4.75f, 0f, LevelLength);
        Box(anihilator, 0f, 1.5f, 0f, 24f, 3f, 1f);
        anihilator.AddComponent<TrafficAnihilator>();
        return level;
    }

    /// <summary>
    /// Builds one level trigger: centred on the middle line, 24 wide, 3 tall, with its length along
    /// z. For example, Trigger(level, "Entry", 5, 10) covers z 0 to 10.
    /// </summary>
    private static GameObject Trigger(GameObject level, string name, float z, float length)
    {
        GameObject go = Make(name, level, 4.75f, 0f, z);
        // Layer 2 is Unity's Ignore Raycast layer, which default raycasts skip.
        go.layer = 2;
        Box(go, 0f, 1.5f, 0f, 24f, 3f, length, true);
        return go;
    }

    public static GameObject TrafficCar()
    {
        GameObject car = Make("TrafficCar");
        car.prefab = true;
        car.tag = "Traffic";
        // Drag 0.5 on the traffic car's Rigidbody. It takes 15 damage to destroy and gives 200
        // score, against 10 and 100 for an obstacle.
        car.AddComponent<Rigidbody>().drag = 0.5f;
        Box(car, 0f, 0.75f, 0f, 1.8f, 1.5f, 4f);
        var movement = car.AddComponent<TrafficCarMovement>();
        var destroyer = car.AddComponent<TrafficDestroyer>();
        destroyer.destroyScore = 200;
        destroyer.damageToDestroy = 15f;
        car.AddComponent<CollisionSide>();
        // The two raycaster points sit 0.6 either side of the centre, 0.3 up, at z 2.1, just past
        // the front of the 4-long body.
        Make("Raycaster1", car, -0.6f, 0.3f, 2.1f);
        Make("Raycaster2", car, 0.6f, 0.3f, 2.1f);
        GameObject frontLights = Make("FrontLights", car);
        GameObject rearLights = Make("RearLights", car);
        frontLights.AddComponent<Light>();
        Set(movement, "frontLights", frontLights);
        Set(movement, "rearLights", rearLights);
        // One brake light under the rear lights. Each blinker array holds a single light.
        Set(movement, "brakeLights", new[] { Make("BrakeLight", rearLights).AddComponent<Light>() });
        Set(movement, "rightBlinkers", new[] { Blinker(car, "RightBlinker") });
        Set(movement, "leftBlinkers", new[] { Blinker(car, "LeftBlinker") });
        Make("Wheels", car).AddComponent<WheelRotation>();
        GameObject overtake = Make("CloseOvertake", car);
        overtake.layer = 2;
        // On Ignore Raycast, this trigger is 6 wide against the car's 1.8, so it reaches 2.1
        // beyond each side. At 5 long against 4, it reaches 0.5 past each end.
        Box(overtake, 0f, 0.75f, 0f, 6f, 1.5f, 5f, true);
        overtake.AddComponent<CloseOvertake>();
        return car;
    }

    /// <summary>
    /// Puts a Blinker and a Light on the same new child and returns the Light.
    /// </summary>
    private static Light Blinker(GameObject car, string name)
    {
        GameObject go = Make(name, car);
        go.AddComponent<Blinker>();
        return go.AddComponent<Light>();
    }

    public static GameObject Obstacle()
    {
        GameObject obstacle = Make("Obstacle");
        obstacle.prefab = true;
        obstacle.tag = "Obstacle";
        obstacle.AddComponent<Rigidbody>();
        Box(obstacle, 0f, 0.5f, 0f, 1f, 1f, 1f);
        var destroyer = obstacle.AddComponent<ObstacleDestroyer>();
        destroyer.damageMultiplier = 1f;
        // It takes 10 damage to destroy and gives 100 score. The score multiplier rises by 0.5
        // when it is destroyed.
        destroyer.damageToDestroy = 10f;
        destroyer.scoreForDestroy = 100;
        destroyer.scoreMultiplierIncrease = 0.5f;
        obstacle.AddComponent<CollisionSide>();
        return obstacle;
    }

    public static GameObject Hole()
    {
        GameObject hole = Make("Hole");
        hole.prefab = true;
        // The hole is an untagged trigger just below the road: centred at y −0.2 and 0.2 tall, it
        // covers y −0.3 to −0.1, over 2.5 by 2.5.
        Box(hole, 0f, -0.2f, 0f, 2.5f, 0.2f, 2.5f, true);
        hole.AddComponent<Hole>();
        return hole;
    }

    public static GameObject PickUp(string name, string kind)
    {
        GameObject pickUp = Make(name);
        pickUp.prefab = true;
        pickUp.tag = "Collectible";
        pickUp.layer = 2;
        Box(pickUp, 0f, 0f, 0f, 2f, 2f, 2f, true);
        // Kind names the OnPickUp bool that is set to true; for example, PickUp("SpeedPickUp",
        // "speed") sets speed.
        Set(pickUp.AddComponent<OnPickUp>(), kind, true);
        pickUp.AddComponent<Wave>();
        pickUp.AddComponent<Billboard>();
        return pickUp;
    }
}
