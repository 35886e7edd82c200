/*
 * Lets the player pick a flight steering mode with two touch buttons and stores the choice in the
 * remote preference "GameSteeringFlightMode". Stored values are 0 for casual1, 1 for pro and 2 for
 * casual2. Start wires the buttons and restores the stored mode, using Int32.MinValue as a sign of
 * a missing key so that casual2 becomes the default. SetModeVal is the single place that applies a
 * mode: it sets FlightManager's type when a manager exists, saves the preference and shows the ON
 * or OFF visual for the pro and casual2 buttons. Choosing casual1 leaves both buttons in their OFF
 * state.
 */
using UnityEngine;
using ParkingGame.Gameplay;
using System;

public class SteeringModeSwitch: MonoBehaviour
{
	public ObserverCollider ocCas2;
	public ObserverCollider ocPro;
	public GameObject proModeON;
	public GameObject proModeOFF;
	public GameObject casual_2_ModeON;
	public GameObject casual_2_ModeOFF;

	public event SwitchGameSteeringFlightAction SwitchGameSteeringFlight;
	protected void OnSwitchGameSteeringFlight (FlightSimulatorTypes type)
	{
		if (SwitchGameSteeringFlight != null) {
			SwitchGameSteeringFlight (type);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		ocCas2.TouchDown += HandleTouchDown_ocCas2;
		ocPro.TouchDown += HandleTouchDown_ocPro;

		if (PluginAgents.RemotePrefsAgent.GetInt ("GameSteeringFlightMode", Int32.MinValue) == Int32.MinValue) {
			SetModeVal (FlightSimulatorTypes.casual2); // default value
		} else
			if (PluginAgents.RemotePrefsAgent.GetInt ("GameSteeringFlightMode", 0) == 0) {
				SetModeVal (FlightSimulatorTypes.casual1);
			} else if (PluginAgents.RemotePrefsAgent.GetInt ("GameSteeringFlightMode", 0) == 1) {
				SetModeVal (FlightSimulatorTypes.pro);
			} else {
				SetModeVal (FlightSimulatorTypes.casual2);
			}			
	}

	void HandleTouchDown_ocCas1 (ObserverTouch touch)
	{
		SetModeVal (FlightSimulatorTypes.casual1);
	}

	void HandleTouchDown_ocCas2 (ObserverTouch touch)
	{
		SetModeVal (FlightSimulatorTypes.casual2);
	}

	void HandleTouchDown_ocPro (ObserverTouch touch)
	{
		SetModeVal (FlightSimulatorTypes.pro);
	}

	void SetModeVal (FlightSimulatorTypes type)
	{
		// Without a FlightManager only the preference and the button visuals change.
		if (FlightManager.Instance != null) {
			FlightManager.Instance.flightSimulatorType = type;
		}
		switch (type) {
		case FlightSimulatorTypes.casual1:
			PluginAgents.RemotePrefsAgent.SetInt ("GameSteeringFlightMode", 0); // casual 1
			proModeON.SetActive (false);
			proModeOFF.SetActive (true);
			casual_2_ModeON.SetActive (false);
			casual_2_ModeOFF.SetActive (true);
			break;
		case FlightSimulatorTypes.pro:
			PluginAgents.RemotePrefsAgent.SetInt ("GameSteeringFlightMode", 1); // pro
			proModeON.SetActive (true);
			proModeOFF.SetActive (false);
			casual_2_ModeON.SetActive (false);
			casual_2_ModeOFF.SetActive (true);
			break;
		case FlightSimulatorTypes.casual2:
			PluginAgents.RemotePrefsAgent.SetInt ("GameSteeringFlightMode", 2); // casual 2
			proModeON.SetActive (false);
			proModeOFF.SetActive (true);
			casual_2_ModeON.SetActive (true);
			casual_2_ModeOFF.SetActive (false);
			break;
		}
	}
}
