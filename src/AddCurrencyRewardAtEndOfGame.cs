/*
 * Grants in-game currency when a level ends, sized by how many stars the player gained over their
 * stored best for that level. On game start it reads the current level settings, fetches the
 * level's "reward" custom parameter and remembers the stored star count for the level. On game
 * finish it compares that count with the final one, adds the reward to the store's currency,
 * toggles the "not earned gold yet" and double-reward objects, and raises
 * CurrencyRewardCalculated. Pressing the double-reward button works out the same reward again and
 * adds it a second time. startStarCount, endStarCount and rewardParameter are shared by these
 * handlers, so GameStarted must fire before GameFinished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using ParkingGame.GameConfiguration;
using IAP;

public class AddCurrencyRewardAtEndOfGame : MonoBehaviour
{
    public GameObject notEarnedGoldYetObject;
    public GameObject doubleRewardButton;
    /// <summary>
    /// Stars stored for this level before the current play; a value of 3 counts as already maxed
    /// and blocks any reward.
    /// </summary>
    int startStarCount;
    int endStarCount;
    int rewardValue;
    /// <summary>
    /// The level's "reward" custom parameter, cast to int in CalculateRewardValue, so it must hold
    /// a boxed int; while it is null, HandleGameFinished does nothing.
    /// </summary>
    object rewardParameter;

    GameMode gameMode;
    GameDifficulty gameDifficulty;
    VehicleType vehicleType;
    string levelName;
    ConditionalButton doubleRewardConditionalButton;

	public static AddCurrencyRewardAtEndOfGame Instance
    {
        get
        {
            if( instance == null ) 
            {
                // Lazily finds the component in the loaded scenes and caches it; the getter
                // returns null when none exists.
                instance = FindObjectOfType(typeof(AddCurrencyRewardAtEndOfGame)) as AddCurrencyRewardAtEndOfGame;
            }
        
            return instance; 
        } 
        private set { instance = value; }
    }

    static AddCurrencyRewardAtEndOfGame instance;

    /// <summary>
    /// Receives the amount to display and whether the level already had three stars before this
    /// play.
    /// </summary>
    public Action<int,bool> CurrencyRewardCalculated;


	#region MonoBehaviour

	void Awake ()
	{
        // Subscribes in Awake, so GameManager.Instance must already be available when this
        // component wakes.
        ParkingGame.Gameplay.GameManager.Instance.GameStarted += HandleGameStarted;
        ParkingGame.Gameplay.GameManager.Instance.GameFinished += HandleGameFinished;

        if( doubleRewardButton != null )
        {
            doubleRewardConditionalButton = doubleRewardButton.GetComponent<ConditionalButton>();

            if( doubleRewardConditionalButton != null )
            {
                doubleRewardConditionalButton.ButtonUp += HandleVideoWatched;
            }
        }
	}

    void OnDestroy ()
    {
        // Checks that the manager still exists before unsubscribing during teardown.
        if( ParkingGame.Gameplay.GameManager.Instance )
        {
            ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameFinished;
            ParkingGame.Gameplay.GameManager.Instance.GameStarted -= HandleGameStarted;
        }

        if( doubleRewardConditionalButton != null )
        {
            doubleRewardConditionalButton.ButtonUp -= HandleVideoWatched;
        }
    }

	#endregion
	#region Event Handling

    void GetLevelParams()
    {
        gameMode = Settings.GameSettings.Instance.levelSettings.GameMode;
        gameDifficulty  = Settings.GameSettings.Instance.levelSettings.GameDifficulty;
        vehicleType = Settings.GameSettings.Instance.levelSettings.VehicleType;
        levelName = Settings.GameSettings.Instance.levelSettings.LevelName;
    }


    void HandleGameStarted(  )
    {
        GetLevelParams();

        // Only levels that define a "reward" parameter refresh startStarCount; for other levels it
        // keeps the value from the previous game.
        if( GameConfigDataManager.Instance.Config.TryGetCustomParameter( gameMode, levelName, "reward", out rewardParameter ) )
        {
            if( notEarnedGoldYetObject != null )
            {
                notEarnedGoldYetObject.SetActive( false );
            }

            string[] levelArray = ParkingGame.Levels.LevelDataManager.Instance.GetLevelList( gameMode );

            // With no level list, the level is treated as already maxed, so CalculateRewardValue
            // pays nothing.
            if( levelArray == null )
            {
                startStarCount = 3;
                return;
            }


            // The score list is read by the same index as levelArray, so dataList[i] must belong
            // to levelArray[i].
            List<LevelScoreData> dataList = LevelScoreDataManager.Instance.LoadModeScores( gameMode, gameDifficulty, vehicleType );


            for( int i = 0; i < levelArray.Length; i++ )
            {
                if( levelArray[ i ] == levelName )
                {
                    startStarCount = dataList[ i ].StarCount;
                    return;
                }
            }
        }
    }


    void HandleGameFinished()
    {
        if( rewardParameter != null )
        { 
            int reward = CalculateRewardValue();

            if( reward > 0 )
            {
                StoreManager.Instance.SetCurrencyCount( StoreManager.Instance.CurrencyCount + reward );
            }

            // The hint is shown only when the level had fewer than three stars both before and
            // after this play.
            if( endStarCount < 3 && startStarCount < 3 && notEarnedGoldYetObject != null )
            {
                notEarnedGoldYetObject.SetActive( true );
            }

            if( doubleRewardButton != null )
            {
                // The double button appears only when something was earned and a double-reward
                // video ad is available.
                doubleRewardButton.SetActive( reward > 0 && VideoAdRequest.IsVideoAdAvailable( VideoAdRequest.VideoAdVariant.CURRENCY_REWARD_DOUBLE ) );
            }

            // The flag tells listeners the level was already at three stars, which by
            // CalculateRewardValue means the amount is 0.
            if( startStarCount < 3 )
            {
                OnCurrencyRewardCalculated( reward, false );
            }
            else
            {
                OnCurrencyRewardCalculated( reward, true );
            }
        }
    }


    void HandleVideoWatched( Button button )
    {
        if( doubleRewardButton != null )
        {
            doubleRewardButton.SetActive( false );
        }
        
        // Recomputes instead of storing the payout; the star counts are unchanged since game end,
        // so the amount equals the first payout, and 2 * reward is reported as the total.
        int reward = CalculateRewardValue();

        if( reward > 0 )
        {
            StoreManager.Instance.SetCurrencyCount( StoreManager.Instance.CurrencyCount + reward );
            OnCurrencyRewardCalculated( 2 * reward, false );
        }
    }

	#endregion
	
	int CalculateRewardValue ()
	{
		int reward = 0;
        endStarCount = ParkingGame.Gameplay.GameManager.Instance.Score.StarCount;

        // Pays only on a successful result, when the star count rose and the level was not already
        // at three stars.
        if( ParkingGame.Gameplay.GameManager.Instance.GameResult == ParkingGame.Gameplay.GameResult.Success && ( endStarCount - startStarCount ) > 0 && startStarCount < 3 )
		{

            // Each newly gained star is worth a quarter of the parameter. For example, with reward
            // 100 and a rise from 1 to 3 stars, 100 * (2 * 0.25) = 50, plus a 25 bonus for
            // reaching three stars, giving 75.
            reward = ( int ) ( ( int )rewardParameter * ( (endStarCount - startStarCount) * 0.25f ) );

            if( endStarCount == 3 )
            {
                reward += ( int ) ( ( int )rewardParameter * 0.25f );
            }

            return reward;
        }

        return 0;
	}


    void OnCurrencyRewardCalculated( int amount, bool alreadyMax )
    {
        if( CurrencyRewardCalculated != null )
            CurrencyRewardCalculated( amount, alreadyMax );
    }
}
