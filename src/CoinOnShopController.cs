/*
 * Shows one coin pack and starts its purchase. Start reads the product id and coin count from the
 * GameMaster.ListItemInfo entry at itemId and fills both labels. A click passes the id to
 * StoreInventory.BuyItem, and if that throws, the shop's loading overlay is closed.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla;
using Soomla.Store;

public class CoinOnShopController : MonoBehaviour {
    
    public int itemId;


    public Text buttonText;
    public Text txtValueCoin;

    Item item;
    int coinValue;
    string productId;

    public RectTransform Shop;

	// Use this for initialization
	void Start ()
    {
        item = GameMaster.ListItemInfo[itemId];

        productId = item.attribute["product_id"];
        coinValue = int.Parse(item.attribute["value"]);
        txtValueCoin.text = coinValue.ToString() + " Coins";
        buttonText.text = item.price.ToString() + "$";
    }

    public void OnClickBuyItem()
    {
        GameMaster.PlaySoundFX("ButtonClick");
        try
        {
            StoreInventory.BuyItem(productId);
        }
        catch (System.Exception)
        {
            Shop.GetComponent<ShopController>().CloseLoadingPurchase();
        }
    }
}
