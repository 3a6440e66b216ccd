using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShopTests
{
    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);

    [Fact]
    public void UpgradeScrollerPricesItselfAndBuySpendsFromTheWallet()
    {
        var menu = new GameObject("Power");
        var scroller = menu.AddComponent<UpgradeScroller>();
        Set(scroller, "textObj", menu.AddComponent<TextMeshProUGUI>());
        Set(scroller, "priceText", new GameObject("PowerPrice").AddComponent<TextMeshProUGUI>());
        Set(scroller, "buyMenu", new GameObject("PowerBuyMenu"));
        Set(scroller, "sound", menu.AddComponent<AudioSource>());
        Wallet.ResetMoney();
        Wallet.Add(600);
        PlayerLoop.Frame();

        Assert.Equal(500, scroller.price);
        scroller.Buy();
        Assert.Equal(1, scroller.boughtLevel);
        Assert.Equal(100, Wallet.GetMoney());
        Assert.Equal(800, scroller.price);
        scroller.Buy();
        Assert.Equal(1, scroller.boughtLevel);
        Assert.Equal(100, Wallet.GetMoney());
    }
}
