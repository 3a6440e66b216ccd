using UnityEngine;
using TMPro;

//not sure why static but this is easiest way to store it between scenes
public class Wallet : MonoBehaviour
{
    //static aka only one per game reference no mater how many scenes are in the game
    //this could also be placed on a static gameobject and then the world wont be inside a static class
    private static int money;
    [SerializeField]
    private TextMeshProUGUI moneyText;
    // Start is called before the first frame update
    void Start()
    {
        moneyText.text = "$" + money.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed each frame because the static balance changes with no notification.
        moneyText.text = "$" + money.ToString();
    }
    public static int GetMoney(){
        return money;
    }

    // will return a bool of true if the player has enough to spend otherwise false (wont spend if you dont have enough)
    // will also remove the spent amount if player can afford it
    public static bool Spend(int amount){
        // Spending exactly the balance succeeds and leaves 0.
        if(money < amount){
            return false;
        }
        else{
            money -= amount;
            return true;
        }
    }

    public static void Add(int amount){
        money += amount;
    }

    public static void ResetMoney(){
        money = 0;
    }
}
