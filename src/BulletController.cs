/*
 * Plays a fire sound at the spawn point, records that point and destroys the bullet after two
 * seconds. When its trigger touches a tagged collider, it casts a ray from just ahead of the spawn
 * point along its heading against that collider to place a blood or bullet-hole effect. It then
 * damages the EnemyController or BomberController on the target's root and deactivates itself.
 * Barrels are told to explode, but the bullet does not stop there.
 */
using UnityEngine;

public class BulletController : MonoBehaviour {

    Vector3 startPos;
    public AudioClip soundFireEffect;

    [SerializeField]
    float damage = 20;

    [SerializeField]
    float range = 10;

    /// <summary>
    /// Cleared on the first enemy, bomber, ground or obstacle hit, so later trigger calls during
    /// the same flight do nothing.
    /// </summary>
    bool isActive = true;

	// Use this for initialization
	void Start ()
    {
        AudioSource.PlayClipAtPoint(soundFireEffect, transform.position);
        startPos = transform.position;
        isActive = true;
        // Bounds the bullet's life even when it touches nothing.
        Destroy(gameObject, 2);
	}
	
	// Update is called once per frame
	void Update ()
    {
        
	}

    /// <summary>
    /// OnTriggerEnter is called when the Collider other enters the trigger.
    /// </summary>
    /// <param name="other">The Collider other that enters the trigger.</param>
    void OnTriggerEnter(Collider other)
    {
        if (!isActive) return;

        if (other.gameObject.tag == "Enemy")
        {
            isActive = false;
            var col = other.gameObject.GetComponent<Collider>();

            // col.Raycast tests only the touched collider, so the point lies on that target within
            // 100 units. If the ray misses, no effect is drawn but damage still applies.
            Ray ray = new Ray(startPos + transform.forward * 0.5f, transform.forward);

            RaycastHit hit;

            if (col.Raycast(ray, out hit, 100f))
            {
                GameController.DrawBloodEffect(hit.point, hit.normal);
            }

            // With damage 20, an enemy part named "Head" gets HeadShot(40) and any other part gets
            // Defense(20).
            if (other.gameObject.name == "Head")
            {
                other.transform.root.GetComponent<EnemyController>().HeadShot((int)(damage * 2));
            }
            else
            {
                other.transform.root.GetComponent<EnemyController>().Defense((int)damage);
        }

            
            gameObject.SetActive(false);
        }
        else if (other.gameObject.tag == "Bomber")
        {
            isActive = false;
            var col = other.gameObject.GetComponent<Collider>();

            Ray ray = new Ray(startPos + transform.forward * 0.5f, transform.forward);

            RaycastHit hit;

            if (col.Raycast(ray, out hit, 100f))
            {
                GameController.DrawBloodEffect(hit.point, hit.normal);
            }

            if (other.gameObject.name == "Head")
            {
                // Bomber heads take 1.5 times the damage, so 20 becomes 30, through the same
                // Defense call.
                other.transform.root.GetComponent<BomberController>().Defense((int)(damage * 1.5f));
            }
            else
            {
                other.transform.root.GetComponent<BomberController>().Defense((int)damage);
            }


            gameObject.SetActive(false);
        }
        else if (other.gameObject.tag == "Ground" || other.gameObject.tag == "Obstacle")
        {
            isActive = false;
            var col = other.gameObject.GetComponent<Collider>();

            Ray ray = new Ray(startPos + transform.forward * 0.5f, transform.forward);

            RaycastHit hit;

            if (col.Raycast(ray, out hit, 100f))
            {
                GameController.DrawBulletEffect(hit.point, hit.normal);
            }

            gameObject.SetActive(false);
        }
        else if (other.gameObject.tag == "Barrel")
        {
            // This branch neither clears isActive nor deactivates the bullet, so it can still hit
            // something after the barrel.
            other.gameObject.GetComponent<BarrelController>().Explosion();
        }
    }

    #region Properties
    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }


    public float Range
    {
        get { return range; }
        set { range = value; }
    }
    #endregion
}
