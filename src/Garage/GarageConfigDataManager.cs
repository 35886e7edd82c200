using DataManagement;

namespace Garage
{
    /// <summary>
    /// Keeps the garage config: the player's, saved in the prefs, or else the default one under
    /// Resources. Choosing another vehicle saves it.
    /// </summary>
    public class GarageConfigDataManager : BinaryResourcesDataManager
    {
        private static GarageConfigDataManager instance;
        private readonly string path = "GarageConfig/GarageConfig";
        private readonly DocsDataManager savedData = new DocsDataManager();

        public GarageConfig Config { get; private set; }

        public static GarageConfigDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GarageConfigDataManager();
                    instance.Config = instance.savedData.LoadData<GarageConfig>(instance.path) ?? instance.LoadData<GarageConfig>(instance.path);
                    instance.Config.CurrentGarageVehicleTypeChanged += x => instance.SaveGarageConfig();
                }
                return instance;
            }
        }

        public void SaveGarageConfig()
        {
            savedData.SaveData(path, Config);
        }
    }
}
