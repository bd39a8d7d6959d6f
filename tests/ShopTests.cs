/*
 * Drives a new game through the diamond shop and checks what buying does to the hero's figures,
 * the diamond balance and the purchase log. The first test buys the red key until the balance runs
 * out and then presses the gold-shop buttons. The second calls GetShop directly for every goods
 * type. The third uses its own save directory, so the beginner-gift purchase carries into a second
 * Play. Figures are compared as PurchaseTests.Stats values, with Plus adding the listed deltas to
 * the starting stats.
 */
using System;
using System.IO;
using JalvaTia;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Path to the buy button of the first cell in the first row; Unity appends (Clone) to
    /// instantiated prefab names.
    /// </summary>
    const string RedKeyBuy = "DiamondShop/BeginnerShop/PerLine(Clone)/ShopCell(Clone)/BtnBuy";

    [Fact]
    public void J18_TheShopListsItsGoodsThreeARow_BuyingTakesDiamondsAndGrants_TooFewTakesNothing_AndTheGoldShopGrants()
    {
        using var play = new Play();
        play.NewGame();
        play.Run("click BtnShop", "wait 0.1");
        Assert.Null(Program.Find("DiamondShop/NormalShop"));
        string shop = Program.Look("DiamondShop/BeginnerShop");
        // Splitting on the row name and dropping the text before the first row leaves one piece
        // per row. Each piece split on the cell name has one more part than it has cells, so five
        // goods show as rows of 3 and 2.
        Assert.Equal(new[] { 3, 2 }, Array.ConvertAll(shop.Split("PerLine(Clone)")[1..], row => row.Split("ShopCell(Clone)").Length - 1));
        // Carriage returns are removed so the expected multi-line fragment, with its child indent,
        // matches on any platform.
        Assert.Contains("Icon (0,0) [key_red]\n      GoodsName (0,0) \"红钥匙\"\n      TextCount (0,0) \"X1\"\n      Price (0,0) \"50\"", shop.Replace("\r", ""));

        var before = PurchaseTests.Stats(play);
        play.Run("click " + RedKeyBuy);
        Assert.Contains("\"获得红钥匙 X1\"", Program.Look("Message"));
        Assert.Contains("\"50\"", Program.Look("GoldShop/TextRMB"));
        Assert.Contains("TalkingData OnPurchase red_key_1 x1 price 50", play.Log);
        play.Run("click " + RedKeyBuy);
        // The second buy spends the 50 left after the first, so the count is taken here, before
        // the third click, to show that the failing buy logs nothing.
        int purchases = play.Log.FindAll(l => l.StartsWith("TalkingData OnPurchase")).Count;
        play.Run("click " + RedKeyBuy);
        Assert.Contains("\"没有足够的钱币\"", Program.Look("Message"));
        Assert.Equal(purchases, play.Log.FindAll(l => l.StartsWith("TalkingData OnPurchase")).Count);
        Assert.Equal(0, play.Global.GetRMB());
        // Only the last field rises, by 2, one for each successful red-key purchase.
        Assert.Equal(PurchaseTests.Plus(before, 0, 0, 0, 0, 0, 2), PurchaseTests.Stats(play));

        play.Run("click BtnYellow", "click BtnBlue", "click BtnRed", "click BtnCoin");
        // Each key button adds one key of its colour and the coin button adds 100 to the first
        // field, on top of the two red keys already bought.
        Assert.Equal(PurchaseTests.Plus(before, 100, 0, 0, 1, 1, 3), PurchaseTests.Stats(play));
    }

    [Fact]
    public void GetShopGrantsWhatItsGoodsTypeSaysAndAnUnknownTypeNothing()
    {
        using var play = new Play();
        play.NewGame();
        var before = PurchaseTests.Stats(play);
        // Builds a one-off configuration and returns the message GetShop produces; the call also
        // applies the goods to the running game.
        string Get(ShopGoodsType type, int count) => new ShopConfigure { GoodsType = type, Count = count }.GetShop();
        // An undefined enum value, 9, yields an empty message and, as the stats check below shows,
        // grants nothing.
        Assert.Equal(new[] { "获得攻击力 X1", "获得防御力 X2", "获得黄钥匙 X3", "获得蓝钥匙 X4", "获得红钥匙 X5", "" },
            new[] { Get(ShopGoodsType.Attack, 1), Get(ShopGoodsType.Defense, 2), Get(ShopGoodsType.YellowKey, 3),
                    Get(ShopGoodsType.BlueKey, 4), Get(ShopGoodsType.RedKey, 5), Get((ShopGoodsType)9, 6) });
        Assert.Equal(PurchaseTests.Plus(before, 0, 1, 2, 3, 4, 5), PurchaseTests.Stats(play));
    }

    [Fact]
    public void TheBeginnerLayoutShowsUntilTheGiftIsBought_ThenTheNormalOneAlsoAfterARestart()
    {
        // A fresh directory per run means the gift flag starts unset, and finally removes it even
        // if an assert fails.
        string dir = Path.Combine(Path.GetTempPath(), "tower-shop-" + Guid.NewGuid().ToString("N"));
        try
        {
            using (var play = new Play(dir))
            {
                play.Run("click BtnShop", "wait 0.1");
                Assert.NotNull(Program.Find("DiamondShop/BeginnerShop"));
                Assert.Null(Program.Find("DiamondShop/NormalShop"));
                // Dispatching the purchase event directly is enough to remove the beginner layout
                // while the shop is open.
                NotificationDelegateCenter.DefaultCenter.dispatchEvent(UIBeginnerGift.PurchaseBeginnerGift);
                Assert.Null(Program.Find("DiamondShop/BeginnerShop"));
            }
            // A second Play on the same directory acts as a restart, so the normal layout can only
            // come from what the first Play saved.
            using (var play = new Play(dir))
            {
                play.Run("click BtnShop", "wait 0.1");
                Assert.Null(Program.Find("DiamondShop/BeginnerShop"));
                Assert.Equal(3, Program.Look("DiamondShop/NormalShop").Split("PerLine(Clone)")[1].Split("ShopCell(Clone)").Length - 1);
            }
        }
        finally { Directory.Delete(dir, true); }
    }
}
