/*
 * Tests of the currency paid when a level is won, the sale popup driven by a remote parameter, and
 * the menu buttons that open the mode or level menus or load a new car's level. Reset clears
 * garage data, the popup's static attemptShow flag, the video ad stubs, remote parameters and
 * logged events, and it runs in both the constructor and Dispose. BuildMenus makes menus from bare
 * MenuWindow children, and buttons are created and pressed through the GarageTests helpers.
 * PlayToEnd waits a set time before reaching the finish, so the time passed in decides the stars
 * earned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IAP;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using Settings;
using UnityEngine;
using Xunit;

/// <summary>
/// The currency paid at the end of a level, the sale popup, and the menu buttons that start levels.
/// </summary>
public class StoreRewardTests : IDisposable
{
    public StoreRewardTests()
    {
        Reset();
    }

    public void Dispose()
    {
        Reset();
    }

    private static void Reset()
    {
        GarageTests.Reset();
        // attemptShow is static and outlives each test, so it is set back to true here.
        typeof(ShowSalePopup).GetField("attemptShow", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        VideoAdRequest.Available = false;
        VideoAdRequest.Outcome = VideoAdRequest.VideoAdOutcome.Completed;
        PluginManager.Parameters.Clear();
        PluginManager.LoggedEvents.Clear();
    }

    private static MenuManager BuildMenus(params string[] names)
    {
        var menus = new GameObject("Menus");
        foreach (string name in names)
        {
            var window = new GameObject(name, typeof(MenuWindow));
            // Each window starts inactive, as a hidden menu.
            window.SetActive(false);
            window.transform.SetParent(menus.transform, false);
        }
        return menus.AddComponent<MenuManager>();
    }

    private static void PlayToEnd(GameManager game, float seconds)
    {
        game.RestartLevel();
        // Time runs in 0.5 s steps before driving to the finish: 85 s gives 1 star and 1 s gives 3
        // in the first test.
        Engine.Run(seconds, 0.5f);
        GameScene.DriveToFinish();
        Engine.Run(3f);
    }

    [Fact]
    public void AWonLevelPaysForItsNewStarsOnceAndTheVideoPaysItAgain()
    {
        GameManager game = GameScene.Start();
        var doubleButton = GarageTests.NewButton<ConditionalButton>("DoubleReward");
        doubleButton.videoAdVariant = VideoAdRequest.VideoAdVariant.CURRENCY_REWARD_DOUBLE;
        var reward = new GameObject("Reward");
        reward.SetActive(false);
        var rewarder = reward.AddComponent<AddCurrencyRewardAtEndOfGame>();
        rewarder.notEarnedGoldYetObject = new GameObject("NotEarnedYet");
        rewarder.doubleRewardButton = doubleButton.gameObject;
        reward.SetActive(true);
        var shown = new List<int>();
        rewarder.CurrencyRewardCalculated += (amount, alreadyMax) => shown.Add(amount);

        // One star on the first win pays 25.
        PlayToEnd(game, 85f);
        Assert.Equal(1, game.Score.StarCount);
        Assert.Equal(25, StoreManager.Instance.CurrencyCount);
        Assert.True(rewarder.notEarnedGoldYetObject.activeSelf);
        Assert.False(doubleButton.gameObject.activeSelf);

        VideoAdRequest.Available = true;
        // Three stars pay only for the two new stars: 75 is added, for 100 in total. With an ad
        // available, the double button shows.
        PlayToEnd(game, 1f);
        Assert.Equal(3, game.Score.StarCount);
        Assert.Equal(100, StoreManager.Instance.CurrencyCount);
        Assert.False(rewarder.notEarnedGoldYetObject.activeSelf);
        Assert.True(doubleButton.gameObject.activeSelf);

        // The video pays the last reward again: another 75, for 175. The event reports 150 as the
        // doubled amount.
        GarageTests.Press(doubleButton);
        Assert.Equal(175, StoreManager.Instance.CurrencyCount);
        Assert.False(doubleButton.gameObject.activeSelf);
        Assert.Equal(new[] { 25, 75, 150 }, shown);

        // A replay with no new stars pays nothing.
        PlayToEnd(game, 1f);
        Assert.Equal(175, StoreManager.Instance.CurrencyCount);
        Assert.Equal(3, game.CurrentScoreData.StarCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheSalePopupOpensOnceInItsSceneWhenTheParameterMatchesAndNothingListedIsBoughtAndClosingItReports()
    {
        UnitySceneManager.LoadUnityScene(UnitySceneManager.MenuSceneName);
        MenuManager menus = BuildMenus("MainMenu", "SalePopup");
        // The second MenuWindow child is SalePopup, which is made a popup.
        menus.GetComponentsInChildren<MenuWindow>(true)[1].isPopup = true;
        var popup = new GameObject("SalePopupTrigger").AddComponent<ShowSalePopup>();
        popup.sceneName = UnitySceneManager.MenuSceneName;
        popup.paramName = RemoteParamName.SALE_POPUP;
        popup.targetValue = "on";
        popup.itemID = new List<IAPItemID> { IAPItemID.iap_level_Baby, IAPItemID.iap_level_Kids };
        popup.popupToOpenName = "SalePopup";
        // The trigger persists across scene loads.
        UnityEngine.Object.DontDestroyOnLoad(popup.gameObject);
        Engine.Frame();
        // The parameter is not set yet, so no popup opens.
        Assert.Null(menus.CurrentPopupMenu);

        PluginManager.Parameters["SALE_POPUP"] = "on";
        UnitySceneManager.LoadUnityScene(UnitySceneManager.GameSceneName);
        Engine.Frame();
        // The parameter is on but the scene is wrong, so nothing opens; back in the menu scene it
        // opens.
        Assert.Null(menus.CurrentPopupMenu);
        UnitySceneManager.LoadUnityScene(UnitySceneManager.MenuSceneName);
        Engine.Frame();
        Assert.Equal("SalePopup", menus.CurrentPopupMenu.name);

        var close = GarageTests.NewButton<SalePopupSendDataCommand>("Close");
        GarageTests.NewButton<SalePopupSendDataCommand>("ToShop").IsShopButton = true;
        // Pressing Close and then releasing Escape each report SALE_POPUP_CLOSED and the
        // _TO_SHOP_False variant with Went_To_Shop "0". The ToShop button is never pressed.
        GarageTests.Press(close);
        Engine.ReleaseKey(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal(new[] { "SALE_POPUP_CLOSED", "SALE_POPUP_CLOSED_TO_SHOP_False", "SALE_POPUP_CLOSED", "SALE_POPUP_CLOSED_TO_SHOP_False" },
            PluginManager.LoggedEvents.Select(x => x.Key));
        Assert.Equal("0", PluginManager.LoggedEvents[0].Value["Went_To_Shop"]);

        menus.GoBack(false);
        UnitySceneManager.LoadUnityScene(UnitySceneManager.MenuSceneName);
        Engine.Frame();
        // Once closed, the popup does not open again on the next menu load.
        Assert.Null(menus.CurrentPopupMenu);
        // Even with attemptShow reset, owning a listed item keeps the popup closed.
        typeof(ShowSalePopup).GetField("attemptShow", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        Billing.DeliverPurchase(IAPItemID.iap_level_Kids.ToString());
        UnitySceneManager.LoadUnityScene(UnitySceneManager.MenuSceneName);
        Engine.Frame();
        Assert.Null(menus.CurrentPopupMenu);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ThePlayButtonOpensTheModeMenuWhenALevelPackIsBoughtElseTheLevelsOnNormal()
    {
        MenuManager menus = BuildMenus("GameMode", "Levels");
        var play = GarageTests.NewButton<OpenGameModeMenuOrSkipToLevelsMenu>("Play");
        // An out-of-range difficulty shows that pressing the button sets Normal.
        GameSettings.Instance.levelSettings.GameDifficulty = (GameDifficulty)(-1);

        GarageTests.Press(play);
        Assert.Equal("Levels", menus.CurrentMenu.name);
        Assert.Equal(GameDifficulty.Normal, GameSettings.Instance.levelSettings.GameDifficulty);

        menus.GoBack(false);
        // With unlock_all bought, the same button opens GameMode instead.
        Billing.DeliverPurchase(IAPItemID.iap_unlock_all.ToString());
        GarageTests.Press(play);
        Assert.Equal("GameMode", menus.CurrentMenu.name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheNextCarButtonShowsOnceTheNextLevelIsOpenAndLoadsTheFirstLevelOfTheChosenVehicle()
    {
        // Car6's prefab is registered so its level can spawn it; the name is checked at the end.
        GameScene.RegisterPrefab("Vehicles/Car6/Normal/Car", GameScene.VehicleLayer, typeof(LevelElement), typeof(Vehicle)).name = "Car6";
        GameManager game = GameScene.Start();
        var endScreenButton = new GameObject("NextCar");
        endScreenButton.transform.SetParent(MenuManager.Instance.GetMenu("EndGameMenu").transform, false);
        foreach (Type component in new[] { typeof(ObserverCollider), typeof(Button), typeof(LoadNewCarLevelCommand) })
        {
            endScreenButton.AddComponent(component);
        }
        var nextCar = endScreenButton.GetComponent<LoadNewCarLevelCommand>();
        var openCurrency = GarageTests.NewButton<OpenCurrencyCommonMenu>("BuyCar");
        openCurrency.vehicleType = VehicleType.Car6;

        game.PlayEndGameAnimation(GameResult.Failed);
        Engine.Run(3f);
        // A failed end does not show the next-car button.
        Assert.False(nextCar.gameObject.activeSelf);
        PlayToEnd(game, 1f);
        // A win at level index 0 opens the next level, so the button shows.
        Assert.True(nextCar.gameObject.activeSelf);
        Assert.Equal(0, game.LevelIndex);

        // BuyCar chooses Car6, and after a frame the next-car button has loaded level06, with
        // LevelIndex 1 and the game in the Playing state.
        GarageTests.Press(openCurrency);
        GarageTests.Press(nextCar);
        Engine.Frame();
        Assert.Equal("level06", GameSettings.Instance.levelSettings.LevelName);
        Assert.Equal("level06", game.CurrentLevelSettings.LevelName);
        Assert.Equal(1, game.LevelIndex);
        Assert.Equal(GameState.Playing, game.GameState);
        Assert.Equal("Car6", game.Vehicle.name);
        Assert.Empty(Engine.Exceptions);
    }
}
