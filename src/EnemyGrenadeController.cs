using UnityEngine;

/// <summary>
/// Grenade that shows a ground warning once it falls below 0.2 height, then explodes and hurts a
/// player within RadiusDestroy.
/// </summary>
public class EnemyGrenadeController : MonoBehaviour {

    public Transform explosionExffectPrefab;

    public AudioClip soundFireEffect;

    public Transform alertEffectPrefab;

    private Transform alertEffect;

    private bool isShowAlertEffect;

    private float timeDelay = 3f;

    private float RadiusDestroy = 3f;

    private int damage = 1000;

    private AudioSource aud;

	// Use this for initialization
	void Start () {
        isShowAlertEffect = false;
        aud = GetComponent<AudioSource>();
        // Fallback explosion after 4 seconds, for a grenade that never falls below the alert
        // height.
        Invoke("Explosion",4f);
	}
	
	// Update is called once per frame
	void Update () {
        if (!isShowAlertEffect)
        {
            // The alert is placed just above ground at 0.05 so it does not sink into the floor.
            if (transform.position.y < 0.2f)
            {
                alertEffect = Instantiate(alertEffectPrefab,new Vector3(transform.position.x,0.05f,transform.position.z),Quaternion.identity) as Transform;
                isShowAlertEffect = true;
                aud.Play();
                Invoke("Explosion", timeDelay);
            }
        }
	}

    public void Explosion()
    {
        // The first explosion cancels the other one still pending, so the blast hurts once.
        CancelInvoke("Explosion");
        if (alertEffect != null)
        {
            Destroy(alertEffect.gameObject);
        }

        AudioSource.PlayClipAtPoint(soundFireEffect, transform.position);
        Transform ef = Instantiate(explosionExffectPrefab, transform.position, Quaternion.identity) as Transform;
        Destroy(ef.gameObject,5f);

        // Destroy is delayed 0.1 seconds, so transform.position stays readable for the overlap
        // check below.
        Destroy(gameObject, 0.1f);
        
        // Only layer 8 is tested; break stops after the first Player collider so damage is applied
        // once.
        int Mask = 1 << 8; // layer PLayer
        Collider[] colliders = Physics.OverlapSphere(transform.position, RadiusDestroy, Mask);

        foreach (Collider collider in colliders)
        {
            if (collider.gameObject.tag == "Player")
            {
                collider.gameObject.transform.root.GetComponent<PlayerController>().DieExplosion(damage);
                break;
            }
        }
    }
}
