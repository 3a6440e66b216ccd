/*
 * Plain record of saved progress and settings. Its public fields are what JsonUtility writes to
 * and reads from the save file, and the constructor supplies the first-run defaults: everything
 * zero, both volumes 1, sigmaMode on and tutorialed off.
 */
using UnityEngine;

public class GameData
{
    public int money;
    public int difficulty;
    public int timeOfDay;

    public int power;
    public int handling;
    public int braking;
    public int durability;

    public int boughtPower;
    public int boughtHandling;
    public int boughtBraking;
    public int boughtDurability;

    public float volume;
    public float musicVolume;

    public bool sigmaMode;

    public bool tutorialed;

    public GameData(){
        money = 0;
        difficulty = 0;
        timeOfDay = 0;
        power = 0;
        handling = 0;
        braking = 0;
        durability = 0;
        boughtPower = 0;
        boughtHandling = 0;
        boughtBraking = 0;
        boughtDurability = 0;
        volume = 1;
        musicVolume = 1;
        sigmaMode = true;
        tutorialed = false;
    }
}
