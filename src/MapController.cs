/*
 * Runs one map-select button: Start enables it only once GameMaster.UserLevel reaches
 * levelToUnlock, and a click marks it selected, opens the map through the home controller, records
 * CurrMapId and clears the selection on its siblings.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapController : MonoBehaviour 
{
	public int mapId;
	public int levelToUnlock;
	public RectTransform selectEffect;
	public Button btnSelect;
	public RectTransform lockIcon;
	public HomeController scrtipHomeController;
	private bool isSelected;

	public float posY;
	// Use this for initialization
	void Start () 
	{
		if(GameMaster.UserLevel >= levelToUnlock){
			btnSelect.interactable = true;
			lockIcon.gameObject.SetActive(false);
		}else{
			btnSelect.interactable = false;
			lockIcon.gameObject.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public bool IsSelected{get{ return isSelected;}
		set{isSelected = value;
			if(isSelected){
				selectEffect.gameObject.SetActive(true);
			}else{
				selectEffect.gameObject.SetActive(false);
			}
		}
	}

	public void OnClickSelect()
	{
		GameMaster.PlaySoundFX("ButtonClick");
		IsSelected = true;
		scrtipHomeController.OnClickOpenMap(mapId);
		GameMaster.CurrMapId = mapId;
		// Each sibling under the same parent must carry a MapController, so this entry ends up the
		// only one selected.
		foreach(Transform childTransform in transform.parent){
			if(childTransform.gameObject.GetInstanceID() != gameObject.GetInstanceID() && childTransform.GetComponent<MapController>().IsSelected){
				childTransform.GetComponent<MapController>().IsSelected = false;
			}
		}
	}


}
