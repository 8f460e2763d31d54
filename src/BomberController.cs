/*
 * A bomber that, once SetTarget gives it a NavMesh path to follow, runs along it and explodes at
 * the end, hurting the player within RadiusDestroy. Shots through Defense, or a barrel blast
 * through DieExplosion, can kill it first. status ties the two endings together: Die and Explosion
 * both set it to 100, so a bomber that has died never explodes and Die does its work once.
 */
using UnityEngine;

public class BomberController : MonoBehaviour {

	public EnemyInfor scriptEnemyInfo;
	public Transform explosionExffectPrefab;
	public AudioClip soundFireEffect;
	public float RadiusDestroy=3f;
	public int damage=1000;
	private int maxHP;
	private int hp;
	// 0 before SetTarget, 1 running to the target, 100 dead or exploded.
	private int status;
	private bool isShowEnemyInfo;
	private Animator ani;
	private SteerPathFollowCompac scriptSteerPathFollowCompac;

	// Update is called once per frame
	void Update () {
		if(status==1 && scriptSteerPathFollowCompac.FinishPath)
		{
			Explosion();
		}
	}

	public void InitHP(int _hp)
	{
		maxHP=_hp;
		hp=_hp;
	}

	public void SetTarget(Transform target)
	{
		// Called right after Instantiate, before Start, so the components are taken here.
		ani=GetComponent<Animator>();
		scriptSteerPathFollowCompac=GetComponent<SteerPathFollowCompac>();
		NavMeshPath _path=new NavMeshPath();
		NavMesh.CalculatePath(transform.position,target.position,NavMesh.AllAreas,_path);
		scriptSteerPathFollowCompac.Path=_path.corners;
		scriptSteerPathFollowCompac.enabled=true;
		ani.Play(Animator.StringToHash("Run_Forward"));
		status=1;
	}

	public void Defense(int _damage)
	{
		hp-=_damage;
		if(hp<=0)
		{
			hp=0;
			Die();
		}
		// With maxHP 400, a 100 hit leaves 300 and a bar of 0.75; a hit past zero is clamped, so
		// the bar reads 0.
		scriptEnemyInfo.UpdateHPBar(((float)hp/maxHP));
	}

	public void ShowEnemyInfo()
	{
		if(!isShowEnemyInfo)
		{
			scriptEnemyInfo.gameObject.SetActive(true);
			isShowEnemyInfo=true;
			scriptEnemyInfo.gameObject.transform.up=Vector3.up;
			// LookAt aims at the camera at the bar's own height, so the bar turns only about the
			// vertical.
			scriptEnemyInfo.gameObject.transform.LookAt(new Vector3(Camera.main.transform.position.x,scriptEnemyInfo.gameObject.transform.position.y,Camera.main.transform.position.z));
		}
	}

	public void HideEnemyInfo()
	{
		if(isShowEnemyInfo)
		{
			scriptEnemyInfo.gameObject.SetActive(false);
			isShowEnemyInfo=false;
		}
	}

	public void DieExplosion()
	{
		hp=0;
		scriptEnemyInfo.UpdateHPBar(0f);
		Die();
	}

	public void Die()
	{
		if(status==100)
		{
			return;
		}
		status=100;
		HideEnemyInfo();
		// Set after hiding so the bar of a dead bomber never shows again.
		isShowEnemyInfo=true;
		scriptSteerPathFollowCompac.enabled=false;
		ani.Play(Animator.StringToHash("flying_back_death"));
		Destroy(gameObject,3.0f);
	}

	void Explosion()
	{
		status=100;
		AudioSource.PlayClipAtPoint(soundFireEffect,transform.position);
		Transform _ef=Instantiate(explosionExffectPrefab,transform.position,Quaternion.identity) as Transform;
		Destroy(_ef.gameObject,5f);
		int _mask=1<<8;
		Collider[] _colliders=Physics.OverlapSphere(transform.position,RadiusDestroy,_mask);
		foreach(Collider _item in _colliders)
		{
			if(_item.gameObject.tag=="Player")
			{
				// The PlayerController is taken from the root of the hit collider, and break keeps
				// the damage to one hit even when several player colliders overlap.
				_item.gameObject.transform.root.GetComponent<PlayerController>().DieExplosion(damage);
				break;
			}
		}
		Destroy(gameObject);
	}
}
