namespace DataManagement
{
    /// <summary>
    /// The data manager for finding and fetching XML files from the build. 
    /// This is debuggable, but is done so through an xml deserializer, so needs to hold default constructors. (Should not be used for encrypted files)
    /// </summary>
    public class XMLResourcesDataManager: ResourcesDataManager
    {
        /// <summary>
        /// XML serialization needs a public parameterless constructor on T.
        /// </summary>
        protected override byte[] Serialize<T>(T toSerialize) {
            return Serializer.SerializeXML(toSerialize);
        }
        protected override T Deserialize<T>(byte[] serializedData) {
            return Serializer.DeserializeXML<T>(serializedData);
        }
    }
}
