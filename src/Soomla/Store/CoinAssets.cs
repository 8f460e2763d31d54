using UnityEngine;
using Soomla.Store;

namespace Soomla.Store
{
    /// <summary>
    /// This class defines our game's economy, which includes virtual goods, their prices
    /// and their pruchase type.
    /// </summary>
    public class CoinAssets : IStoreAssets
    {
        #region Virtual Currency
        /** Virtual Currency **/
        public const string CONTRA_CURRENCY_ITEM_ID = "1_coin";

        /// <summary>
        /// Virtual Currency Packs
        /// </summary>
        public const string CONTRA_CURRENCY_ITEM_100_COINS_ID = "turbo.work.contra.100coins";
        /// <summary>
        /// Each id is both the Soomla item id and the market product id passed to
        /// PurchaseWithMarket.
        /// </summary>
        public const string CONTRA_CURRENCY_ITEM_250_COINS_ID = "turbo.work.contra.250coins";
        public const string CONTRA_CURRENCY_ITEM_500_COINS_ID = "turbo.work.contra.500coins";
        public const string CONTRA_CURRENCY_ITEM_1000_COINS_ID = "turbo.work.contra.1000coins";
        public const string CONTRA_CURRENCY_ITEM_5000_COINS_ID = "turbo.work.contra.5000coins";
        #endregion
        #region Virtual Currency Definition
        /* Virtual Currencies */

        /// <summary>
        ///  DEFINE CONTRA_CURRENCY CURRENCY
        ///  </summary>
        public static VirtualCurrency CONTRA_CURRENCY = new VirtualCurrency
        (
 				"1 Coin",												// name
                "1 Coin currency",	    								// description
                CONTRA_CURRENCY_ITEM_ID									// item id
        );
        #endregion
        #region Virtual Currency Packs Definition
        /* Virtual Currency Packs*/

        public static VirtualCurrencyPack PACK_100_COINS = new VirtualCurrencyPack
        (
		 		"500 Coins",                                    // name
                "Get 500 Coins",                // description
                CONTRA_CURRENCY_ITEM_100_COINS_ID,              // item id
                500,                                            // number of currencies in the pack
                CONTRA_CURRENCY_ITEM_ID,                        // the currency associated with this pack
                new PurchaseWithMarket(CONTRA_CURRENCY_ITEM_100_COINS_ID, 0.99)
        );
        /// <summary>
        /// Pack names do not follow their ids. This id grants 1500 coins, and the one above grants
        /// 500.
        /// </summary>
        public static VirtualCurrencyPack PACK_250_COINS = new VirtualCurrencyPack
        (
		 		"1500 Coins",                                    // name
                "Get 1500 Coins",                // description
                CONTRA_CURRENCY_ITEM_250_COINS_ID,              // item id
                1500,                                            // number of currencies in the pack
                CONTRA_CURRENCY_ITEM_ID,                        // the currency associated with this pack
                new PurchaseWithMarket(CONTRA_CURRENCY_ITEM_250_COINS_ID, 1.99)
        );
        public static VirtualCurrencyPack PACK_500_COINS = new VirtualCurrencyPack
        (
		 		"2500 Coins",                                    // name
                "Get 2500 Coins",                // description
                CONTRA_CURRENCY_ITEM_500_COINS_ID,              // item id
                2500,                                            // number of currencies in the pack
                CONTRA_CURRENCY_ITEM_ID,                        // the currency associated with this pack
                new PurchaseWithMarket(CONTRA_CURRENCY_ITEM_500_COINS_ID, 2.99)
        );
        public static VirtualCurrencyPack PACK_1000_COINS = new VirtualCurrencyPack
        (
		 		"3500 Coins",                                    // name
                "Get 3500 Coins",                // description
                CONTRA_CURRENCY_ITEM_1000_COINS_ID,              // item id
                3500,                                            // number of currencies in the pack
                CONTRA_CURRENCY_ITEM_ID,                        // the currency associated with this pack
                new PurchaseWithMarket(CONTRA_CURRENCY_ITEM_1000_COINS_ID, 3.99)
        );
        /// <summary>
        /// Coins per dollar grow with pack size: about 505, 754, 836, 877 and 1002 from smallest to
        /// largest.
        /// </summary>
        public static VirtualCurrencyPack PACK_5000_COINS = new VirtualCurrencyPack
        (
		 		"5000 Coins",                                    // name
                "Get 5000 Coins",                // description
                CONTRA_CURRENCY_ITEM_5000_COINS_ID,              // item id
                5000,                                            // number of currencies in the pack
                CONTRA_CURRENCY_ITEM_ID,                        // the currency associated with this pack
                new PurchaseWithMarket(CONTRA_CURRENCY_ITEM_5000_COINS_ID, 4.99)
        );
        #endregion

        /// <summary>
        /// Soomla compares this number to decide whether to reload the stored economy. Raise it
        /// when currencies or packs change.
        /// </summary>
        public int GetVersion()
        {
            return 1;
        }

        public VirtualCurrency[] GetCurrencies()
        {
            return new VirtualCurrency[]{CONTRA_CURRENCY};
        }

        public VirtualGood[] GetGoods()
        {
            return new VirtualGood[]{};
        }

        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            // Every pack credits the single currency defined above.
            return new VirtualCurrencyPack[]{PACK_100_COINS,PACK_250_COINS,PACK_500_COINS,PACK_1000_COINS,PACK_5000_COINS};
        }

        public VirtualCategory[] GetCategories()
        {
            return new VirtualCategory[]{};
        }
    }
}
