/*
 * Applies saved upgrade levels when the car starts. Each stat is its base plus level times
 * increment, written into PlayerMovement and PlayerLife. For example, power level 3 gives
 * SetPower(130) and durability level 2 gives 140. Power goes through SetPower so the gear ratios
 * scale with it.
 */
using UnityEngine;

public class Upgrader : MonoBehaviour
{
    [Header("Base Values")]
    [SerializeField] private float basePower = 100f;
    [SerializeField] private float incrementPower = 10f;
    [SerializeField] private float baseHandling = 10f;
    [SerializeField] private float incrementHandling = 1f;
    [SerializeField] private float baseBraking = 10f;
    [SerializeField] private float incrementBraking = 1f;
    [SerializeField] private int baseDurability = 100;
    [SerializeField] private int incrementDurability = 20;

    PlayerMovement pm;
    PlayerLife pl;

    private void Start()
    {
        pm = GetComponent<PlayerMovement>();
        pm.SetPower(basePower + incrementPower * GameDataSaver.gameData.power);
        pm.handling = baseHandling + incrementHandling * GameDataSaver.gameData.handling;
        pm.brakingPower = baseBraking + incrementBraking * GameDataSaver.gameData.braking;

        pl = GetComponent<PlayerLife>();
        pl.SetDurability(baseDurability + incrementDurability * GameDataSaver.gameData.durability);
    }
}
