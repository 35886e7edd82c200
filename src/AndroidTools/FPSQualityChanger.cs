/*
 * Measures the frame rate on the device and lowers the DevicePerformance class when it runs too
 * slowly. After AndroidQualityChangeManager initializes, the stored first-run state decides the
 * path. On a first run, the RAM size can choose slow or medium straight away. If the state is
 * FirstRunNotInGame, the device is set slow. Otherwise, when measurement is enabled and the device
 * is not already slow, it waits for scene loads: the menu scene runs a menu test, and a loaded
 * vehicle runs a game test. Each test waits 2 seconds, samples FPS for about one second through
 * Update and the FPS coroutine, then compares the average with the manager's thresholds.
 */
using AndroidTools;
using System.Collections;
using UnityEngine;
using Performance = ParkingGame.Performance;

namespace AndroidTools
{
public class FPSQualityChanger : MonoBehaviour
{
	private AndroidQualityChangeManager qualityChangeManager;
	/// <summary>
	/// Seconds between samples taken by the FPS coroutine.
	/// </summary>
	private const float frequency = 0.5f;

	public string qualityChangeMenuName;

	/// <summary>
	/// Gates both the per-frame accumulation in Update and the sampling loop in FPS.
	/// </summary>
	private bool measureFPS = true;
	private float averageFPS = 0;

	private float minFPS = 0;
	private float maxFPS = 0;
	private float fps;
	private int secondsCounter;
	private Vector2 offset;
	/// <summary>
	/// Sum of per-frame FPS values since the last sample; divided by frames, it gives that
	/// interval's mean FPS.
	/// </summary>
	private float accum = 0.0f;
	private int frames = 0;
	private bool showFPS = false;

	public float AverageFPS {
		get{ return averageFPS; }
	}

	public float MinFPS {
		get{ return minFPS; }
	}

	public float MaxFPS {
		get{ return maxFPS; }
	}

	public float Fps {
		get{ return accum / frames; }
	}



	[HideInInspector] public int currentQuality;

	[HideInInspector] public string TempState = string.Empty;

	private float tempDeltaTime;
	private float lastAverageFPS;

	// Use this for initialization
	void Start ()
	{
		TempState = "+++++++++++++++++++++ START +++++++++++++++++++";
		qualityChangeManager = AndroidQualityChangeManager.Instance;
		// Init is called before isInitialized is checked; if initialization is still pending,
		// Initialize runs later from the event.
		qualityChangeManager.Init ();
		offset = new Vector2( 0.4f, 0.7f);

		if( qualityChangeManager.isInitialized ) {
			Initialize ();
		} else {
			qualityChangeManager.IsInitializedEvent += Initialize;
		}
	}

	void Initialize ()
	{
		FirstRunState firstRunState = qualityChangeManager.GetFirstRunState();
		// Unsubscribes so Initialize runs only once, even if the event fires again.
		qualityChangeManager.IsInitializedEvent -= Initialize;
		TempState = "+++++++++++++++++++++ Initialize - No Run +++++++++++++++++++" + qualityChangeManager.RunFPSMesurement();

		if( firstRunState == FirstRunState.FirstRun )
        {
			// On a true first run, RAM alone may set the class: IsLoMemory against the slow limit
			// gives slow, otherwise against the medium limit gives medium.
			if( ParkingGame.Util.IsLoMemory( qualityChangeManager.RAM_MemoryToSlowPerformance ) )
            {
                SetSlowDevice();
			}
			else if( ParkingGame.Util.IsLoMemory( qualityChangeManager.RAM_MemoryToMediumPerformance ) )
            {
                SetMediumDevice();
            }
		}

        // This state means an FPS test was started but never finished, so the device is set slow
        // and no test runs.
        if( firstRunState == FirstRunState.FirstRunNotInGame )
        {
			TempState = "+++++++++++++++++++++ FirstRunNotInGame +++++++++++++++++++";
            SetSlowDevice();
			qualityChangeManager.ChangeFirstRunState( FirstRunState.FirstRunDone );
        }
		else if( qualityChangeManager.RunFPSMesurement() && !Performance.DevicePerformance.Instance.ClassSlowerEqual( (Performance.DevicePerformanceClass)qualityChangeManager.slowQualityName ) )
		{
			TempState = "+++++++++++++++++++++ qualityChangeManager.RunFPSMesurement() +++++++++++++++++++";
			// Marks the test as under way before it starts; StartGameTest sets FirstRunDone, and
			// OnDestroy sets FirstRun back if the test never got that far.
			qualityChangeManager.ChangeFirstRunState( FirstRunState.FirstRunNotInGame );

            UnitySceneManager.LoadSceneFinished += HandleLoadSceneFinished;
		}
	}



	void HandleLoadSceneFinished (string sceneName)
	{
		if( sceneName == UnitySceneManager.MenuSceneName ) {
			CoroutineHost.HostCoroutine( StartMenuTest() );
		}


		// The scene-load subscription is kept until a GameManager exists, so every menu load
		// before then runs another menu test.
		if( ParkingGame.Gameplay.GameManager.Instance != null ) {
			UnitySceneManager.LoadSceneFinished -= HandleLoadSceneFinished;
			ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded += HandleGameStarted;
		}
	}




	#region Destroy

	void OnDestroy(){
		if(qualityChangeManager != null){
            qualityChangeManager.IsInitializedEvent -= Initialize;
           
            // Leaving before the game test finishes resets the state to FirstRun, so the next
            // launch repeats the checks instead of forcing slow.
            if (qualityChangeManager.GetFirstRunState() != FirstRunState.FirstRunDone)
            {
                qualityChangeManager.ChangeFirstRunState(FirstRunState.FirstRun);
            }
		}

        UnitySceneManager.LoadSceneFinished -= HandleLoadSceneFinished;

		if( ParkingGame.Gameplay.GameManager.Instance != null ) {
			ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded -= HandleGameStarted;
		}
	}

	#endregion


	void HandleGameStarted ()
	{
		CoroutineHost.HostCoroutine( StartGameTest() );

		if( ParkingGame.Gameplay.GameManager.Instance != null )
			ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded -= HandleGameStarted;
	}

	private IEnumerator StartGameTest(){

		measureFPS = true;
		
		// Waits 2 real seconds before sampling starts.
		yield return StartCoroutine( WaitForSecondsRealTime( 2.0f ) );
		
		// Sampling runs alongside; with 0.5-second samples and a 1-second window, the average
		// rests on one or two samples.
		StartCoroutine( "FPS" );
            

        yield return StartCoroutine( WaitForSecondsRealTime( 1 ) );


        measureFPS = false;
        
        // Acts only when the current class, compared as an int, is at least maxPerformanceLevel.
        // It drops to slow only if the class is not already slow, and it opens the quality menu
        // instead when one is named.
        if(qualityChangeManager.maxPerformanceLevel <= (int)Performance.DevicePerformance.Instance.PerformanceClass)
        {
            if( averageFPS < qualityChangeManager.minFPSToChangeQuality && ( qualityChangeManager.slowQualityName != (int) Performance.DevicePerformance.Instance.PerformanceClass ) )
            {
				if( !string.IsNullOrEmpty( qualityChangeMenuName ) ){
					MenuManager.Instance.OpenMenu( qualityChangeMenuName, true );
				} else{
					SetSlowDevice();
				}
            }
            ResetCount();
        }
		// Set whether or not the quality changed, so the test does not repeat on later launches.
		qualityChangeManager.ChangeFirstRunState( FirstRunState.FirstRunDone );

    }


    private IEnumerator StartMenuTest(){
        yield return StartCoroutine( WaitForSecondsRealTime( 2.0f ) );

        measureFPS = true;

		StartCoroutine( "FPS" );

        yield return StartCoroutine( WaitForSecondsRealTime( 1 ) );

        measureFPS = false;

        // Below the slow threshold gives slow, otherwise below the medium threshold gives medium;
        // faster devices keep their class, and the state is left for the game test to finish.
        if( averageFPS < qualityChangeManager.minFPSInMenuToSlowQuality ){
			SetSlowDevice();
		} 
		else if( averageFPS < qualityChangeManager.minFPSInMenuToMediumQuality ){
			SetMediumDevice();
		} 
		ResetCount();

    }






	void SetHighDevice()
	{
		Performance.DevicePerformance.Instance.SetPerformanceClass( Performance.DevicePerformanceClass.Fast );
	}

	void SetMediumDevice()
	{
		Performance.DevicePerformance.Instance.SetPerformanceClass( (Performance.DevicePerformanceClass)qualityChangeManager.mediumQualityName );
	}

	void SetSlowDevice()
	{
		Performance.DevicePerformance.Instance.SetPerformanceClass( (Performance.DevicePerformanceClass)qualityChangeManager.slowQualityName );
	}



	IEnumerator FPS(){
		// Frames counted before the test's settling wait are left out.
		ResetCount();
		while( measureFPS )
		{
			// When frames is 0, no Update ran since the last sample, so that interval is skipped.
			if(frames != 0)
			{
				fps = accum/frames;
				accum = 0f;
				frames = 0;
				secondsCounter++;
				if(secondsCounter < 0){
					secondsCounter = 0;
					averageFPS = 0;
				}
				else if(fps != 0 && secondsCounter != 0){
					// Running mean of the samples. For example, an average of 30 after one sample
					// and a second sample of 40 gives (30 * 1 + 40) / 2 = 35.
					averageFPS = ((averageFPS*(secondsCounter-1)) + fps)/secondsCounter;
					// A minFPS of 0 means unset, so the first sample always becomes the minimum.
					if(minFPS > fps || minFPS == 0) minFPS = fps;
					if(maxFPS < fps) maxFPS = fps;
				}
				
			}
			if(frequency > 0) {
				yield return StartCoroutine( WaitForSecondsRealTime( frequency ) );
			}else {
				yield return null;
			}
		}
	}

	void ResetCount(){
		accum = 0f;
		frames = 0;
		minFPS = 0;
		maxFPS = 0;
		fps = 0;
		averageFPS = 0;
		secondsCounter = 0;
	}
	
	

	void Update ()
	{
        if( measureFPS ){
			// Uses unscaled delta time, so Time.timeScale changes such as a pause do not skew the
			// reading.
			accum += 1.0f/Time.unscaledDeltaTime;
			frames++;
		}

	}


	/// <summary>
	/// Waits in real seconds, unaffected by Time.timeScale, by yielding once per frame until the
	/// time has passed.
	/// </summary>
	public static IEnumerator WaitForSecondsRealTime( float waitSeconds )
	{
		float time = Time.realtimeSinceStartup;
		
		while( Time.realtimeSinceStartup - time < waitSeconds )
		{
			yield return null;
		}
	}
}
}
