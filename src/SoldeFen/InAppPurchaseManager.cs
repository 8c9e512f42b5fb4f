/*
 * Sets up Unity IAP with one consumable coin product per entry of AppData.COIN_AMOUNT and grants
 * coins when the store reports a purchase. Awake registers the products and starts initialization;
 * the store later calls OnInitialized, and only after that is IsInitialized true, so Buy and
 * GetProductPrice do nothing useful before it. Buy stores an optional callback and starts the
 * purchase; ProcessPurchase reads the coin amount back from the product ID, adds it to UserData
 * and invokes that callback.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace SoldeFen
{
    public class InAppPurchaseManager : MonoBehaviour, IStoreListener
    {
        public static InAppPurchaseManager Instance { get; private set; }
        private IStoreController controller;
        private IExtensionProvider extensions;
        
        /// <summary>
        /// For an amount of 100, FORMAT_COIN gives "blockyfriends_coin_100", and ProcessPurchase
        /// removes IAP_COIN from that ID to read 100 back.
        /// </summary>
        public const string FORMAT_COIN = "blockyfriends_coin_{0}";
        public const string IAP_COIN = "blockyfriends_coin_";
        
        private Action OnPurchase;

        void Awake()
        {
            Instance = this;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            
            // The loop starts at index 1, so COIN_AMOUNT[0] gets no product; each product uses the
            // same ID on Google Play and the Apple App Store.
            for (int i=1; i < AppData.COIN_AMOUNT.Length; ++i)
            {
                builder.AddProduct(string.Format(FORMAT_COIN, AppData.COIN_AMOUNT[i]), ProductType.Consumable, new IDs {
                    { string.Format(FORMAT_COIN, AppData.COIN_AMOUNT[i]), GooglePlay.Name},
                    { string.Format(FORMAT_COIN, AppData.COIN_AMOUNT[i]), AppleAppStore.Name}
                });
            }

            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized()
        {
            return controller != null && extensions != null;
        }

        /// <summary>
        /// Returns an empty string instead of throwing when the store is not yet initialized or the
        /// ID is unknown.
        /// </summary>
        public string GetProductPrice(string id)
        {
            if (!IsInitialized())
                return string.Empty;

            Product product = controller.products.WithID(id);

            if (product == null)
                return string.Empty;

            return product.metadata.localizedPriceString;
        }

        public void Buy(string productId, Action onPurchase = null)
        {
            // The callback is replaced on every call, even when the purchase is then refused, and
            // ProcessPurchase invokes whichever one was stored last.
            OnPurchase = onPurchase;

            if (IsInitialized())
            {
                Product product = controller.products.WithID(productId);
                
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                    controller.InitiatePurchase(productId);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("Unity IAP : Initialized");
            this.controller = controller;
            this.extensions = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogFormat("Unity IAP : Initialize Failed {0}", error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;

            if (product.definition.id.Contains(IAP_COIN))
            {
                // int.Parse throws if the ID suffix after the prefix is not a number.
                int amount = int.Parse(product.definition.id.Replace(IAP_COIN, string.Empty));
                UserData.Current.Coin += amount;
                IgaworksManager.Buy(string.Format("Coin{0}_purchase", amount));
                
                // OnPurchase is null when Buy was never called or was called without a callback.
                if(OnPurchase!=null)
                {
                    OnPurchase();
                }
                return PurchaseProcessingResult.Complete;
            }

            // Products without the coin prefix are left Pending, so the store does not treat their
            // transaction as finished.
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
        }
    }
}
