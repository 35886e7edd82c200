using System;
using System.Linq;

namespace IAP
{
    /// <summary>
    /// The player's currency and purchases, kept in the shop data that StoreDataManager saves. An
    /// item counts as bought once the billing has delivered it, or an item that includes it.
    /// </summary>
    public class StoreManager
    {
        private static StoreManager instance;

        public static StoreManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StoreManager();
                }
                return instance;
            }
        }

        public event Action<string> InAppPurchuaseStarted = delegate { };

        public event Action<string> InAppPurchuaseStoreKitStarted = delegate { };

        /// <summary>
        /// Raised with the product id of a purchase the billing delivered.
        /// </summary>
        public event Action<string> InAppPurchuaseSuccess = delegate { };

        /// <summary>
        /// Raised when the currency count grows.
        /// </summary>
        public event Action CurrencyEarningSuccess = delegate { };

        private StoreManager()
        {
            Billing.PurchaseDelivered += HandlePurchaseDelivered;
        }

        public int CurrencyCount
        {
            get { return StoreDataManager.LoadStoreData().CurrencyCount; }
        }

        public void SetCurrencyCount(int currencyCount)
        {
            ShopData data = StoreDataManager.LoadStoreData();
            bool earned = currencyCount > data.CurrencyCount;
            data.CurrencyCount = currencyCount;
            StoreDataManager.SaveStoreData(data);
            if (earned)
            {
                CurrencyEarningSuccess();
            }
        }

        /// <summary>
        /// Without checkDependencies only the item itself counts.
        /// </summary>
        public bool ItemOrDependenciesPurchaseCheck(IAPItemID itemID, bool checkDependencies = true)
        {
            ShopData data = StoreDataManager.LoadStoreData();
            IAPItemID[] dependencies;
            return IsBought(data, itemID)
                || (checkDependencies && IAPStoreData.itemDependencies.TryGetValue(itemID, out dependencies) && dependencies.Any(x => IsBought(data, x)));
        }

        private static bool IsBought(ShopData data, IAPItemID itemID)
        {
            return data.GetItemPurchaseHistory(itemID.ToString()).PurchaseCount > 0;
        }

        private void HandlePurchaseDelivered(string productID)
        {
            ShopData data = StoreDataManager.LoadStoreData();
            data.IncreaseItemPurchaseCountHistory(productID);
            StoreDataManager.SaveStoreData(data);
            InAppPurchuaseSuccess(productID);
        }
    }
}
