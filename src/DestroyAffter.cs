/*
 * Start uses Invoke to call DestroyMe after timeToDestroy seconds, four by default.
 */
using UnityEngine;

public class DestroyAffter : MonoBehaviour {

    public float timeToDestroy = 4.0f;

	// Use this for initialization
	void Start () {

        Invoke("DestroyMe", timeToDestroy);
	}
	
    public void DestroyMe()
    {
        Destroy(gameObject);
    }
}
