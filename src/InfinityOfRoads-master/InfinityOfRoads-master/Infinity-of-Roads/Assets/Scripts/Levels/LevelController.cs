/*
 * Holds game-wide static state that the spawners and menus read. It also wraps scene loading so
 * that this state is reset before a restart or before loading build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelController : MonoBehaviour
{
    //current level
    public static int level = 0;
    /// <summary>
    /// True means cars on that side spawn unrotated; false turns them 180 degrees and makes that
    /// side the one TrafficSpawner.OppositePassive refills.
    /// </summary>
    public static bool rightLaneDirection = true;
    public static bool leftLaneDirection = false;

    public static bool night = false;


    /// <summary>
    /// Static fields keep their values across scene loads, so this puts the level, the spawn
    /// counters and the pause and game-over flags back to their start values.
    /// </summary>
    public static void StaticReset()
    {
        level = 0;
        TrafficSpawner.numberOfCarsToSpawn = 2;
        TrafficSpawner.carsSpawned = 0;
        TrafficSpawner.obstaclesSpawned = 0;
        TrafficSpawner.collectiblesSpawned = 0;
        GameMenuScript.gameOver = false;
        GameMenuScript.paused = false;
    }

    public static void RestartScene()
    {
        StaticReset();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public static void ToMenu()
    {
        StaticReset();
        SceneManager.LoadScene(0);
    }

    public static void LoadGame()
    {
        SceneManager.LoadScene(1);
    }

    public static void ExitGame()
    {
        Application.Quit();
    }
}
