using UnityEngine;

public class ForwardToCam : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Billboard that rotates only around the vertical axis toward the main camera.
        transform.up = Vector3.up;
        transform.LookAt(new Vector3(Camera.main.transform.position.x, transform.position.y, Camera.main.transform.position.z));
	}
}
