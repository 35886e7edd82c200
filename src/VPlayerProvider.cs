/*
 * Starts the ValintaPlayer music component once per process, and only after consent, outside
 * review mode, and when the device localization appears in a configured list. On success it
 * creates a child GameObject holding the player, gives the player the first id and marks the
 * provider enabled.
 */
using UnityEngine;

using System;
using ValintaMusicStreaming;

public class VPlayerProvider : MonoBehaviour, IProvider, IConsent
{
    /// <summary>
    /// Shared by all instances and set only on success, so a call refused for consent, review or
    /// locale can be retried later.
    /// </summary>
    static bool alreadyInitialized = false;
    bool consent = false;
    bool isProviderEnable = false;

    public bool IsProviderEnable
    {
        get { return isProviderEnable; }
        set { isProviderEnable = value; }
    }

    public event AdAction FalseBackFromBackgroundEvent;

    public void Initialize (Transform parent, string[] ids)
    {
        if (!consent)
        {
            return;
        }

        if (PluginManager.IsInReview ())
        {
            Debug.LogError ("==== vplayer is in review");
            return;
        }

        if (alreadyInitialized)
        {
            return;
        }

        Debug.Log ("==== vplayer init provider");

        transform.parent = parent;

        if (AvailableLocalization (PluginManager.GetParameter ("Valinta_AvailableLocalizations")))
        {
            GameObject vplayer = new GameObject ("VPlayer");
            vplayer.transform.parent = transform;

            ValintaMusicStreaming.ValintaPlayer comp = vplayer.AddComponent<ValintaMusicStreaming.ValintaPlayer> ();
            comp.ValintaApplicationID = ids [0];
            comp.InitComponents ();

            BRANODEX.VPlayer.Initialize ();

            alreadyInitialized = true;
            isProviderEnable = true;
        }
    }

    /// <summary>
    /// The parameter is a ';'-separated list matched exactly: with "en;de", a device localization
    /// of "de" passes. An empty parameter refuses.
    /// </summary>
    bool AvailableLocalization(string localizations)
    {
        if (localizations == string.Empty)
        {
            return false;
        }

        var localizationsToArray = localizations.Split (';');

        for (int i = 0; i < localizationsToArray.Length; i++)
        {
            if (localizationsToArray [i] == PluginManager.GetDeviceLocalization ())
            {
                return true;
            }
        }

        return false;
    }

    public void SetConsent(bool hasConsent)
    {
        consent = hasConsent;
    }


    /// <summary>
    /// Ignores the value; consent is checked only in Initialize.
    /// </summary>
    public void ChangeConsent(bool changeConsent)
    {
    }
}
