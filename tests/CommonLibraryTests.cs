/*
 * Checks shared pieces against the engine imitation: a singleton component that keeps one instance
 * and runs its hooks once, settings assets whose serialized fields hold the configured products
 * and leaderboards, and popups that close on a button or after a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using VelraVel.Common.Runtime.Gui;
using VelraVel.Common.Runtime.Utils;
using Xunit;

public class CommonLibraryTests
{
    /// <summary>
    /// Counts its two hooks, so the first test can check that making the singleton and quitting
    /// call each hook exactly once.
    /// </summary>
    private class Probe : SingletonMonoBehaviour<Probe>
    {
        public int Initialised;
        public int CleanedUp;

        protected override void Initialise() => Initialised++;
        protected override void CleanUp() => CleanedUp++;
    }

    [Fact]
    public void ASingletonIsMadeOnceAndCleanedUpOnceAtQuit()
    {
        Engine.Reset();
        var probe = Probe.Instance;
        Assert.Same(probe, Probe.GetInstance());
        // A second Probe added by hand must be gone after one frame, leaving the first one as the
        // only instance.
        new GameObject("Second").AddComponent<Probe>();
        Engine.Step();
        Assert.Single(Object.FindObjectsOfType<Probe>());

        // Quitting must run CleanUp once and clear the instance, so Probe.Instance gives null
        // afterwards instead of making a new probe.
        Engine.Quit();
        Assert.Equal((1, 1), (probe.Initialised, probe.CleanedUp));
        Assert.Null(Probe.Instance);
    }

    [Fact]
    public void SettingsAssetsAreReadIntoTheirSerializedFields()
    {
        var coinPack = InAppPurchaseSettings.Instance.ProductInformations["coin_pack"];
        Assert.Equal(("coin_pack_android", "coin_pack_apple", ProductType.Consumable), (coinPack.AndroidProductId, coinPack.AppleProductId, coinPack.ProductType));
        Assert.Equal(new[] { "level-1", "level-2" }, GooglePlayGamesSettings.Instance.LeaderboardIds.Keys);
    }

    [Fact]
    public void APopupClosesOnAcceptRejectOrAfterItsTime()
    {
        var game = new Game();
        var calls = new List<string>();
        // Each popup's callbacks write to the shared list, so the list's order shows which button
        // closed which popup.
        Popup Open(string title) => PopupManager.GetPopupInstance(null, title, title, "Sure?", () => calls.Add("accept " + title), () => calls.Add("reject " + title));

        Open("First").Show();
        Assert.Contains("popup First", game.Screen());
        game.Run("click Accept");
        Open("Second").Show();
        game.Run("click Reject");
        Assert.DoesNotContain("popup", game.Screen());
        Assert.Equal(new[] { "accept First", "reject Second" }, calls);

        // Show(1) closes the popup after one second, so it is still shown at 0.9 s and gone by 1.1
        // s; a close by time calls neither callback, so the count stays at two.
        Open("Third").SetMessage("Closing soon").Show(1);
        Assert.Contains("Message: Closing soon", game.Run("wait 0.9"));
        Assert.Contains("gone: popup Third", game.Run("wait 0.2"));
        Assert.Equal(2, calls.Count);
    }
}
