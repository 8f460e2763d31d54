/*
 * Runs one shop entry for itemId, reading the item from GameMaster.ListItemInfo in Start.
 * Categories 2 and 3 move the button through buy, use and equipped, and using one entry sets any
 * sibling shown as equipped back to use. Category 4 is bought repeatedly in quantities and shows
 * the number in use.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemOnShopController : MonoBehaviour 
{
	public int itemId;
	public Text txtPrice;
	public Text txtName;
	public Button btnBuy;

	public Text lbBuy;

	Item item;
	public RectTransform Shop;
	public Text txtCurrentNum;
	int buttonStatus = 1;//1 = buy, 2 = use, 3 = Equiped
	// Use this for initialization
	void Start () 
	{
		item = GameMaster.ListItemInfo[itemId];
		txtName.text = item.desc;
		txtPrice.text = item.price+"";
		if(item.cat == 2 || item.cat == 3)
		{
			if(!GameMaster.CheckItemHave(itemId)){
				lbBuy.text = "BUY";
				buttonStatus = 1;
				btnBuy.interactable = true;
			}else
			{
				 
				
				if(!GameMaster.CheckItemInUse(itemId))
				{
					lbBuy.text = "USE";
					buttonStatus = 2;															//1 = buy, 2 = use, 3 = Equiped
					btnBuy.interactable = true;
				}else
				{
					btnBuy.interactable = false;
					lbBuy.text = "EQUIPED";
					buttonStatus = 3;
				}
			}
			
		}else if(item.cat == 4)
		{
			txtCurrentNum.text = GameMaster.GetItemInUseNum(itemId) + "";
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void OnClickBuy()
	{
		GameMaster.PlaySoundFX("ButtonClick");
		if(buttonStatus == 1)
		{
			// The price is rounded to whole coins, so 149.6 costs 150, and nothing happens if the
			// user has fewer. A category 4 purchase adds the item's quantity attribute, which must
			// exist, and leaves the button in buy state.
			int pr = Mathf.RoundToInt(item.price);
			if(GameMaster.UserCoin >= pr)
			{
				GameMaster.UserCoin -= pr;
				Shop.GetComponent<ShopController>().UpdateUserCoin();
				if(item.cat == 4)
				{
					GameMaster.Equip(itemId, int.Parse(item.attribute["quantity"]));
					txtCurrentNum.text = GameMaster.GetItemInUseNum(itemId)+"";
				}else if(item.cat == 3 ||item.cat == 2)
				{
					GameMaster.AddItemToListUserItem(itemId, 1);
					ChangeToUseStatus();
				}
			}
		}else if(buttonStatus == 2)
		{
			// Every sibling under the same parent must carry an ItemOnShopController; any other
			// one showing equipped is set back to use before this one is equipped.
			foreach(Transform childTransform in transform.parent){
				if(childTransform.GetInstanceID() != gameObject.GetInstanceID() && childTransform.GetComponent<ItemOnShopController>().ButtonStatus == 3){
					childTransform.GetComponent<ItemOnShopController>().ChangeToUseStatus();
				}
			}
			ChangeToEquipStatus();
		}
	}

	public int ButtonStatus{
		get{
			return buttonStatus;
		}
		set{
			buttonStatus = value;
		}
	}
	public void ChangeToEquipStatus()
	{
		GameMaster.Equip(itemId, 1);
		buttonStatus = 3;
		lbBuy.text = "EQUIPED";
		btnBuy.interactable = false;
		if(item.cat == 2)
		{
			GameMaster.RifileIdInUse = itemId;
		}
		else if(item.cat == 3)
		{
			GameMaster.HelmetIdInUse = itemId;
		}
	}

	public void ChangeToUseStatus()
	{
		GameMaster.UnEquip(itemId);
		buttonStatus = 2;
		lbBuy.text = "USE";
		btnBuy.interactable = true;
	}
}
