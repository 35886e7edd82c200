/*
 * Switches between a buy button and a select button for the vehicle currently chosen in the
 * garage. It also points the game-mode command at the mode that uses that vehicle as its default.
 * The state is recomputed on start, whenever the garage vehicle type changes, and after any
 * successful purchase or currency earning. OnDestroy removes the same three handlers.
 */
using System.Linq;
using IAP;
using ParkingGame.GameConfiguration;
using Settings;
using UnityEngine;
using GameSettings = Settings.GameSettings;

namespace Garage
{
    public class GarageVehicleSelectionButton : MonoBehaviour
    {
        public GameObject buyButtonGameObject;
        public GameObject selectButtonGameObject;
        public OpenCurrencyCommonMenu openCurrencyCommonMenu;
        public DisplayIAPCurrencyCost displayIAPCurrencyCost;
        public SetGameModeAndTryStartGameCommand setGameModeCommand;

        private void Start()
        {
            GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged += HandleCurrentGarageVehicleTypeChanged;
            StoreManager.Instance.CurrencyEarningSuccess += HandleCurrencyEarningSuccess;
            StoreManager.Instance.InAppPurchuaseSuccess += HandleStoreManagerInstanceInAppPurchuaseSuccess;
            
            DetermineVehiclesOrderInGameMode(GameSettings.Instance.levelSettings.GameMode);
            
            SetState(GarageConfigDataManager.Instance.Config.CurrentVehicleType);
        }

        /// <summary>
        /// Walks the mode's levels in key order and records a vehicle type whenever it differs from
        /// the previous level's type. Consecutive runs collapse, but a type can reappear later, so
        /// levels using A, A, B, A give [A, B, A]. A mode missing from the config gives an empty
        /// array.
        /// </summary>
        private VehicleType[] DetermineVehiclesOrderInGameMode(GameMode gameMode)
        {
            System.Collections.Generic.List<VehicleType> vehicleTypes = new System.Collections.Generic.List<VehicleType>();
            // Starting at -1 means the first level's vehicle is added, unless some type has the
            // value -1.
            VehicleType lastVehicleType = (VehicleType)( -1);

            GameModeConfig gameModeConfig;
            if (GameConfigDataManager.Instance.Config.ModeConfigs.TryGetValue(gameMode, out gameModeConfig))
            {
                foreach (var config in gameModeConfig.LevelsConfig.OrderBy( x => x.Key ) )
                

                {
                    if (config.Value.VehicleType != lastVehicleType)
                    {
                        vehicleTypes.Add(config.Value.VehicleType);
                        lastVehicleType = config.Value.VehicleType;
                    }
                }
            }

            return vehicleTypes.ToArray();
        }

        private void OnDestroy()
        {
            // Unsubscribes from the same singletons, so a destroyed button receives no further
            // callbacks.
            StoreManager.Instance.InAppPurchuaseSuccess -= HandleStoreManagerInstanceInAppPurchuaseSuccess;
            StoreManager.Instance.CurrencyEarningSuccess -= HandleCurrencyEarningSuccess;
            GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged -= HandleCurrentGarageVehicleTypeChanged;
        }

        private void HandleCurrentGarageVehicleTypeChanged(VehicleType vehicleType)
        {
            SetState(vehicleType);
        }

        private void HandleStoreManagerInstanceInAppPurchuaseSuccess(string iapID)
        {
            SetState(GarageConfigDataManager.Instance.Config.CurrentVehicleType);
        }

        private void HandleCurrencyEarningSuccess()
        {
            SetState(GarageConfigDataManager.Instance.Config.CurrentVehicleType);
        }

        private void SetState(VehicleType vehicleType)
        {
            IAPItemID iapID;
            // Vehicles with no IAP entry need no purchase and get the select button. Mapped
            // vehicles show the buy button until the item or its dependencies are owned.
            if (IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicleType, out iapID))
            {
                if (StoreManager.Instance.ItemOrDependenciesPurchaseCheck(iapID))
                {
                    buyButtonGameObject.SetActive(false);
                    selectButtonGameObject.SetActive(true);
                }
                else
                {
                    // Before the buy button is shown, the currency menu and the price display are
                    // pointed at this vehicle and its item.
                    openCurrencyCommonMenu.vehicleType = vehicleType;
                    displayIAPCurrencyCost.ItemID = iapID;

                    buyButtonGameObject.SetActive(true);
                    selectButtonGameObject.SetActive(false);
                }
            }
            else
            {
                buyButtonGameObject.SetActive(false);
                selectButtonGameObject.SetActive(true);
            }
            

            GameMode gameMode;
            // If no mode uses this vehicle as its default, the command keeps its previous
            // gameMode.
            if (GameConfigDataManager.Instance.Config.TryGetGameModeWithDefaultVehicle(vehicleType, out gameMode))
            {
                setGameModeCommand.gameMode = gameMode;
            }
        }
    }
}
