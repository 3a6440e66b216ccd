using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as example/ does, with its data folder a temporary one and the scripts' statics reset.
public abstract class GameTest : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        Application.persistentDataPath = folder;
        GameDataSaver.gameData = new GameData();
        GameDataSaver.jsonRead = false;
        Wallet.ResetMoney();
        LevelController.StaticReset();
        Static(typeof(MainMenuScript), "mainMenuState", false);
        Time.timeScale = 1f;
        AudioListener.volume = 1f;
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        TrafficSpawner.numberOfObstaclesToSpawn = 1;
        TrafficSpawner.chanceOfCollectible = .4f;
        Directory.Delete(folder, true);
    }

    protected static void Static(Type type, string field, object value) =>
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);

    protected static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

    protected static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Assert.Null(Program.Run(command));
    }

    protected static string Screen => Program.Screen();

    protected GameData Saved => JsonUtility.FromJson<GameData>(File.ReadAllText(SavePath));

    protected static string SavePath => Path.Combine(Application.persistentDataPath, GameDataSaver.jsonPath);

    protected static T Find<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>()[0];

    protected static GameObject Player => GameObject.FindGameObjectWithTag("Player");

    protected static Rigidbody Body => Player.GetComponent<Rigidbody>();

    protected static void Menu2()
    {
        Program.Start();
        Run("click Start", "wait 20");
    }

    // From the menu, after menuFrames there, into the game; with no traffic, obstacles nor pick-ups when quiet.
    protected static void StartGame(bool quiet = true, int menuFrames = 0)
    {
        GameDataSaver.gameData.tutorialed = true;
        if (quiet)
        {
            TrafficSpawner.numberOfCarsToSpawn = 0;
            TrafficSpawner.numberOfObstaclesToSpawn = 0;
            TrafficSpawner.chanceOfCollectible = 0f;
        }
        Menu2();
        if (menuFrames > 0) Run("wait " + menuFrames);
        Run("click Play", "wait 1");
    }

    // A prefab placed in the game the way its spawner places it.
    protected static GameObject Place(GameObject prefab, float x, float z, bool forward = true)
    {
        GameObject placed = UnityEngine.Object.Instantiate(prefab, new Vector3(x, 0.3f, z), Quaternion.identity);
        if (!forward) placed.transform.Rotate(0, 180, 0);
        return placed;
    }

    protected static TrafficCarMovement PlaceCar(int lane, float z, bool forward = true)
    {
        var car = Place(Scenes.TrafficCar(), Scenes.Lanes[lane - 1], z, forward).GetComponent<TrafficCarMovement>();
        car.currentLane = lane;
        return car;
    }
}
