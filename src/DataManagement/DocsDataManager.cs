using System.IO;
using System.Text;

//Utils. Unity
using UnityEngine;

using PluginAgents;

namespace DataManagement
{
    /// <summary>
    /// Loads and saves serialized data in the prefs as Base64 strings, moving any older data file
    /// into the prefs on load.
    /// </summary>
    public class DocsDataManager
    {
        //File extension
        protected readonly string fileExtension = ".txt";

        //Loading Error messages
        protected readonly string loadingError = "====DATA LOADING: File not found at ";

        public T LoadData<T>(string path) {
            // Returns default(T) when nothing is stored under the path.
            byte[] serialized = ReadData(path);
            T data = default(T);
            if (serialized != null) {
                //We only read and serialize then if a data exist
                data = Deserialize<T>(serialized);
            } else {
                Debug.Log(loadingError + path);
            }
            return data;
        }

        protected virtual byte[] ReadData(string path) {
            //An old data file in the Docs is moved into the Prefs
            //and deleted; the data is then always read from the Prefs,
            //which returns null if nothing is there.
            byte[] serialized = ReadDataFile(path);
            if (serialized != null) {
                SaveData(serialized, path);
                // The file is deleted only after its bytes are written to the prefs, so a failed
                // copy leaves the file in place.
                ClearOldDataFile(path);
            }
            return ReadDataPrefs(path);
        }

        protected virtual byte[] ReadDataFile(string path) {
            string fullPath = IOUtils.DataPath + path + fileExtension;
            if (File.Exists(fullPath)) {
                return File.ReadAllBytes(fullPath);
            }
            return null;
        }

        protected virtual void ClearOldDataFile(string path) {
            string fullPath = IOUtils.DataPath + path + fileExtension;
            if (File.Exists(fullPath)) {
                File.Delete(fullPath);
            }
        }

        protected virtual byte[] ReadDataPrefs(string path) {
            string serialized = RemotePrefsAgent.GetString(path, string.Empty);
            if (!string.IsNullOrEmpty(serialized)) {
                // Stored strings must be valid Base64; anything else throws FormatException here.
                return System.Convert.FromBase64String(serialized);
            }
            return null;
        }

        public void SaveData<T>(string path, T data) {
            byte[] serialized = Serialize<T>(data);
            // Null or empty serialized data is not saved, so the stored value stays unchanged.
            if ((serialized != null) && (serialized.Length > 0)) {
                SaveData(serialized, path);
            }
        }

        private void SaveData(byte[] serialized, string path) {
            //We only save the data on the Prefs. Any old data file
            //is moved into the Prefs when the data is loaded.
            SaveDataPrefs(serialized, path);
        }

        private void SaveDataFile(byte[] serialized, string path) {
            path = IOUtils.DataPath + path + fileExtension;
            // Assumes the full path contains a '/'; with none, LastIndexOf returns -1 and
            // Substring throws.
            string directories = path.Substring(0, path.LastIndexOf('/'));
            IOUtils.CreateDirectory(directories);
            File.WriteAllBytes(path, serialized);
        }

        private void SaveDataPrefs(byte[] serialized, string path) {
            RemotePrefsAgent.SetString(
                path, System.Convert.ToBase64String(serialized));
            // Saves after every write so the value is flushed at once.
            RemotePrefsAgent.Save();
        }

        protected string GetFullDirectory(string dataPathRelativeDirectory) {
            return IOUtils.DataPath + dataPathRelativeDirectory;
        }

        protected byte[] Serialize<T>(T toSerialize) {
            return Serializer.Serialize(toSerialize);
        }

        protected T Deserialize<T>(byte[] serializedData) {
            return Serializer.Deserialize<T>(serializedData);
        }
    }
}
