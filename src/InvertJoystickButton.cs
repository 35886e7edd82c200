/*
 * Toggles inverted flight input from a touchable button, keeps the choice in the remote preference
 * "invertInput" and shows it with two visual objects. The preference holds 0 for off and 1 for on.
 * The default 100, meaning never set, is treated as off by Check. SetOn and SetOff are the only
 * writers: each updates the preference and isON, swaps the visuals and pushes the mode to
 * FlightManager when one exists. Check re-reads the preference at Start and whenever a menu opens.
 * HandleInvertJoy follows inversion changes raised by FlightManager.
 */
using UnityEngine;
using UnityEngine.UI;
using PluginAgents;
using ParkingGame.Gameplay;

public class InvertJoystickButton : MonoBehaviour
{
	private ObserverCollider oc;
	public GameObject visON;
	public GameObject visOFF;
	private bool isON = false;

	/// <summary>
	/// Unsubscribes only from managers that still exist, since on teardown they can be destroyed
	/// before this object.
	/// </summary>
	void OnDestroy ()
	{
		if (FlightManager.Instance != null) {
			FlightManager.Instance.InvertInput -= HandleInvertJoy;
		}
		if (MenuManager.Instance != null) {
			MenuManager.Instance.MenuOpen -= HandleMenuOpen;
		}
	}

	// Use this for initialization
	void Start ()
	{
		Check ();
		// Start needs an ObserverCollider on the same object, otherwise subscribing on the next
		// line throws a NullReferenceException.
		oc = GetComponent<ObserverCollider> ();

		oc.TouchDown += HandleTouchDown;

		// Application.loadedLevelName != UnitySceneManager.MenuSceneName => pentru cand se schimba plansa si a ramas o referinta la instanta (fara aceasta conditie primeste NULL referinta in Update)
		if (Application.loadedLevelName != UnitySceneManager.MenuSceneName && FlightManager.Instance != null) {
			FlightManager.Instance.InvertInput += HandleInvertJoy;
		}
		MenuManager.Instance.MenuOpen += HandleMenuOpen;
	}

	void HandleMenuOpen (MenuWindow menuWindow)
	{
		Check ();
	}

	void Check ()
	{
		int foloseste = RemotePrefsAgent.GetInt ("invertInput", 100);
		switch (foloseste) {
		case 0: //e off => veide on
			SetOff ();
			break;
		case 1:
			SetOn (); //e on => veide off
			break;
		case 100: //setari din play
			SetOff ();
			break;
		}
	}

	void HandleInvertJoy (bool invert)
	{
		// Acts only when the requested state differs from isON, so repeated events with the same
		// value change nothing.
		if (invert && !isON) {
			SetOn ();
		}
		else if (!invert && isON) {
			SetOff ();
		}
	}

	void HandleTouchDown (ObserverTouch touch)
	{
		// Flips the current state; the preference, visuals and FlightManager mode all follow
		// through SetOn or SetOff.
		if (isON) {
			SetOff ();
		}
		else {
			SetOn ();
		}

		if (Application.loadedLevelName != UnitySceneManager.MenuSceneName && FlightManager.Instance != null) {
			FlightManager.Instance.SetInvertInputMode (isON);
		}
	}

	private void SetOn ()
	{
		RemotePrefsAgent.SetInt ("invertInput", 1);
		isON = true;
		visON.SetActive (true);
		visOFF.SetActive (false);
		if (FlightManager.Instance != null)
			FlightManager.Instance.SetInvertInputMode (true);
	}

	private void SetOff ()
	{
		RemotePrefsAgent.SetInt ("invertInput", 0);
		isON = false;
		visON.SetActive (false);
		visOFF.SetActive (true);
		if (FlightManager.Instance != null)
			FlightManager.Instance.SetInvertInputMode (false);
	}
}
