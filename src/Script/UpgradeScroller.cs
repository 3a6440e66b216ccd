/*
 * Lets the player browse upgrade levels and buy the next one. current runs from 0 up to one past
 * boughtLevel, capped at maxLevel - 1, and the text shows it one-based. Update shows the level
 * just after the bought one in gray with the buy menu open. Buy spends the price through Wallet,
 * raises boughtLevel only if the spend succeeds, and then recomputes the price.
 */
using UnityEngine;
using TMPro;

public class UpgradeScroller : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textObj;
    [SerializeField]
    private GameObject buyMenu;
    [SerializeField]
    private TextMeshProUGUI priceText;
    public int current;

    public bool loop;
    public int price;
    private static int maxLevel = 12;
    private static int basePrice = 500;
    private static float priceIncrease = 1.5f;
    public int boughtLevel;
    [SerializeField]
    private AudioSource sound;

    // Start is called before the first frame update
    void Start()
    {
        textObj.text = (current + 1).ToString();
        SetPrice();
    }
    void Update(){
        if(boughtLevel + 1 == current){
            textObj.color = Color.gray;
            buyMenu.SetActive(true);
        }
        else{
            textObj.color = new Color(0,200/255f,200/255f);
            buyMenu.SetActive(false);
        }
    }

    public void Left(){
        sound.Play();
        if(current == 0 && loop){
            // Wrapping left lands on the highest level that can be browsed: the next unbought one,
            // capped at the last level.
            current = Mathf.Min(boughtLevel + 1, maxLevel - 1);
        }
        else if(current == 0){
            return;
        }
        else{
            current--;
        }
        textObj.text = (current + 1).ToString();
        return;
    }
    public void Right(){
        sound.Play();
        if((current == boughtLevel + 1 || current == maxLevel - 1) && loop){
            current = 0;
        }
        else if(current == boughtLevel + 1 || current == maxLevel - 1){
            return;
        }
        else{
            current++;
        }
        textObj.text = (current + 1).ToString();
        return;
    }

    public void SetScroller(int setTo){
        if(setTo >= maxLevel || setTo > boughtLevel + 1){
            // An out-of-range request falls back to the bought level rather than to the nearest
            // valid one.
            current = boughtLevel;
        }
        else{
            current = setTo;
        }
        textObj.text = (current + 1).ToString();
    }

    public void SetBought(int setTo){
        if(setTo >= maxLevel){
            boughtLevel = 0;
        }
        else{
            boughtLevel = setTo;
        }
        SetPrice();
    }

    public void SetPrice(){
        float _price = basePrice;
        for(int i = 0; i < boughtLevel; i++){
            // Each step truncates to an int before the final rounding to hundreds. For boughtLevel
            // 2 the steps give 500, 750 and 1125, which rounds to $1100.
            _price = (int)(_price * priceIncrease);
        }
        _price = Mathf.Round(_price / 100) * 100;
        this.price = (int)_price;
        priceText.text = "$" + this.price.ToString();
    }

    public void Buy(){
        sound.Play();
        if(Wallet.Spend(price)){
            boughtLevel++;
        }
        SetPrice();
    }
}
