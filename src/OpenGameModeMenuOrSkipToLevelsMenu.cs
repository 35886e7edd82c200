/*
 * On press, opens the game mode menu if any of the three level packs is owned directly or through
 * its dependencies. Otherwise it sets difficulty to Normal and opens the levels menu directly.
 */
using ParkingGame.Gameplay;
using IAP;

public class OpenGameModeMenuOrSkipToLevelsMenu : ButtonCommand
{
    public string levelsMenuName = "Levels";
    public string gameModeMenuName = "GameMode";

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);

        if(StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_level_Baby) || StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_level_Kids) || StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_level_Fun))
        {
            MenuManager.Instance.OpenMenu(gameModeMenuName, true);
        }
        else
        {
            //skip to normal
            Settings.GameSettings.Instance.levelSettings.GameDifficulty = GameDifficulty.Normal;
            MenuManager.Instance.OpenMenu(levelsMenuName, true);
        }
    }
}
