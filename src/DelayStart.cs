/*
 * Runs a start countdown with traffic lights. When the vehicle loads, it locks driving and shows
 * the red lights and frames. When the level loads, a coroutine counts down one second per step,
 * switching red lights off, then shows "GO!", turns the green lights on and unlocks the car.
 */
using ParkingGame.Gameplay;
using System.Collections;
using UnityEngine;

public class DelayStart : MonoBehaviour {

	public exSpriteFont number;

	public GameObject[] GreenLights;
	public GameObject[] RedLights;
	public GameObject[] LightFrames;

	public int timeToStart = 3;
	Color greenCol = new Color (0,1,0);
	Color redCol = new Color (1,0,0);

	Car car;

	void Awake () {
		GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
		GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		number.text = string.Empty;
	}

	void HandleLevelLoaded ()
	{
		// Stopping by name first keeps a repeated level load from running two countdowns at once.
		StopCoroutine ("WaitForStart");
		StartCoroutine ("WaitForStart");
	}

	void HandleVehicleLoaded ()
	{
		car = FindObjectOfType (typeof(Car)) as Car;
		car.CanDrive = false;
		foreach (GameObject go in RedLights) {
			go.SetActive (true);
		}
		foreach (GameObject go in GreenLights) {
			go.SetActive (false);
		}
		foreach (GameObject go in LightFrames) {
			go.SetActive (true);
		}
	}

    private void OnDestroy()
    {
		if (GameManager.Instance){
			GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
			GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
		}
    }

    IEnumerator WaitForStart(){
		number.topColor = redCol;
		number.botColor = redCol;
		yield return new WaitForSeconds (1);
		// Counts from timeToStart down to 1 and switches off RedLights[i-1]. For example, 3 turns
		// off indices 2, 1 and 0, so RedLights needs at least timeToStart entries.
		for (int i = timeToStart; i > 0; i--) {
			number.text = i.ToString();
			RedLights[i-1].SetActive(false);
			yield return new WaitForSeconds (1);
		}
		number.topColor = greenCol;
		number.botColor = greenCol;
		number.text = "GO!";
		// GreenLights and LightFrames are addressed as exactly three entries each.
		GreenLights [0].SetActive (true);
		GreenLights [1].SetActive (true);
		GreenLights [2].SetActive (true);
		// car is set in HandleVehicleLoaded, which must have run before the countdown reaches this
		// line.
		car.CanDrive = true;
		Debug.Log (car.Drivetrain.gear);
		yield return new WaitForSeconds (1);
		LightFrames [0].SetActive (false);
		LightFrames [1].SetActive (false);
		LightFrames [2].SetActive (false);
		number.text = string.Empty;
	}
}
