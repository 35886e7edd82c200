/*
 * Keeps the player's shop state and stores it between sessions. ShopData holds a currency count,
 * item counts keyed by GameItemID, and purchase-history records keyed by a string id.
 * StoreDataManager is a lazily created singleton whose static SaveStoreData and LoadStoreData pass
 * one ShopData to the inherited SaveData and LoadData at the path "Store/StoreData". Before each
 * save it creates the "Store/" directory. When loading returns null it supplies a fresh ShopData,
 * so callers always get an object.
 */
using System.Collections.Generic;

using DataManagement;

using ParkingGame;
using PluginAgents;

namespace IAP
{
    public class ShopData
    {
        public class ItemPurchaseHistory
        {
            /// <summary>
            /// GetItemPurchaseHistory returns this one object for every id that has no record and
            /// never adds it to the dictionary, so a later IncreaseItemPurchaseCountHistory creates
            /// a separate record for that id.
            /// </summary>
            public static readonly ItemPurchaseHistory emptyHistory = new ItemPurchaseHistory();
            public int PurchaseCount { get; set; }
        }
        
        public ShopData()
        {
            CurrencyCount = 0;
            ItemCount = new Dictionary<GameItemID, int>();
            ItemsPurchaseHistory = new Dictionary<string, ItemPurchaseHistory>();
        }

        public int CurrencyCount { get; set; }
       
        public Dictionary<GameItemID, int> ItemCount { get; set; }

        public Dictionary<string, ItemPurchaseHistory> ItemsPurchaseHistory { get; set; }

        public void AddItems(GameItemID itemID, int toAdd)
        {
            // A missing id counts as 0. For example, with no entry, adding 3 stores 3, and adding
            // 2 more stores 5.
            ItemCount[itemID] = GetItemCount(itemID) + toAdd;
        }

        /// <summary>
        /// When stock is too low this returns false and leaves the count unchanged. With a count of
        /// 2, consuming 3 fails, while consuming 2 succeeds and stores 0; the key stays in the
        /// dictionary.
        /// </summary>
        public bool ConsumeItems(GameItemID itemID, int toConsume)
        {
            int count = GetItemCount(itemID);
            if (count >= toConsume)
            {
                ItemCount[itemID] = count - toConsume;
                return true;
            }

            return false;
        }

        public int GetItemCount(GameItemID itemID)
        {
            // TryGetValue leaves count at its default of 0 when the key is missing, so unknown
            // items read as zero.
            int count;
            ItemCount.TryGetValue(itemID, out count);
            return count;
        }

        public void IncreaseItemPurchaseCountHistory(string itemID)
        {
            // The record is created on the first purchase and then incremented, so the first call
            // leaves PurchaseCount at 1.
            ItemPurchaseHistory historyObject;
            if (!ItemsPurchaseHistory.TryGetValue(itemID, out historyObject))
            {
                historyObject = new ItemPurchaseHistory();
                ItemsPurchaseHistory[itemID] = historyObject;
            }
            historyObject.PurchaseCount++;
        }

        public ItemPurchaseHistory GetItemPurchaseHistory(string itemID)
        {
            ItemPurchaseHistory history;
            if (ItemsPurchaseHistory.TryGetValue(itemID, out history))
            {
                return history;
            }

            return ItemPurchaseHistory.emptyHistory;
        }
    }

    public class StoreDataManager : DocsDataManager
    {
        static StoreDataManager instance;
        
        private readonly string relativeFilePath = "Store/";
        private readonly string fileName = "StoreData";

        /// <summary>
        /// Joins the folder and the name into "Store/StoreData". The folder part must match what
        /// saveStoreData creates.
        /// </summary>
        private string FilePath
        {
            get
            {
                return (relativeFilePath + fileName);
            }
        }

        static StoreDataManager Instance 
        { 
            get 
            { 
                if(instance == null)
                {
                    instance = new StoreDataManager();
                }
                return instance;
            } 
        }

        public static void SaveStoreData(ShopData data)
        {
            Instance.saveStoreData(data);
        }

        void saveStoreData(ShopData data)
        {
            // The target path sits inside the "Store/" subfolder, so the folder is created before
            // every save.
            IOUtils.CreateDirectoryInDataPath(relativeFilePath);

            this.SaveData(FilePath, data);
        }

        public static ShopData LoadStoreData()
        {
            return Instance.loadStoreData();
        }

        ShopData loadStoreData()
        {
            ShopData data = this.LoadData<ShopData>(FilePath);

            // A null result becomes a new ShopData with 0 currency and empty dictionaries.
            if (data == null)
            {
                data = new ShopData();
            }

            return data;
        }
    }
}
