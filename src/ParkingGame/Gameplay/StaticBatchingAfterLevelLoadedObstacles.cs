/*
 * Combines this object's children for static batching after loading by polling instead of
 * subscribing. One coroutine waits frame by frame until a GameManager exists. A second then waits
 * until that manager reports the level loaded before calling StaticBatchingUtility.Combine.
 */
using ParkingGame.Gameplay;
using UnityEngine;
using System.Collections;

namespace ParkingGame.Gameplay
{
public class StaticBatchingAfterLevelLoadedObstacles : MonoBehaviour {
    void Awake(){

        StartCoroutine ("WaitForGameManager");
    }

    IEnumerator WaitForGameManager(){
        while (GameManager.Instance == null) {
            yield return new WaitForEndOfFrame();
        }
        Debug.LogError ("do wait");
        HandleLevelLoaded();
    }



    private void OnDestroy () {
    
    }


    private void HandleLevelLoaded() {
        Debug.LogError ("is combining");
        if (GameManager.Instance != null) {
            StartCoroutine ("WaitForload");
        }
    }
    IEnumerator WaitForload(){
        while (!GameManager.Instance.IsLevelLoaded) {
            yield return new WaitForEndOfFrame ();
        }

        StaticBatchingUtility.Combine (this.gameObject);
    }
    

}
}
