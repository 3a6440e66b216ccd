using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

public class DrivingTests : GameTest
{
    private static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void HoldingUpAcceleratesThroughTheGearsUpToTheRpmLimit()
    {
        StartGame();
        var engine = Player.GetComponent<EngineSound>();
        Assert.True(Get<AudioSource>(engine, "soundIdle").isPlaying);
        var gears = new List<string>();
        for (int i = 0; i < 300; i++)
        {
            Run("drive 1 0 1");
            if (gears.Count == 0 || gears[^1] != Text("Gear")) gears.Add(Text("Gear"));
        }
        Assert.Equal(new[] { "1", "N", "2", "N", "3", "N", "4" }, gears);
        Assert.InRange(int.Parse(Text("Speed")), 200, 315);
        Assert.True(Get<AudioSource>(engine, "soundMax").isPlaying);
        Assert.NotEqual(0f, Get<Transform>(Player.GetComponent<PlayerMovement>(), "Speedometer").localRotation.eulerAngles.z);
        Run("drive 1 0 200");
        Assert.InRange(int.Parse(Text("Speed")), 200, 315);
    }

    [Fact]
    public void DownBrakesThenReverses()
    {
        StartGame();
        Run("drive 1 0 60");
        float speed = Body.velocity.z;
        Run("drive -1 0 5");
        Assert.True(Get<AudioSource>(Player.GetComponent<PlayerMovement>(), "brakingSound").isPlaying);
        Assert.InRange(Body.velocity.z, 0.1f, speed - 5f);
        Run("drive -1 0 200");
        Assert.Equal("R", Text("Gear"));
        Assert.True(Body.velocity.z < -1f);
    }

    [Fact]
    public void SteeringStaysWithinHandlingDriftsBackAndClimbsTheSidewalk()
    {
        StartGame();
        Run("drive 1 0 50", "drive 1 1 10");
        Assert.InRange(Body.velocity.x, 9.9f, 10f);
        Assert.True(Player.transform.position.x > 8f);
        Assert.NotEqual(0f, Player.transform.Find("Car").rotation.eulerAngles.z);
        Assert.True(Player.transform.Find("FrontWheels").right.z < -0.1f);
        Assert.NotEqual(0f, Player.transform.Find("RearWheels").localRotation.eulerAngles.x);
        Assert.Equal(Player.transform.Find("CameraPosition").position.ToString(), Camera.main.transform.position.ToString());
        Run("drive 1 0 5");
        Assert.InRange(Body.velocity.x, -3f, 3f);
        Run("drive 1 1 20", "drive 0 0 20");
        Assert.InRange(Player.transform.position.y, 0.25f, 0.3f);
    }
}
