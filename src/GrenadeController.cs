/*
 * Runs a thrown grenade that ignores explosion requests for its first second, then explodes at the
 * 5 s fuse or 0.2 s after touching an Enemy- or Ground-tagged object. The isExplosion flag serves
 * both as the arming guard and as the one-shot latch.
 */
using UnityEngine;

public class GrenadeController : MonoBehaviour
{	
	public Transform explosionExffectPrefab;
	public AudioClip soundFireEffect;
    bool isExplosion = false;
    float timeDelay = 3.0f;
    float RadiusDestroy = 3.5f;


	void Start(){
		// Starts true so Explosion returns early until EnableExplosion clears it. A hit at 0.5 s
		// schedules Explosion for 0.7 s, which is ignored, leaving the 5 s call.
		isExplosion = true;
        Invoke("EnableExplosion", 1f);
        Invoke("Explosion", 5.0f);

	}

	void Update(){
	}

    public void EnableExplosion()
    {
        isExplosion=false;
    }

	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag.Equals("Enemy") || collision.gameObject.tag.Equals("Ground")){
			Invoke("Explosion",0.2f);
		}
	}

	public void Explosion(){
        if (isExplosion)
            return;
		isExplosion = true;

        AudioSource.PlayClipAtPoint(soundFireEffect, transform.position);
        // The int is a bit mask, so only colliders on the layer whose bit is set are returned.
        LayerMask layerEnemy = 4096;//Layer Enemy
        Collider[] collisions = Physics.OverlapSphere(transform.position, RadiusDestroy, layerEnemy);
        foreach (Collider contact in collisions)
        {
            if (contact.gameObject.transform.parent.GetComponent<EnemyController>() != null)
            {
                contact.gameObject.transform.parent.GetComponent<EnemyController>().DieExplosion(this.transform.position);
            }
            else if (contact.gameObject.transform.parent.GetComponent<BomberController>() != null)
            {
                contact.gameObject.transform.parent.GetComponent<BomberController>().DieExplosion();
            }
        }

		Transform result = Instantiate(explosionExffectPrefab,transform.position,Quaternion.identity) as Transform;
		Destroy (result.gameObject,5.0f);
		Destroy (gameObject, 0.1f);
	}

}
