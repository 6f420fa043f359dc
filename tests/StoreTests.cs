/*
 * Checks the store: coins earned from adverts and lives, in-app coin packs bought through the
 * imitated billing service, unlocking chapter 2 with coins, purchase prompts and the analytics
 * each purchase sends. The game starts with 0 coins; free coins give 50 each, a life gives 25, the
 * coin pack gives 500, and unlocking chapter 2 costs 100.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class StoreTests
{
    private readonly Game _game = new Game();

    private static int Coins => CurrencyManager.Instance.Currency;

    [Fact]
    public void TheWidgetShowsTheCoinsWithTheEarnOrSpendEffect()
    {
        Assert.Contains("Coins: 0", _game.Screen());
        Assert.DoesNotContain(Object.FindObjectsOfType<TextField>(), t => t.name == "Multiplier");
        // Two free-coin clicks earn 50 each, making 100 with the earn effect only; unlocking
        // chapter 2 then spends them and plays the spend effect.
        var earned = _game.Commands("click BuyFreeCoins", "click BuyFreeCoins");
        Assert.Contains("Coins: 100", earned);
        Assert.Contains("EarnEffect animator: Update", earned);
        Assert.DoesNotContain("SpendEffect", earned);
        Assert.Contains("SpendEffect animator: Update", _game.Run("click BuyUnlockChapter2"));
    }

    [Fact]
    public void AnAdvertGivesCoinsOnlineAndOfflineOnlyTellsSo()
    {
        Assert.Contains("Coins: 50", _game.Run("click BuyFreeCoins"));
        Assert.Contains("Message: No internet connection. Try again later.", _game.Commands("offline", "click BuyFreeCoins"));
        // The offline notice stays for about five seconds: still shown at 4.9 s and gone by 5.1 s.
        _game.Run("wait 4.9");
        Assert.Contains("popup Information Popup", _game.Screen());
        Assert.Contains("gone: popup Information Popup", _game.Run("wait 0.2"));

        // An advert that fails as the connection drops gives nothing; offline, the purchase fails.
        _game.Run("online");
        // The advert is started online, and going offline before it answers makes it fail and log
        // the failure.
        Play.Find<Button>("BuyFreeCoins").onClick.Invoke();
        Assert.Contains("GA PurchaseAction/FreeCoins/PurchaseFailed", _game.Run("offline"));
        bool? paid = null;
        // Bought offline, the advert cost reports failure at once, and the coins stay at the 50
        // earned earlier.
        ScriptableObject.CreateInstance<RewardedInterstitialAdCost>().Purchase(success => paid = success);
        Assert.False(paid);
        Assert.Equal(50, Coins);
    }

    [Fact]
    public void ALifeBuysCoinsUntilNoneIsLeft()
    {
        // The game starts with three lives: each use gives 25 coins, so after two more uses there
        // are 0 lives and 75 coins, and the last click gives nothing.
        _game.Run("click BuyLifeCoins");
        Assert.Equal((2, 25), (LivesManager.Instance.Lives, Coins));
        _game.Commands("click BuyLifeCoins", "click BuyLifeCoins", "click BuyLifeCoins");
        Assert.Equal((0, 75), (LivesManager.Instance.Lives, Coins));
    }

    [Fact]
    public void TheCoinPackIsUnpaidUnlessTheStoreIsMadeToPay()
    {
        // The billing service answers on a later frame and declines unless told to pay, hence the
        // wait and a failure with reason PaymentDeclined.
        var unpaid = _game.Commands("click BuyCoinPack", "wait 0.1");
        Assert.Contains("GA PurchaseAction/CoinPack/PurchaseFailed", unpaid);
        Assert.Contains("result_1=failure, costType=in-app-purchase, error_1=Purchase failed PaymentDeclined", unpaid);
        Assert.Equal(0, Coins);

        UnityPurchasing.PayNextPurchase();
        Assert.Contains("Coins: 500", _game.Commands("click BuyCoinPack", "wait 0.1"));
    }

    [Fact]
    public void APurchasePaidAsTheGameClosedIsGivenAtTheNextBuyAndFinished()
    {
        UnityPurchasing.PayNextPurchase();
        // The paid purchase is left unfinished because no frame passes before the next Game
        // starts; that Game initialises the store again, which hands the purchase over.
        Play.Find<Button>("BuyCoinPack").onClick.Invoke();

        // The game is closed before the store answers, then started again.
        Assert.Contains("Coins: 500", new Game().Run("click BuyCoinPack"));
        // The redelivered purchase was completed, so a third Game gets nothing back, and its own
        // unpaid purchase fails.
        Assert.Contains("CoinPack/PurchaseFailed", new Game().Commands("click BuyCoinPack", "wait 0.1"));
    }

    [Fact]
    public void PurchasesLoggedByNameAndByProductAreEachLogged()
    {
        StoreAnalytics.Instance.LogNewPurchase("Gift");
        // Two free-coin clicks make 100, exactly enough to unlock chapter 2.
        _game.Commands("click BuyFreeCoins", "click BuyFreeCoins", "click BuyUnlockChapter2");
        Assert.False(LevelManager.Instance.LevelCollections[1].Locked);

        // A coin purchase that fell short is logged when a later one by name gets its result.
        _game.Run("click BuyUnlockChapter2");
        StoreAnalytics.Instance.LogNewPurchase("Bonus");
        var logged = Game.Printed(() => StoreAnalytics.Instance.LogPurchaseCurrencyCostResult("Bonus", 10, true));
        Assert.Contains("productName=UnlockChapter2", logged);
        Assert.Contains("productName=Bonus", logged);
    }

    [Fact]
    public void UnlockingChapterTwoNeedsTheCoinsAndCanBeRetried()
    {
        var chapter2 = LevelManager.Instance.LevelCollections[1];
        // With 0 coins the unlock fails, so level-3 stays locked and the click leaves the menu
        // showing.
        _game.Commands("click BuyUnlockChapter2", "click Play-level-3");
        Assert.True(chapter2.Locked);
        Assert.StartsWith("[Menu]", _game.Screen());

        // Another purchase after a failed one, and a retry of a failed one once there are coins enough.
        _game.Commands("click BuyLifeCoins", "click BuyUnlockChapter2", "click BuyFreeCoins", "click BuyFreeCoins", "click BuyUnlockChapter2");
        Assert.False(chapter2.Locked);
        Assert.False(chapter2.Levels[0].Locked);
        Assert.Equal(25, Coins);
        _game.Commands("click Play-level-3");
        Assert.StartsWith("[level-3] InGame", _game.Screen());
    }

    [Fact]
    public void PromptsShowTheProductAndStartOrLogTheAnswer()
    {
        var prompt = _game.Run("click CoinPackPrompt");
        Assert.Contains("Title: Coin pack", prompt);
        Assert.Contains("Message: 500 coins", prompt);
        Assert.Contains("Purchasing product asynchronously: '<b>coin_pack</b>'", _game.Run("click Accept"));
        Assert.Contains("Title: Unlock chapter 2", _game.Run("click Chapter2"));

        // A rejection is logged on the coin purchase that fell short.
        Assert.Contains("promptResults=rejected", _game.Commands("click Accept", "click Chapter2", "click Reject"));
        Assert.Contains("promptResults=rejected", _game.Commands("click BuyUnlockChapter2", "click CoinPackPrompt", "click Reject"));
    }

    [Fact]
    public void APendingCoinPurchaseIsFlushedOnSceneChangeWithItsPromptAnswer()
    {
        // The unlock falls short with 0 coins; accepting the coin-pack prompt attaches the answer
        // to that pending record, which is sent only when the scene changes.
        _game.Commands("click BuyUnlockChapter2", "click CoinPackPrompt", "click Accept", "click CoinPackPrompt", "click Accept");
        // A difference of -100 is the 0 coins held minus the cost of 100.
        Assert.Contains("productName=UnlockChapter2, currencyAmount=0, scene=Menu, costType=in-game-currency, productCost=100, result_1=failure, amountDifference_1=-100, promptResults=accepted",
            _game.Run("click Play-level-1"));
    }

    [Fact]
    public void ACollectionThatNoProductUnlocksOpensNoPrompt()
    {
        // The first collection has no product that unlocks it, so asking to prompt for it opens no
        // popup.
        Play.Find<UnlockLevelCollectionPrompt>("Prompts").ShowPrompt(LevelManager.Instance.LevelCollections[0]);
        Assert.DoesNotContain("popup", _game.Run("wait 0.1"));
    }
}
