using UnityEngine;

public class BarrelController : MonoBehaviour {

	public Transform explosionExffectPrefab;
	public AudioClip soundFireEffect;
	public float RadiusDestroy=4f;
	private bool isExplosion;

	public void Explosion()
	{
		// Bullets pass through the barrel, so several can hit it; it explodes only once.
		if(isExplosion)
		{
			return;
		}
		isExplosion=true;
		AudioSource.PlayClipAtPoint(soundFireEffect,transform.position);
		Transform _ef=Instantiate(explosionExffectPrefab,transform.position,Quaternion.identity) as Transform;
		Destroy(_ef.gameObject,5f);
		// Layer 12 colliders sit on a child; the enemy or bomber controller is on its parent.
		int _mask=1<<12;
		Collider[] _colliders=Physics.OverlapSphere(transform.position,RadiusDestroy,_mask);
		foreach(Collider _item in _colliders)
		{
			Transform _parent=_item.gameObject.transform.parent;
			if(_parent.GetComponent<EnemyController>()!=null)
			{
				_parent.GetComponent<EnemyController>().DieExplosion(transform.position);
			}
			else if(_parent.GetComponent<BomberController>()!=null)
			{
				_parent.GetComponent<BomberController>().DieExplosion();
			}
		}
		Destroy(gameObject);
	}
}
