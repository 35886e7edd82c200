/*
 * Loads a level under a loading menu: if the requested level is the game scene and it is already
 * active, the existing GameManager reloads in place; otherwise Unity loads the named scene.
 */
using UnityEngine;
using ParkingGame.Gameplay;

namespace ParkingGame.Levels
{
    public class LevelLoader
    {
        public static void LoadLevel(string levelName)
        {
            MenuManager.Instance.CloseMenu("BackgroundMenu", false);
            MenuManager.Instance.OpenMenu("Loading", false);


            if (GameManager.Instance != null && UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName) && levelName == UnitySceneManager.GameSceneName)
            {
                GameManager.Instance.LoadLevel();

                // Goes back until no menu is current, which also closes the loading menu opened
                // above.
                while (MenuManager.Instance.CurrentMenu != null)
                {
                    MenuManager.Instance.GoBack(false);
                }
            }
            else
            {
                UnitySceneManager.LoadUnityScene(levelName);
            }
        }
    }
}
