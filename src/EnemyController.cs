/*
 * Runs one enemy soldier as a per-frame state machine held in `status`: 0 waits for a free attack
 * point, 1 follows a NavMesh path, 2 holds low or behind cover, 3 and 4 fire, and 100 is dead.
 * Attack points come from `GameController.ListEnemyAttackPos`, grouped by row, and are shared with
 * other enemies only through their tags: claiming one sets "AttackPosBusy" and leaving it or dying
 * sets "Untagged". Random timers count down in `Update` and pick the next state with weighted
 * rolls. `SetPlayer`, `SetGameController` and `InitHPByLevel` must run before the cover logic, the
 * HP bar or the death counters use `Player`, `maxHP` or `scriptGameController`.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class EnemyController : MonoBehaviour {
	#region Properties
	/// <summary>
	/// Starts below zero so the first `SelectOneAttackPos` raises it to row 0; later calls move it
	/// up by at most one row, and the row never goes past 2.
	/// </summary>
	private int currRowIndex=-1;
	private NavMeshPath path;
	private Transform targetPoint;
	private Animator ani;
	private Transform Player;
	private PlayerController scriptPlayerController;
	private GameController scriptGameController;
	private int maxHP;
	private int hp;
	/// <summary>
	/// 0 waiting, 1 moving, 2 in cover or crouched, 3 and 4 firing, 100 dead; every death method
	/// tests for 100 so it runs only once.
	/// </summary>
	private int status;
	private SteerPathFollowCompac scriptSteerPathFollowCompac;
	private Transform currentAttackPos;
	private Vector3 target;
	private Vector3 prePos;
	private int currColIndex;
	private float timeToCover;
	private float timeToFire=5.0f;
	private float totalTimeAttack;
	/// <summary>
	/// 0 means no cover, 1 means cover with the player to the right (enemy x below player x), 2
	/// means cover with the player to the left.
	/// </summary>
	private int coverState;
	/// <summary>
	/// When true, the end of a firing spell skips the cover raycast and drops to a crouch instead
	/// of stepping back behind cover.
	/// </summary>
	private bool isFreeAttackPos;
	private RaycastHit _hit;
	/// <summary>
	/// Bit 10 only, so every cover raycast sees nothing but colliders on layer 10.
	/// </summary>
	private int layerMaskForObstacle;
	public EnemyInfor scriptEnemyInfo;
	public EnemyRifleController scriptEnemyRifleController;
	private bool isShowEnemyInfo;
	public Transform posOfGrenade;
	public bool isEnemyGrenade;
	public Transform grenedaPrefab;
	private Transform itemGrenade;
	private float timeToThowGrenade;
	public Transform effectRestoreHPPrefab;
	private Transform effectRestoreHP;
	public bool isNurse;
	private float timeToRestoreHP;
	public int maxHPBase=100;
	public Transform iconInfo;
	public AudioClip[] soundDeath;
	public bool isBoss;
	#endregion

	#region Init
	// Use this for initialization
	void Start () {
		isFreeAttackPos=false;
		ani=GetComponent<Animator>();
		path = new NavMeshPath();
		scriptSteerPathFollowCompac=GetComponent<SteerPathFollowCompac>();
		layerMaskForObstacle=1<<10;
		SelectOneAttackPos();
		isShowEnemyInfo=false;
		// The first grenade and the first heal wait 7 to 10 seconds from spawn.
		timeToThowGrenade=UnityEngine.Random.Range(7f,10f);
		timeToRestoreHP=UnityEngine.Random.Range(7f,10f);
		transform.position=new Vector3(transform.position.x,0,transform.position.z);
	}

	public void InitHPByLevel(int hpLevel)
	{
		// With `maxHPBase` 100 and `hpLevel` 20, both `maxHP` and `hp` become 120.
		maxHP=maxHPBase+hpLevel;
		hp=maxHP;
	}
	#endregion
	
	#region Call Each Frame
	// Update is called once per frame
	void Update () {
		// The nurse timer runs in every status; when it expires it heals nearby non-nurse enemies
		// and the nurse itself, then rearms for 7 to 10 seconds.
		if(isNurse)
		{
			if(timeToRestoreHP>=0)
			{
				timeToRestoreHP-=Time.deltaTime;
			}
			if(timeToRestoreHP<=0)
			{
				timeToRestoreHP=UnityEngine.Random.Range(7f,10f);
				RestoreHPOther();
				RestoreHP();
			}
		}
		if(status==1)
		{
			if(isEnemyGrenade)
			{
				if(timeToThowGrenade>=0)
				{
					timeToThowGrenade-=Time.deltaTime;
				}
			}
			Vector3 _prePos=transform.position;
			// The steering component raises `FinishPath` on arrival, and only then does the enemy
			// choose an action, with an even roll between firing at once and taking cover.
			if(scriptSteerPathFollowCompac.FinishPath)
			{
				transform.position=new Vector3(transform.position.x,0,transform.position.z);
				totalTimeAttack=UnityEngine.Random.Range(5f,7f);
				timeToCover=UnityEngine.Random.Range(1f,3f);
				int _rand=UnityEngine.Random.Range(0,100);
				if(_rand<50)
				{
					// Probes 1.5 units toward world −Z on layer 10; a hit means an obstacle is in
					// front of the spot, and here the enemy fires standing.
					if(Physics.Raycast(transform.position, -Vector3.forward, out _hit, 1.5f, layerMaskForObstacle))
					{
						timeToFire=UnityEngine.Random.Range(2f,4f);
						scriptSteerPathFollowCompac.enabled=false;
						ani.Play(Animator.StringToHash("Rifle_ShootLoop_Additive"));
						status=4;
					}
					else
					{
						timeToFire=UnityEngine.Random.Range(2f,4f);
						scriptSteerPathFollowCompac.enabled=false;
						// In the open, 70 of 100 rolls fire standing (status 4) and the rest
						// crouch (status 3).
						int _rand2=UnityEngine.Random.Range(0,100);
						if(_rand2<70)
						{
							ani.Play(Animator.StringToHash("Rifle_ShootLoop_Additive"));
							status=4;
						}
						else
						{
							ani.Play(Animator.StringToHash("Rifle_Idle2Crouch"));
							status=3;
						}
					}
				}
				else
				{
					status=2;
					// With an obstacle, root motion is turned off and the enemy faces −Z so the
					// cover clip stays aligned; the player's x picks the side.
					if(Physics.Raycast(transform.position, -Vector3.forward, out _hit, 1.5f, layerMaskForObstacle))
					{
						ani.applyRootMotion=false;
						transform.forward=-Vector3.forward;
						if(transform.position.x<Player.position.x)
						{
							ani.Play(Animator.StringToHash("CoverLo_Idle2CoverL"));
							coverState=1;
						}
						else	
						{
							coverState=2;
							ani.Play(Animator.StringToHash("CoverLo_Idle2CoverR"));
						}
					}
					else
					{
						ani.Play(Animator.StringToHash("Rifle_Idle2Crouch_Stop"));
						coverState=0;
						// With no obstacle the enemy crouches in the open and turns to face the
						// camera on the ground plane.
						transform.LookAt(new Vector3(Camera.main.transform.position.x,0,Camera.main.transform.position.z));
					}
				}
			}
			prePos=_prePos;
		}
		else if(status==2)
		{
			if(totalTimeAttack>0)
			{
				totalTimeAttack-=Time.deltaTime;
			}
			if(isEnemyGrenade)
			{
				if(timeToThowGrenade>=0)
				{
					timeToThowGrenade-=Time.deltaTime;
				}
				if(timeToThowGrenade<=0)
				{
					timeToThowGrenade=UnityEngine.Random.Range(8f,12f);
					// Extends the cover time by 3 seconds so the throw clip can finish before the
					// enemy leaves cover; the `return` skips the rest of this frame.
					timeToCover+=3;
					DoThrowGrenade();
					return;
				}
			}
			timeToCover-=Time.deltaTime;
			// When the attack spell ends the enemy tries to move; if every point is busy it stays
			// and tries again 3 seconds later.
			if(totalTimeAttack<=0)
			{
				if(SelectOneAttackPos())
				{
					return;
				}
				totalTimeAttack=3;
			}

			if(timeToCover<0)
			{
				transform.position=new Vector3(transform.position.x,0,transform.position.z);
				ani.applyRootMotion=true;
				if(coverState==1)
				{
					bool _isSideBlocked=false;
					bool _isFarSideBlocked=false;
					// Probes 0.6 and 1.0 units to the +x side to learn whether a near or a far
					// step out of cover is blocked.
					if(Physics.Raycast(transform.position+new Vector3(0.6f,0,0), -Vector3.forward, out _hit, 1.5f, layerMaskForObstacle))
					{
						_isSideBlocked=true;
					}
					if(Physics.Raycast(transform.position+new Vector3(1f,0,0), -Vector3.forward, out _hit, 1.5f, layerMaskForObstacle))
					{
						_isFarSideBlocked=true;
					}
					// Rolls 0 to 32 aim from the side if the near step is clear; otherwise rolls
					// below 76 step out if the far step is clear; the rest aim over the top in
					// status 3. A roll of 20 with the near side blocked takes the step-out branch.
					int _rand=UnityEngine.Random.Range(0,100);
					if(_rand<33 && !_isSideBlocked)
					{
						ani.Play(Animator.StringToHash("CoverLo_CoverL2AimL"));
						isFreeAttackPos=false;
						status=4;
						timeToFire=UnityEngine.Random.Range(2f,3f);
					}
					else if(_rand<76 && !_isFarSideBlocked)
					{
						ani.Play(Animator.StringToHash("CoverLo_CoverL2Idle_Left"));
						isFreeAttackPos=true;
						status=4;
						timeToFire=UnityEngine.Random.Range(3f,4f);
					}
					else
					{
						ani.Play(Animator.StringToHash("CoverLo_CoverL2AimU"));
						isFreeAttackPos=true;
						status=3;
						timeToFire=UnityEngine.Random.Range(2f,3f);
					}
				}
				else if(coverState==2)
				{
					bool _isSideBlocked=false;
					bool _isFarSideBlocked=false;
					// Mirrors the left-cover case with probes toward −x.
					if(Physics.Raycast(transform.position+new Vector3(-0.6f,0,0), -Vector3.forward, out _hit, 1.5f, layerMaskForObstacle))
					{
						_isSideBlocked=true;
					}
					if(Physics.Raycast(transform.position+new Vector3(-1f,0,0), -Vector3.forward, out _hit, 1.5f, layerMaskForObstacle))
					{
						_isFarSideBlocked=true;
					}
					int _rand=UnityEngine.Random.Range(0,100);
					if(_rand<33 && !_isSideBlocked)
					{
						ani.Play(Animator.StringToHash("CoverLo_CoverR2AimR"));
						isFreeAttackPos=false;
						status=4;
						timeToFire=UnityEngine.Random.Range(2f,3f);
					}
					else if(_rand<76 && !_isFarSideBlocked)
					{
						ani.Play(Animator.StringToHash("CoverLo_CoverR2Idle_Right"));
						isFreeAttackPos=true;
						status=4;
						timeToFire=UnityEngine.Random.Range(3f,4f);
					}
					else
					{
						ani.Play(Animator.StringToHash("CoverLo_CoverR2AimU"));
						isFreeAttackPos=true;
						status=3;
						timeToFire=UnityEngine.Random.Range(2f,3f);
					}
				}
				else
				{
					// Crouched in the open: 70 of 100 rolls stand to fire (status 4), the rest
					// burst-fire from the crouch (status 3).
					int _rand=UnityEngine.Random.Range(0,100);
					if(_rand<70)
					{
						ani.Play(Animator.StringToHash("Rifle_Crouch2Idle"));
						isFreeAttackPos=true;
						status=4;
						timeToFire=UnityEngine.Random.Range(2f,3f);
					}
					else
					{
						ani.Play(Animator.StringToHash("Rifle_Crouch_Burst"));
						isFreeAttackPos=true;
						status=3;
						timeToFire=UnityEngine.Random.Range(2f,3f);
					}
				}
				transform.LookAt(new Vector3(Camera.main.transform.position.x,0,Camera.main.transform.position.z));
			}
		}
		else if(status==4 || status==3)
		{
			if(totalTimeAttack>0)
			{
				totalTimeAttack-=Time.deltaTime;
			}
			// The firing timer counts down in both firing states; when it drops below zero the
			// enemy returns to status 2.
			timeToFire-=Time.deltaTime;
			if(isEnemyGrenade)
			{
				if(timeToThowGrenade>=0)
				{
					timeToThowGrenade-=Time.deltaTime;
				}
				if(timeToThowGrenade<=0)
				{
					timeToThowGrenade=UnityEngine.Random.Range(8f,12f);
					DoThrowGrenade();
					return;
				}
			}
			if(totalTimeAttack<=0)
			{
				if(SelectOneAttackPos())
				{
					return;
				}
				totalTimeAttack=3;
			}
			if(timeToFire<0)
			{
				transform.position=new Vector3(transform.position.x,0,transform.position.z);
				// A free spot, or no obstacle toward −Z, sends the enemy to a crouch; otherwise it
				// steps behind cover on the side set by the player's x.
				if(isFreeAttackPos || !Physics.Raycast(transform.position, -Vector3.forward, out _hit, 1.5f, layerMaskForObstacle))
				{
					ani.applyRootMotion=true;
					int _rand=UnityEngine.Random.Range(0,100);
					// Half the time it reloads and stays down 4 to 5 seconds, otherwise 2 to 3
					// seconds.
					if(_rand<50)
					{
						timeToCover=UnityEngine.Random.Range(4f,5f);
						if(status==4)
						{
							ani.Play(Animator.StringToHash("Rifle_Idle2Crouch_Stop_Reload"));
							coverState=0;
						}
						else
						{
							coverState=0;
							ani.Play(Animator.StringToHash("Rifle_Crouch_Reload"));
						}
					}
					else
					{
						timeToCover=UnityEngine.Random.Range(2f,3f);
						if(status==4)
						{
							ani.Play(Animator.StringToHash("Rifle_Idle2Crouch_Stop"));
							coverState=0;
						}
						else
						{
							coverState=0;
							ani.Play(Animator.StringToHash("Rifle_CrouchLoop"));
						}
					}
					status=2;
					transform.LookAt(new Vector3(Camera.main.transform.position.x,0,Camera.main.transform.position.z));
				}
				else
				{
					ani.applyRootMotion=false;
					if(transform.position.x<Player.position.x)
					{
						int _rand2=UnityEngine.Random.Range(0,100);
						if(_rand2<50)
						{
							// The plain cover clip holds for 3 to 4 seconds, the reload variant
							// for 5 to 6.
							timeToCover=UnityEngine.Random.Range(3f,4f);
							ani.Play(Animator.StringToHash("CoverLo_Idle2CoverL"));
						}
						else
						{
							timeToCover=UnityEngine.Random.Range(5f,6f);
							ani.Play(Animator.StringToHash("CoverLo_Idle2CoverL_Reload"));
						}
						coverState=1;
					}
					else	
					{
						coverState=2;
						int _rand2=UnityEngine.Random.Range(0,100);
						if(_rand2<50)
						{
							timeToCover=UnityEngine.Random.Range(3f,4f);
							ani.Play(Animator.StringToHash("CoverLo_Idle2CoverR"));
						}
						else
						{
							timeToCover=UnityEngine.Random.Range(5f,6f);
							ani.Play(Animator.StringToHash("CoverLo_Idle2CoverR_Reload"));
						}
					}
					status=2;
				}
			}
		}
		else if(status==0)
		{
			// No attack position was free at spawn, or no path reached it: try again every 3
			// seconds.
			totalTimeAttack-=Time.deltaTime;
			// `totalTimeAttack` starts at zero, so the first frame in this state already retries.
			if(totalTimeAttack<=0)
			{
				totalTimeAttack=3;
				SelectOneAttackPos();
			}
		}
	}

	void LateUpdate()
	{
		// While firing, the enemy turns toward the camera on the horizontal plane; a blend of
		// 15·dt covers about a quarter of the gap per frame at 60 fps.
		if(status==4 || status==3)
		{
			Vector3 _lookDirVector=new Vector3(Camera.main.transform.position.x, transform.position.y, Camera.main.transform.position.z)-transform.position;
			transform.forward=Vector3.Slerp(transform.forward,_lookDirVector,15*Time.deltaTime);
		}
	}
	#endregion

	#region Fire
	public void Fire()
	{
		// Hands the shot to the rifle component; `Player` must already be passed to it through
		// `SetPlayer`.
		scriptEnemyRifleController.Fire();
	}

	public void StartFire()
	{

	}
	#endregion

	#region HP
	public int HP
	{
		get
		{
			return hp;
		}
		// Writes `hp` directly, with no death check and no HP bar update.
		set
		{
			hp=value;
		}
	}

	public void SetPlayer(Transform _player)
	{
		Player=_player;
		scriptPlayerController=Player.GetComponent<PlayerController>();
		// Also gives the rifle component the same player reference.
		scriptEnemyRifleController.SetPlayerRef(Player);
	}

	public void SetGameController(GameController _scriptController)
	{
		scriptGameController=_scriptController;
	}

	/// <summary>
	/// Subtracts the damage, clamps at zero and dies on zero; the bar then shows the ratio, so `hp`
	/// 30 of `maxHP` 120 gives 0.25. `maxHP` must be set first, or the ratio divides by zero.
	/// </summary>
	public void HeadShot(int damage)
	{
		hp-=damage;
		if(hp<=0)
		{
			hp=0;
			DieHeadShot();
		}
		scriptEnemyInfo.UpdateHPBar(((float)hp/maxHP));
	}


	public void Defense(int damage)
	{
		hp-=damage;
		if(hp<=0)
		{
			hp=0;
			Die();
		}
		scriptEnemyInfo.UpdateHPBar(((float)hp/maxHP));
	}

	/// <summary>
	/// The info panel turns toward the camera only when first shown; later calls do nothing until
	/// it is hidden.
	/// </summary>
	public void ShowEnemyInfo()
	{
		if(!isShowEnemyInfo)
		{
			scriptEnemyInfo.gameObject.SetActive(true);
			isShowEnemyInfo=true;
			scriptEnemyInfo.gameObject.transform.up=Vector3.up;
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

	public void Die()
	{
		if(status==100)
		{
			return;
		}
		// The status is saved before it is overwritten, because it sets the death clip odds below.
		int _prevStatus=status;
		status=100;
		HideEnemyInfo();
		// Set back to true after hiding, so a later `ShowEnemyInfo` cannot bring the panel back on
		// a dead enemy.
		isShowEnemyInfo=true;
		ani.applyRootMotion=true;
		if(iconInfo!=null)
		{
			Destroy(iconInfo.gameObject);
		}
		// Rolls of 0 to 4 play the first clip, then bands of ten each, 45 to 79 the first flying
		// clip and 80 up the last. In status 3 the roll gains 10, so the first clip never plays
		// and the last covers 30 of 100 rolls.
		int _deathIndex=UnityEngine.Random.Range(0,100);
		if(_prevStatus==3)
		{
			_deathIndex+=10;
		}
		if(_deathIndex<5)
		{
			ani.Play(Animator.StringToHash("DeathHi_1"));
		}
		else if(_deathIndex<15)
		{
			ani.Play(Animator.StringToHash("DeathHi_2"));
		}
		else if(_deathIndex<25)
		{
			ani.Play(Animator.StringToHash("DeathHi_3"));
		}
		else if(_deathIndex<35)
		{
			ani.Play(Animator.StringToHash("DeathHi_4"));
		}
		else if(_deathIndex<45)
		{
			ani.Play(Animator.StringToHash("falling_back_death"));
		}
		else if(_deathIndex<80)
		{
			ani.Play(Animator.StringToHash("flying_back_death"));
		}
		else
		{
			ani.Play(Animator.StringToHash("flying_back_death_2"));
		}
		if(!isBoss)
		{
			// Bosses are left in the game controller's enemy list.
			GameController.RemoveEnemy(transform);
		}
		if(currentAttackPos!=null)
		{
			// Frees the claimed attack point so another enemy can take it.
			currentAttackPos.tag="Untagged";
		}

		if(effectRestoreHP!=null)
		{
			Destroy(effectRestoreHP.gameObject);
		}
		// The clip plays one unit from the camera in the enemy's direction, so its loudness does
		// not depend on how far away the enemy is.
		AudioSource.PlayClipAtPoint(soundDeath[UnityEngine.Random.Range(0,soundDeath.Length)],Camera.main.transform.position+(transform.position-Camera.main.transform.position).normalized*1.0f);
		// The object is removed after 3 seconds so the death clip can play.
		Destroy(this.gameObject,3.0f);
	}

	public void DieHeadShot()
	{
		if(status==100)
		{
			return;
		}
		status=100;
		HideEnemyInfo();
		isShowEnemyInfo=true;
		if(iconInfo!=null)
		{
			Destroy(iconInfo.gameObject);
		}
		ani.applyRootMotion=true;
		int _deathIndex=UnityEngine.Random.Range(0,100);
		if(_deathIndex<50)
		{
			ani.Play(Animator.StringToHash("flying_back_death"));
		}
		else
		{
			ani.Play(Animator.StringToHash("flying_back_death_2"));
		}
		if(!isBoss)
		{
			GameController.RemoveEnemy(transform);
		}
		if(currentAttackPos!=null)
		{
			currentAttackPos.tag="Untagged";
		}

		if(effectRestoreHP!=null)
		{
			Destroy(effectRestoreHP.gameObject);
		}

		Destroy(this.gameObject,3.0f);
		// Only head-shot deaths raise this counter.
		scriptGameController.HeadShotNumber++;
		AudioSource.PlayClipAtPoint(soundDeath[UnityEngine.Random.Range(0,soundDeath.Length)],Camera.main.transform.position+(transform.position-Camera.main.transform.position).normalized*1.0f);
	}

	public void DieExplosion(Vector3 center)
	{
		if(status==100)
		{
			return;
		}
		hp=0;
		// Sets `hp` to zero and refreshes the bar at once, because an explosion kills without
		// going through the damage methods.
		scriptEnemyInfo.UpdateHPBar(((float)hp/maxHP));
		status=100;
		HideEnemyInfo();
		isShowEnemyInfo=true;
		if(iconInfo!=null)
		{
			Destroy(iconInfo.gameObject);
		}
		ani.applyRootMotion=true;
		// Faces the blast center on the horizontal plane before the death clip plays.
		transform.forward=new Vector3(center.x,transform.position.y,center.z)-transform.position;
		int _deathIndex=UnityEngine.Random.Range(0,100);
		if(_deathIndex<50)
		{
			ani.Play(Animator.StringToHash("flying_back_death"));
		}
		else
		{
			ani.Play(Animator.StringToHash("flying_back_death_2"));
		}
		if(!isBoss)
		{
			GameController.RemoveEnemy(transform);
		}		if(currentAttackPos!=null)
		{
			currentAttackPos.tag="Untagged";
		}

		if(effectRestoreHP!=null)
		{
			Destroy(effectRestoreHP.gameObject);
		}

		Destroy(this.gameObject,3.0f);
		AudioSource.PlayClipAtPoint(soundDeath[UnityEngine.Random.Range(0,soundDeath.Length)],Camera.main.transform.position+(transform.position-Camera.main.transform.position).normalized*1.0f);
	}
	#endregion

	#region Navigate
	public void GotoTarget(Vector3 target)
	{
			// A new path is built on each call; nothing changes unless the path is complete and
			// has more than one corner, so a failed call leaves the status as it was.
			path = new NavMeshPath();
			bool result = NavMesh.CalculatePath(transform.position,target, NavMesh.AllAreas, path);
			if (result && path.corners.Length > 1 && path.status == NavMeshPathStatus.PathComplete) {
				transform.position=new Vector3(transform.position.x,0,transform.position.z);
				prePos=transform.position;
				scriptSteerPathFollowCompac.enabled=true;
				// The steering component follows these corners and sets `FinishPath` at the end,
				// which ends status 1 in `Update`.
				scriptSteerPathFollowCompac.Path= path.corners;
				ani.applyRootMotion=true;
				int rand=UnityEngine.Random.Range(0,100);
				// Rolls split 40/30/30 across three movement clips; from status 2 or 3 the
				// crouch-to-move variant of each clip plays.
				if(rand<40)
				{
					if(status==2 || status==3)
					{
						ani.Play(Animator.StringToHash("Rifle_Crouch2Idle_To_Sprint"));
					}
					else
					{
						ani.Play(Animator.StringToHash("Rifle_SprintLoop"));
					}
				}
				else if(rand<70)
				{
					if(status==2 || status==3)
					{
						ani.Play(Animator.StringToHash("Rifle_Crouch2Idle_To_Forward"));
					}
					else
					{
						ani.Play(Animator.StringToHash("Rifle_RunFwdLoop"));
					}
				}
				else
				{
					if(status==2 || status==3)
					{
						ani.Play(Animator.StringToHash("Rifle_Crouch2Idle_To_Forward_2"));
					}
					else
					{
						ani.Play(Animator.StringToHash("Run_Forward"));
					}
				}
				
				status=1;
			}

	}
	#endregion

	#region Attack Position
	/// <summary>
	/// Returns false only when no point in the chosen row is free. On an even roll below row 2 it
	/// first tries one row up and, if that row is full, falls back one row: row 0, roll 30, row 1
	/// all busy, so it picks from row 0. The dictionary needs keys 0 to 2.
	/// </summary>
	private bool SelectOneAttackPos()
	{
		List<Transform> _listAttackPos=new List<Transform>();
		Dictionary<int,List<Transform>> _dicAttackPos=GameController.ListEnemyAttackPos;
		if(currRowIndex<0)
		{
			currRowIndex++;
		}
		int _rand=UnityEngine.Random.Range(0,100);
		if(currRowIndex<2 && _rand<50)
		{
			currRowIndex++;
			foreach(Transform _item in _dicAttackPos[currRowIndex])
			{
				if(_item.tag!="AttackPosBusy")
				{
					_listAttackPos.Add(_item);
				}
			}
			if(_listAttackPos.Count==0)
			{
				currRowIndex--;
				foreach(Transform _item in _dicAttackPos[currRowIndex])
				{
					if(_item.tag!="AttackPosBusy")
					{
						_listAttackPos.Add(_item);
					}
				}
			}
		}
		else
		{
			foreach(Transform _item in _dicAttackPos[currRowIndex])
			{
				if(_item.tag!="AttackPosBusy")
				{
					_listAttackPos.Add(_item);
				}
			}
		}
		if(_listAttackPos.Count==0)
		{
			return false;
		}
		if(_listAttackPos.Count>0)
		{
			// Picks a free point at random, so enemies spread out across the row.
			GotoAttackPos(_listAttackPos[UnityEngine.Random.Range(0,_listAttackPos.Count)]);
		}
		return true;
	}

	public void GotoAttackPos(Transform pos)
	{
		// Frees the old point before tagging the new one, so through this method an enemy never
		// holds two points.
		if(currentAttackPos!=null)
		{
			currentAttackPos.tag="Untagged";
		}
		pos.tag="AttackPosBusy";
		currentAttackPos=pos;
		target=pos.position;
		GotoTarget(pos.position);
	}
	#endregion

	/// <summary>
	/// Adds time to the running timers so the throw clip finishes before the next decision; in
	/// status 0, 1 or 100 it does nothing.
	/// </summary>
	public void DoThrowGrenade()
	{
		if(status==2)
		{
			totalTimeAttack+=4;
			ani.Play(Animator.StringToHash("Rifle_Crouch2Idle_To_Throw"));
		}
		else if(status==3)
		{
			timeToFire+=4;
			totalTimeAttack+=4;
			ani.Play(Animator.StringToHash("Rifle_Crouch2Idle_To_Throw"));
		}
		else if(status==4)
		{
			timeToFire+=3;
			totalTimeAttack+=3;
			ani.Play(Animator.StringToHash("Rifle_Grenade_Throw_Single"));
		}
	}

	public void InitGrenade()
	{
		// Creates the grenade at the hand point as a kinematic child, so it moves with the hand;
		// it must run before `ThrowGrenadeToTarget`, which uses `itemGrenade`.
		itemGrenade = Instantiate(grenedaPrefab,posOfGrenade.position, Quaternion.identity) as Transform;
		itemGrenade.SetParent(posOfGrenade);		
		itemGrenade.GetComponent<Rigidbody>().isKinematic=true;
	}

	public void ThrowGrenadeToTarget()
	{
		// Aims at the player with a random offset of ±0.5 in x and −0.2 to 0.3 in z.
		Vector3 _trgPos=Player.position+new Vector3(UnityEngine.Random.Range(-0.5f,0.5f),0,UnityEngine.Random.Range(0.3f,-0.2f));
		Vector3 _trgPosTemp=new Vector3(_trgPos.x,0,_trgPos.z);
		Vector3 _startPosTemp=new Vector3(transform.position.x,0,transform.position.z);
		float _d=Vector3.Magnitude(_trgPosTemp-_startPosTemp);
		float _y0=posOfGrenade.position.y;
		float _g=9.8f;
		float _radAngle=0;
		// The launch angle is 60° under 5 units, 40° under 10 and 45° beyond, given in radians.
		if(_d<5)
			_radAngle=1.0471976f;
		else if(_d<10)
			_radAngle=0.69813174f;
		else
			_radAngle=0.7853981634f;

		// Projectile speed to land at ground level from height y0: v² = g·d² / (2cos²θ·(d·tanθ +
		// y0)). With d 4, θ 60° and y0 1.5 the divisor is 2.107 and v is about 6.1.
		float _v=1f/Mathf.Sqrt(2f)*Mathf.Sqrt(_g*_d*_d/(_d*Mathf.Sin(_radAngle)*Mathf.Cos(_radAngle)+_y0*Mathf.Cos(_radAngle)*Mathf.Cos(_radAngle)));

		Vector3 _trgDirection=_trgPosTemp-_startPosTemp;
		Debug.DrawRay(_startPosTemp, _trgDirection, Color.red);
		
		// A horizontal axis at a right angle to the throw; turning the ground direction about it
		// by θ tilts it upward. The rays only show in the editor.
		Vector3 _rotationAxis=Quaternion.AngleAxis(-90, Vector3.up)*_trgDirection;
		Debug.DrawRay(_startPosTemp, _rotationAxis, Color.green);
		
		Vector3 _launchDir = Quaternion.AngleAxis(_radAngle*180f/Mathf.PI, _rotationAxis) * _trgDirection;
		Debug.DrawRay(_startPosTemp+Vector3.up*_y0, _launchDir, Color.yellow);

		// Unparents the grenade and hands it to physics with the computed velocity along the
		// tilted direction.
		itemGrenade.SetParent(null);
		itemGrenade.GetComponent<Rigidbody>().isKinematic=false;
		itemGrenade.GetComponent<Rigidbody>().velocity=_launchDir.normalized*_v;
	}

	#region Getter
	public int Status
	{
		get{
			return status;
		}
	}
	#endregion

	#region Skill
	public void RestoreHPOther()
	{
		// Searches layer 12 within 3 units and heals the parent of each hit collider that has an
		// `EnemyController` and is not a nurse.
		int _mask=1<<12;
		Collider[] _enemyColliders=Physics.OverlapSphere(transform.position,3.0f,_mask);
		foreach(Collider _item in _enemyColliders)
		{	
			if(_item.gameObject.transform.parent.GetComponent<EnemyController>()!=null && !_item.gameObject.transform.parent.GetComponent<EnemyController>().isNurse)
			{
				_item.gameObject.transform.parent.GetComponent<EnemyController>().RestoreHP();
			}
		}
	}

	public void RestoreHP()
	{
		// Does nothing when dead or while a heal is already running, so heals never stack.
		if(status==100)
		{
			return;
		}
		if(effectRestoreHP!=null)
		{
			return;
		}
		effectRestoreHP = Instantiate(effectRestoreHPPrefab,transform.position, Quaternion.identity) as Transform;
		effectRestoreHP.forward=Vector3.up;
		effectRestoreHP.parent=transform;
		// The full heal comes 3 seconds later in `FinishRestoreHP`, not now.
		Invoke("FinishRestoreHP",3.0f);
	}

	public void FinishRestoreHP()
	{
		if(effectRestoreHP!=null)
		{
			Destroy(effectRestoreHP.gameObject);
			effectRestoreHP=null;
		}
		// Refills to `maxHP` whether or not the effect still exists.
		hp=maxHP;
		scriptEnemyInfo.UpdateHPBar(((float)hp/maxHP));
	}
	#endregion
	/// <summary>
	/// Sends the enemy toward `pos`; if it is still alive 5 seconds later, the game-over screen
	/// appears.
	/// </summary>
	public void Escape(Vector3 pos)
	{
		GotoTarget(pos);
		Invoke("CallGameOver",5f);
	}

	public void CallGameOver()
	{
		if(status!=100)
		{
			scriptGameController.ShowGameOver();
		}
	}
}
