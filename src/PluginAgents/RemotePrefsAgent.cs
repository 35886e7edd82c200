/*
 * Each method hands its arguments straight to the matching PlayerPrefs call, so keys and values
 * are stored as given; Save asks PlayerPrefs to write pending changes to disk.
 */
using UnityEngine;

namespace PluginAgents
{
    /// <summary>
    /// The game's preferences store, kept in PlayerPrefs.
    /// </summary>
    public static class RemotePrefsAgent
    {
        /// <summary>
        /// A key never set returns defaultValue, which is 0 when the caller omits it.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
