namespace DataManagement
{
    /// <summary>
    /// The data manager for finding and fetching binary files from the build. 
    /// This can be used to access encrypted files, since this uses a different serialization method (debuggable on XMLResourcesDataManager).
    /// </summary>
    public class BinaryResourcesDataManager: ResourcesDataManager
    {
        /// <summary>
        /// Uses the binary serializer, unlike the XML variant.
        /// </summary>
        protected override byte[] Serialize<T>(T toSerialize) {
            return Serializer.Serialize(toSerialize);
        }
        protected override T Deserialize<T>(byte[] serializedData) {
            return Serializer.Deserialize<T>(serializedData);
        }
    }
}
