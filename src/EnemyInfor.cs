using UnityEngine;

public class EnemyInfor : MonoBehaviour {

    public Transform hpBar;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Keeps the label upright, then turns it to face the camera only around the vertical axis.
        transform.up = Vector3.up;
        transform.LookAt(new Vector3(Camera.main.transform.position.x,transform.position.y,Camera.main.transform.position.z));
	}

    public void UpdateHPBar(float v)
    {
        // v is the health fraction; at v 0.5 width is 0.225 and offset 0.1125.
        hpBar.localScale = new Vector3(0.45f*v,0.05f,1f);
        hpBar.localPosition = new Vector3((0.45f - 0.45f*v)/2f,0f,0f);
    }
}
