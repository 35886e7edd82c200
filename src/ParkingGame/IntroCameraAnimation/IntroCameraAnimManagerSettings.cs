/*
 * Serializable tool settings for the intro camera animation editor. They hold the animation values
 * being edited, the last selected animation and view, and which panel sections are shown.
 */
using System;
using UnityEngine;

namespace ParkingGame.IntroCameraAnimation
{
	[Serializable]
	public class IntroCameraAnimManagerSettings : ToolSettings
	{
		/// <summary>
		/// File name of the asset that stores these settings.
		/// </summary>
		public static readonly string settingsAsset = "IntroCameraAnimManagerSettings.asset";

		public IntroCameraAnimData introAnimationValues = new IntroCameraAnimData();

		public string lastSelectedAnimView = string.Empty;
		public int lastSelectedAnim = 0;

		public IntroAnimElementSwitches animSwitches;

		/// <summary>
		/// Toggles for each panel section; only the misc section starts hidden.
		/// </summary>
		[Serializable]
		public class IntroAnimElementSwitches
		{
			public bool mainPanel = true;
			public bool showSave = true;
			public bool showLoad = true;
			public bool showSettings = true;
			public bool showMisc = false;
		}


	}
}
