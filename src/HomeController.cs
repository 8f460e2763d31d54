/*
 * Drives the home screen: it shows the coin count, opens the shop and settings panels, and
 * switches which map panel is active. On start it opens the map stored in GameMaster.CurrMapId, or
 * derives one from UserLevel when that id is negative. It then scrolls the map buttons' parent to
 * that button's posY. Switching maps clears GameMaster.MissionLevel, which LoadIngame needs to be
 * positive before it loads scene 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class HomeController : MonoBehaviour {
	public RectTransform ShopUI;
	public Text userCoin;
	public RectTransform SettingMenu;
	
	public RectTransform[] ListMap;
	public Transform[] ListMapContainer;
	public Transform[] ListMapButton;
	/// <summary>
	/// Index into ListMap and ListMapContainer of the shown map panel; OnClickOpenMap uses it to
	/// hide the old panel.
	/// </summary>
	int CurrMapIndex = 0;
	
	void Start () {
		Application.targetFrameRate = 60;
		
		CurrMapIndex = 0;
		UpdateUserCoin();
	
		GameMaster.PreloadBanner();
		
		if (GameMaster.CurrMapId < 0){
			// Each map covers 100 user levels, e.g. level 250 opens map 2; past the last map (401 after 302) the last one opens.
			int currMap = Mathf.Min(Mathf.FloorToInt(GameMaster.UserLevel/100), ListMapButton.Length - 1);
			SetDefaultOpenMap(currMap);
			ListMapButton[currMap].GetComponent<MapController>().IsSelected = true;
			ListMapButton[currMap].parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(ListMapButton[currMap].parent.GetComponent<RectTransform>().anchoredPosition.x,ListMapButton[currMap].GetComponent<MapController>().posY);
			GameMaster.CurrMapId = currMap;
			
		}else{
			SetDefaultOpenMap(GameMaster.CurrMapId);
			ListMapButton[GameMaster.CurrMapId].GetComponent<MapController>().IsSelected = true;
			ListMapButton[GameMaster.CurrMapId].parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(ListMapButton[GameMaster.CurrMapId].parent.GetComponent<RectTransform>().anchoredPosition.x,ListMapButton[GameMaster.CurrMapId].GetComponent<MapController>().posY);
		}
	}
	
	void Update () {
	}
	
	public void LoadIngame(){
		if (GameMaster.MissionLevel > 0){
			GameMaster.PlaySoundFX("ButtonClick");
			Application.LoadLevel(2);
		}
	}
	
	public void OnClickOpenStore(){
		GameMaster.PlaySoundFX("ButtonClick");
		ShopUI.gameObject.SetActive(true);
		Soomla.Store.SoomlaStore.StartIabServiceInBg();
	}
	
	public void OnClickCloseStore(){
		GameMaster.PlaySoundFX("ButtonClick");
		// Re-reads GameMaster.UserCoin on close, so changes made while the shop was open appear on
		// the label.
		UpdateUserCoin();
		ShopUI.gameObject.SetActive(false);
		Soomla.Store.SoomlaStore.StopIabServiceInBg();
	}

	public void OnClickSetting(){
		GameMaster.PlaySoundFX("ButtonClick");
		GameMaster.ShowBanner();
		SettingMenu.gameObject.SetActive(true);
	}
	
	public void UpdateUserCoin(){
		userCoin.text = GameMaster.UserCoin.ToString();
	}
	
	public void SetDefaultOpenMap(int mapId){
		ListMap[mapId].gameObject.SetActive(true);
		CurrMapIndex = mapId;
	}
	
	public void OnClickOpenMap(int mapId){
		GameMaster.PlaySoundFX("ButtonClick");
	if (mapId != CurrMapIndex){
			ListMap[mapId].gameObject.SetActive(true);
			ListMap[CurrMapIndex].gameObject.SetActive(false);
			
			// Every child except NaviContainer is expected to carry a MissionController. Each one
			// is deselected, so no mission stays selected on the hidden map.
			foreach(Transform item in ListMapContainer[CurrMapIndex]){
				if (item.name != "NaviContainer"){
						item.GetComponent<MissionController>().IsSelected = false;
			}	
			}
			
			CurrMapIndex = mapId;
			
			// With no mission chosen, LoadIngame does nothing until MissionLevel is set positive
			// again.
			GameMaster.MissionLevel = 0;
			
		}
	}
	
	public void OnClickMoreGame(){
		GameMaster.PlaySoundFX("ButtonClick");
		string url = "https://play.google.com/store/apps/dev?id=DEVELOPER_ID";
		Application.OpenURL(url);
	}
}
