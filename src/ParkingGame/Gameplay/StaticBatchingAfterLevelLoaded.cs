/*
 * Combines this object's children for static batching once the level is loaded. This happens at
 * once if the level is already loaded or no GameManager exists; otherwise it waits for the
 * LevelLoaded event, which OnDestroy unsubscribes.
 */
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Gameplay
{
public class StaticBatchingAfterLevelLoaded : MonoBehaviour {
    void Start(){
        if (GameManager.Instance != null) {
            if (GameManager.Instance.IsLevelLoaded) {
                HandleLevelLoaded ();
            } else {
                GameManager.Instance.LevelLoaded += HandleLevelLoaded;
            }
        } else {
            HandleLevelLoaded ();
        }
    }


    private void HandleLevelLoaded() {
        StaticBatchingUtility.Combine (this.gameObject);
    }

    private void OnDestroy () {
        if (GameManager.Instance != null) {
            GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
        }
    }
}
}
