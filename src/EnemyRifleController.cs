/*
 * Fires at the player each time Fire is called. The muzzle flash appears on every call, but only
 * about one call in five launches a visible bullet and runs a separate raycast that decides
 * whether the player is damaged. SetPlayerRef must run before Fire, because Fire reads both the
 * player transform and its PlayerController. At Start, the damage value is replaced with the
 * current level's enemy damage.
 */
using UnityEngine;

public class EnemyRifleController : MonoBehaviour {

    public float bulletSpeed = 100f;

    public Transform prefabBullet;

    public Transform prefabFireEffect;

    public Transform BulletPos;
    
    RaycastHit _hit;

    Transform Player;

    PlayerController scriptPlayerController;

    public AudioClip soundFireEffect;

    int damage = 50;

	// Use this for initialization
	void Start () {
        damage = GameController.CurrentLevelInfo.EnemyDamage;
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void Fire()
    {
        // Random.Range over ints excludes 100, so values 0 to 19 give a 20% chance to shoot.
        int rnd = Random.Range(0, 100);
        if (rnd < 20)
        {
            // The hit test aims at a point 3 units from the muzzle toward the player and is then
            // jittered by up to 1 unit, so it can miss. It does not depend on where the visible
            // bullet flies.
            Vector3 hitAimPos = (BulletPos.position + (scriptPlayerController.gameObject.transform.position - BulletPos.position).normalized * 3f);
            Vector3 hitTargetPos = hitAimPos + Random.insideUnitSphere;

            
            Vector3 target = Player.position + Vector3.up * 1f;
            Vector3 bulletTarget = target + Vector3.up * Random.Range(-0.3f, 0.3f) + Vector3.right * Random.Range(-1.2f, 1.2f);
            int rndRetarget = Random.Range(0, 100);
            if (rndRetarget < 30)
            {
                // In 30% of shots the bullet is redirected up to 3.5 units ahead of the player
                // along world forward, so it lands short.
                bulletTarget = Player.position + Vector3.forward * Random.Range(1.5f, 3.5f) + Vector3.right * Random.Range(-1.5f, 1.5f);
            }

            Transform newBullet = Instantiate(prefabBullet, BulletPos.position, BulletPos.rotation) as Transform;
            newBullet.LookAt(bulletTarget);
            newBullet.GetComponent<Rigidbody>().velocity = newBullet.forward * bulletSpeed;

            int layerMask = 1 << 8 | 1 << 10;
            // Any collider on layers 8 or 10 within 100 units counts as a hit on the stored
            // player.
            if (Physics.Raycast(BulletPos.position, (hitTargetPos - BulletPos.position).normalized, out _hit, 100f, layerMask))
            {
                scriptPlayerController.Defense(damage);
            }
        }

        Transform fireEffect = Instantiate(prefabFireEffect, BulletPos.position, BulletPos.rotation) as Transform;
        Destroy(fireEffect.gameObject, 0.5f);
    }

    public void SetPlayerRef(Transform _player)
    {
        Player = _player;
        scriptPlayerController = Player.GetComponent<PlayerController>();
    }
}
