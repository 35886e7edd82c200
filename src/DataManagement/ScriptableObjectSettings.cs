using UnityEngine;

namespace DataManagement
{
    /// <summary>
    /// A base class for all types of ScriptableObjects which have specific settings.
    /// The ScriptableObject MUST be called the same as the Script/ScriptableObjectAsset.
    /// 
    /// ScriptableObjectSettings
    /// ns: DataManagement
    /// base: ScriptableObject
    /// 
    /// There are default methods for loading settings from a ScriptableObjectAsset in the Resources folder:
    /// 
    /// Loading the type:
    /// T
    /// </summary>
    public class ScriptableObjectSettings : ScriptableObject
    {
        //Location of the Scriptable objects directory
        protected static readonly string SettingsDirectory = "Configuration/"; //note this is relative to the 'Resources' folder

        /// <summary>
        /// The path to the directory of the ScriptableObjectsAsset.
        /// </summary>
        protected static string DirectoryPath {
            // Editor asset path that matches the runtime SettingsDirectory under Resources.
            get { return "Assets/Resources/" + SettingsDirectory; }
        }

        /// <summary>
        /// Loads a ScriptableObjectAsset from the Resources/Configuration/ Folder
        /// </summary>
        /// <typeparam name="T">The type of ScriptableObjectAsset (e.g. WheelPhysicsPieceToolSettings)</typeparam>
        /// <param name="fileName">The file name of the asset. MUST be the same as the type. See type notes</param>
        /// <param name="subdirectory">The subdirectory of the Configuration folder where the asset file is held</param>
        /// <returns>null if not found, otherwise the marked ScriptableObject Asset</returns>
        protected static T LoadSettingsResource<T>(string fileName, string subdirectory) where T : ScriptableObjectSettings {
            // Example: fileName "CarSettings" with subdirectory "Cars/" loads
            // "Configuration/Cars/CarSettings"; the subdirectory needs its trailing slash. The
            // result is null when the asset is missing or of another type.
            return Resources.Load(SettingsDirectory + subdirectory + fileName) as T;
        }
    }
}
