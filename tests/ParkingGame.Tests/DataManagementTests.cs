/*
 * Covers saving and loading. Shop data is kept as Base64 in PlayerPrefs, moved there from an old
 * file, and comes back empty when nothing is stored. Binary and XML resources are read from
 * registered assets, and settings assets are loaded by name under Configuration. Each test gets
 * its own temporary folder as persistentDataPath, deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DataManagement;
using IAP;
using ParkingGame;
using ParkingGame.Levels;
using UnityEngine;
using Xunit;

public class DataManagementTests : IDisposable
{
    /// <summary>
    /// A new GUID per instance, and xUnit makes one instance per test, so no two tests share files.
    /// </summary>
    private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "ParkingGameTests", Guid.NewGuid().ToString("N"));

    public DataManagementTests()
    {
        Engine.Reset();
        // Pointing persistentDataPath here lets the old-file test write its file under the folder
        // the store manager loads from.
        Application.persistentDataPath = dataFolder;
    }

    public void Dispose()
    {
        if (Directory.Exists(dataFolder))
        {
            Directory.Delete(dataFolder, true);
        }
    }

    private static ShopData SampleShop()
    {
        // Sample shop: 250 currency, 3 of item 0 and two purchases recorded for "iap_coins", all
        // checked again by AssertSampleShop.
        var data = new ShopData { CurrencyCount = 250 };
        data.AddItems((GameItemID)0, 3);
        data.IncreaseItemPurchaseCountHistory("iap_coins");
        data.IncreaseItemPurchaseCountHistory("iap_coins");
        return data;
    }

    private static void AssertSampleShop(ShopData data)
    {
        Assert.Equal(250, data.CurrencyCount);
        Assert.Equal(3, data.GetItemCount((GameItemID)0));
        Assert.Equal(2, data.GetItemPurchaseHistory("iap_coins").PurchaseCount);
    }

    [Fact]
    public void ShopDataIsSavedAsBase64InThePrefsAndLoadedBack()
    {
        StoreDataManager.SaveStoreData(SampleShop());

        // The save lands under the "Store/StoreData" key, and the value must decode as Base64 to a
        // non-empty byte array.
        string stored = PlayerPrefs.GetString("Store/StoreData", null);
        Assert.NotNull(stored);
        Assert.NotEmpty(Convert.FromBase64String(stored));
        AssertSampleShop(StoreDataManager.LoadStoreData());
    }

    [Fact]
    public void OldShopDataFileIsMovedIntoThePrefs()
    {
        string file = dataFolder + "/Store/StoreData.txt";
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // The old file holds the raw serialized bytes, not Base64, at Store/StoreData.txt under
        // the data folder.
        File.WriteAllBytes(file, Serializer.Serialize(SampleShop()));

        AssertSampleShop(StoreDataManager.LoadStoreData());
        // The first load reads the file and deletes it. The second load still gives the same data,
        // so it now comes from the prefs.
        Assert.False(File.Exists(file));
        AssertSampleShop(StoreDataManager.LoadStoreData());
    }

    [Fact]
    public void NoStoredShopDataGivesAnEmptyShop()
    {
        ShopData data = StoreDataManager.LoadStoreData();

        Assert.Equal(0, data.CurrencyCount);
        // An empty shop holds no items, so consuming one fails, and an unknown purchase id reports
        // a count of zero.
        Assert.False(data.ConsumeItems((GameItemID)0, 1));
        Assert.Equal(0, data.GetItemPurchaseHistory("iap_coins").PurchaseCount);
    }

    [Fact]
    public void BinaryResourceKeepsTheTypesOfObjectValues()
    {
        var element = new LevelElementSerializable { TransformValue = new TransformValue(new Vector3(1f, 2f, 3f), Quaternion.Euler(0f, 90f, 0f), Vector3.one) };
        // Parameters are stored as object values. The test covers a float, an int, a jagged float
        // array, an enum, a string and a bool in the level parameters, each read back as its own
        // type.
        element.ElementParameters["minDistance"] = 4.5f;
        element.ElementParameters["trafficGroupID"] = 2;
        element.ElementParameters["path"] = new[] { new[] { 1f, 2f }, new[] { 3f } };
        element.ElementParameters["vehicle"] = VehicleType.Car2;
        element.ElementParameters["name"] = "gate";
        var level = new LevelData
        {
            Settings = new LevelSettings { LevelName = "Level01", TargetTime = 60f, LevelParameters = new Dictionary<object, object> { { "rain", true } } },
            Elements = new Dictionary<string, List<LevelElementSerializable>> { { "Elements/Gate", new List<LevelElementSerializable> { element } } }
        };
        // The serialized bytes are registered as a text asset, the form BinaryResourcesDataManager
        // reads them from here.
        Engine.RegisterAsset("Levels/Parking/Level01", new TextAsset(System.Text.Encoding.UTF8.GetString(Serializer.Serialize(level))));

        LevelData loaded = new BinaryResourcesDataManager().LoadData<LevelData>("Levels/Parking/Level01");

        Dictionary<object, object> parameters = loaded.Elements["Elements/Gate"][0].ElementParameters;
        Assert.Equal(4.5f, (float)parameters["minDistance"]);
        Assert.Equal(2, (int)parameters["trafficGroupID"]);
        Assert.Equal(3f, ((float[][])parameters["path"])[1][0]);
        Assert.Equal(VehicleType.Car2, (VehicleType)parameters["vehicle"]);
        Assert.Equal("gate", (string)parameters["name"]);
        Assert.True((bool)loaded.Settings.LevelParameters["rain"]);
        Assert.Equal(new Vector3(1f, 2f, 3f), loaded.Elements["Elements/Gate"][0].TransformValue.Position);
        // A path with no registered asset loads as null.
        Assert.Null(new BinaryResourcesDataManager().LoadData<LevelData>("Levels/Parking/Missing"));
    }

    [Fact]
    public void XmlResourceIsRead()
    {
        // Element names match the fields, and each string inside compressedTextures becomes one
        // array entry.
        Engine.RegisterAsset("Data/Tool", new TextAsset("<ResourcesManagerSettings><compressedTextures><string>Road</string></compressedTextures></ResourcesManagerSettings>"));

        var settings = new XMLResourcesDataManager().LoadData<ResourcesManagerSettings>("Data/Tool");

        Assert.Equal(new[] { "Road" }, settings.compressedTextures);
    }

    /// <summary>
    /// As a subclass it can call LoadSettingsResource, which the tests reach through this wrapper.
    /// </summary>
    private class ProbeSettings : ScriptableObjectSettings
    {
        public static T Load<T>(string fileName, string subdirectory) where T : ScriptableObjectSettings
        {
            return LoadSettingsResource<T>(fileName, subdirectory);
        }
    }

    [Fact]
    public void SettingsAssetIsLoadedFromConfiguration()
    {
        var asset = ScriptableObject.CreateInstance<GameplaySettings>();
        asset.levelName = "Level03";
        Engine.RegisterAsset("Configuration/Tools/GameplaySettings", asset);

        // fileName "GameplaySettings" with subdirectory "Tools/" finds the asset registered at
        // "Configuration/Tools/GameplaySettings".
        Assert.Same(asset, ProbeSettings.Load<GameplaySettings>("GameplaySettings", "Tools/"));
        // The same asset asked for as another settings type gives null.
        Assert.Null(ProbeSettings.Load<LevelManagerSettings>("GameplaySettings", "Tools/"));
    }
}
