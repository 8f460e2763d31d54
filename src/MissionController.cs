/*
 * Start sets the lock and stars once from saved values; OnClickSelect stores the level in
 * GameMaster.MissionLevel and clears the highlight of the other missions beside it.
 */
using UnityEngine;
using UnityEngine.UI;

// Mission button, locked above the user level, showing the stars saved for its level.
public class MissionController : MonoBehaviour 
{
	public int level;
	public RectTransform selectEffect;
	public Button btnSelect;
	public RectTransform lockIcon;
	public RectTransform[] stars;
	private bool isSelected;

	void Start () 
	{
		if(level <= GameMaster.UserLevel){
			btnSelect.interactable = true;
			lockIcon.gameObject.SetActive(false);
		}else{
			btnSelect.interactable = false;
			lockIcon.gameObject.SetActive(true);
		}
		// Level 7 reads "level_cleared_007"; a saved 2 shows the first two stars, and an unsaved
		// level shows none.
		int starNumber = EncryptedPlayerPrefs.GetInt("level_cleared_" + string.Format("{0:000}", level), 0);
		for(int i = 0; i < stars.Length; i++){
			stars[i].gameObject.SetActive(i < starNumber);
		}
	}

	public bool IsSelected{get{ return isSelected;}
		set{isSelected = value;
			selectEffect.gameObject.SetActive(isSelected);
		}
	}

	public void OnClickSelect()
	{
		GameMaster.PlaySoundFX("ButtonClick");
		GameMaster.MissionLevel = level;
		IsSelected = true;
		// NaviContainer shares the parent but holds no mission.
		foreach(Transform childTransform in transform.parent){
			// Every sibling other than this one and NaviContainer is expected to carry a
			// MissionController.
			if(childTransform.gameObject.GetInstanceID() != gameObject.GetInstanceID() && childTransform.name != "NaviContainer"){
				childTransform.GetComponent<MissionController>().IsSelected = false;
			}
		}
	}
}
