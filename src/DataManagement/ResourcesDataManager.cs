namespace DataManagement
{
    using UnityEngine;

    /// <summary>
    /// The data manager for finding and fetching files from the 'Resources' folder.
    /// </summary>
    public abstract class ResourcesDataManager
    {
        //Loading Error messages
        protected readonly string loadingError = "==== DATA LOADING: Error loading at ";

        /// <summary>
        /// Returns default(T) when the resource is missing or is not a TextAsset.
        /// </summary>
        public T LoadData<T>(string path) {
            byte[] serialized = ReadDataFile(path);
            T data = default(T);
            if (serialized != null) {
                //We only read and serialize then if a data exist
                data = Deserialize<T>(serialized);
            }
            return data;
        }

        protected virtual byte[] ReadDataFile(string path) {
            // We try loading the file from the resources
            // if that fails then we return nothing
            TextAsset textAsset = Resources.Load(path) as TextAsset;
            if (textAsset != null) {
                return textAsset.bytes;
            }

            return null;
        }

        protected abstract byte[] Serialize<T>(T toSerialize);
        protected abstract T Deserialize<T>(byte[] serializedData);
    }
}
