/*
 * Keeps a screen-space HP bar 1.6 units above its enemy every frame and fills it by the fraction
 * given to UpdateHPBar.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyStatusInfo : MonoBehaviour {

    public Image hpBar;

    public Transform Enemy;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(Enemy.position + Vector3.up * 1.6f);
        Debug.Log(screenPosition);
        gameObject.GetComponent<RectTransform>().anchoredPosition = screenPosition;
	}

    public void UpdateHPBar(float v)
    {
        // Image clamps fillAmount to the 0 to 1 range.
        hpBar.fillAmount = v;
    }
}
