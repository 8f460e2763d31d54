/*
 * Moves the player between cover points and handles shooting, reloading, damage and grenades.
 * Start picks the nearest cover point under PlayerStartPos; Update then either runs toward the
 * chosen point or fires every fireInterval while the fire hold lasts. Every state change goes
 * through SetStatus, which plays the Animator state of the same name. HP changes go to
 * scriptGameController, and arriving at cover toggles the move buttons through
 * scriptInputController, so both must be set before Start.
 */
using UnityEngine;
using System.Collections.Generic;

// The Animator states are named as these values.
public enum PlayerStatus { LoCoverRight, HiCoverRight, LoFire, HiFire, LoReload, HiReload, Run, Victory, Die }

public class PlayerController : MonoBehaviour {

	public GameController scriptGameController;
	public InputController scriptInputController;
	//point at the feet, its parent is the player root
	public Transform CameraFollowPoint;
	public Transform BulletPos;
	public Transform bulletPrefab;
	public Transform grenadePrefab;
	public float bulletSpeed = 100f;
	public float fireInterval = 0.1f;
	public float reloadTime = 2f;
	public float runSpeed = 4f;
	public int maxHPBase = 3000;
	public PlayerStatus status;

	private Animator ani;
	private List<Transform> listCoverPos;
	private int coverIndex;
	private bool isHi;
	private bool isHoldFire;
	private float timeToFire;
	private float rifleDamage;

	public int HP { get; private set; }
	public int MaxHP { get; private set; }

	void Start () {
		ani = GetComponent<Animator>();
		MaxHP = maxHPBase;
		if(GameMaster.HelmetIdInUse != 0){
			MaxHP += int.Parse(GameMaster.ListItemInfo[GameMaster.HelmetIdInUse].attribute["hp"]);
		}
		HP = MaxHP;
		rifleDamage = float.Parse(GameMaster.ListItemInfo[GameMaster.RifileIdInUse].attribute["damage"]);

		// Cover points are the children of PlayerStartPos, from left to right.
		listCoverPos = new List<Transform>();
		foreach(Transform t in GameObject.FindGameObjectWithTag("PlayerStartPos").transform){
			listCoverPos.Add(t);
			// Strict less-than keeps the earlier point on a tie. With the player at x 3 and points
			// at x −4, 0 and 4, the distances 7, 3 and 1 pick index 2.
			if(Vector3.Distance(transform.position, t.position) < Vector3.Distance(transform.position, listCoverPos[coverIndex].position)){
				coverIndex = listCoverPos.Count - 1;
			}
		}
		transform.position = listCoverPos[coverIndex].position;
		ArriveCover();
	}

	void Update () {
		if(status == PlayerStatus.Run){
			Vector3 target = listCoverPos[coverIndex].position;
			transform.position = Vector3.MoveTowards(transform.position, target, runSpeed * Time.deltaTime);
			// MoveTowards lands exactly on the target, so the equality ends the run; at runSpeed 4
			// and 1/30 s frames, 4 units take 30 frames.
			if(transform.position == target){
				ArriveCover();
			}
		}else if(isHoldFire && (status == PlayerStatus.LoFire || status == PlayerStatus.HiFire)){
			timeToFire -= Time.deltaTime;
			if(timeToFire <= 0){
				// The timer is reset, not added to, so leftover time is dropped; at 1/30 s frames
				// a 0.1 s interval takes three or four frames.
				timeToFire = fireInterval;
				Fire();
			}
		}
	}

	void SetStatus(PlayerStatus value){
		status = value;
		ani.Play(value.ToString());
	}

	void Cover(){
		transform.rotation = listCoverPos[coverIndex].rotation;
		SetStatus(isHi ? PlayerStatus.HiCoverRight : PlayerStatus.LoCoverRight);
	}

	void ArriveCover(){
		isHi = listCoverPos[coverIndex].name.StartsWith("Hi");
		Cover();
		// A reload started before the move goes on here.
		if(IsInvoking("FinishReload")){
			SetStatus(isHi ? PlayerStatus.HiReload : PlayerStatus.LoReload);
		}
		if(coverIndex == 0){
			scriptInputController.HideBntGotoLeft();
		}else{
			scriptInputController.ShowBntGotoLeft();
		}
		if(coverIndex == listCoverPos.Count - 1){
			scriptInputController.HideBntGotoRight();
		}else{
			scriptInputController.ShowBntGotoRight();
		}
	}

	void MoveToCover(int index){
		// An index out of range is ignored, so GotoLeft at the leftmost point does nothing.
		if(index < 0 || index >= listCoverPos.Count){
			return;
		}
		coverIndex = index;
		isHoldFire = false;
		Vector3 target = listCoverPos[index].position;
		transform.LookAt(new Vector3(target.x, transform.position.y, target.z));
		SetStatus(PlayerStatus.Run);
	}

	public void GotoLeft(){
		MoveToCover(coverIndex - 1);
	}

	public void GotoRight(){
		MoveToCover(coverIndex + 1);
	}

	public void ChangeToFire(){
		SetStatus(isHi ? PlayerStatus.HiFire : PlayerStatus.LoFire);
	}

	public void ChangeToCover(){
		isHoldFire = false;
		Cover();
	}

	public void EnableFireState(){
		HandleHoldOnFire();
	}

	public void HandleHoldOnFire(){
		// The first shot goes out on the next Update.
		isHoldFire = true;
		timeToFire = 0;
	}

	public void HandleHoldEndFire(){
		isHoldFire = false;
	}

	void Fire(){
		// Shoots at what is under the reticle, or 100 units along its ray.
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
		RaycastHit hit;
		Vector3 target = ray.GetPoint(100);
		// Layers 9, 10 and 11 hold enemy bodies and heads, obstacles and the barrel, and the
		// ground; the player's own layer 8 is left out.
		if(Physics.Raycast(ray, out hit, 100, 1 << 9 | 1 << 10 | 1 << 11)){
			target = hit.point;
		}
		Transform bullet = Instantiate(bulletPrefab, BulletPos.position, BulletPos.rotation) as Transform;
		bullet.LookAt(target);
		bullet.GetComponent<BulletController>().Damage = rifleDamage;
		bullet.GetComponent<Rigidbody>().velocity = bullet.forward * bulletSpeed;
		// Calls ReloadRifle when the last bullet is gone.
		GameController.UpdateBulletNum(1);
	}

	public void ReloadRifle(){
		// Only cover or fire states may start a reload, so a reload requested while running or
		// already reloading schedules no second FinishReload.
		if(status != PlayerStatus.LoCoverRight && status != PlayerStatus.HiCoverRight && status != PlayerStatus.LoFire && status != PlayerStatus.HiFire) return;
		isHoldFire = false;
		SetStatus(isHi ? PlayerStatus.HiReload : PlayerStatus.LoReload);
		Invoke("FinishReload", reloadTime);
	}

	public void FinishReload(){
		GameController.FinishReloadBullet();
		// Running, dead or in victory it stays as it is.
		if(status == PlayerStatus.LoReload || status == PlayerStatus.HiReload){
			Cover();
		}
	}

	public void Defense(int damage){
		if(status == PlayerStatus.Die || status == PlayerStatus.Victory) return;
		// HP 3000 hit for 1000 becomes 2000 and the bar 0.67; a hit larger than HP stops at 0.
		HP = Mathf.Max(HP - damage, 0);
		scriptGameController.UpdatePlayerHPBar((float)HP / MaxHP);
		if(HP == 0){
			isHoldFire = false;
			SetStatus(PlayerStatus.Die);
			// Game over waits so the death can play.
			Invoke("CallGameOver", 2f);
		}
	}

	public void DieExplosion(int damage){
		Defense(damage);
	}

	public void CallGameOver(){
		scriptGameController.ShowGameOver();
	}

	public void UseRestoreHP(){
		HP = MaxHP;
		scriptGameController.UpdatePlayerHPBar(1f);
	}

	public void ThrowGrenade(Vector3 target){
		Transform grenade = Instantiate(grenadePrefab, BulletPos.position, Quaternion.identity) as Transform;
		// Same throw as EnemyController.ThrowGrenadeToTarget: angle by distance, speed to land at the target.
		Vector3 direction = new Vector3(target.x - BulletPos.position.x, 0, target.z - BulletPos.position.z);
		float d = direction.magnitude;
		float y0 = BulletPos.position.y;
		float a = d < 5 ? 1.0471976f : (d < 10 ? 0.69813174f : 0.7853981634f);
		// Solves y0 + d·tan(a) − 9.8·d²/(2·v²·cos²a) = 0 for v, so the grenade comes down at world
		// height 0 after d units; a is 60° under 5 units, 40° under 10 and 45° beyond. With d 10,
		// y0 1.45 and 45°: v = √(980 / (2·(5 + 0.725))) ≈ 9.25.
		float v = 1f / Mathf.Sqrt(2f) * Mathf.Sqrt(9.8f * d * d / (d * Mathf.Sin(a) * Mathf.Cos(a) + y0 * Mathf.Cos(a) * Mathf.Cos(a)));
		// Turning direction by −90° about the vertical gives a level axis across the throw, and
		// turning direction about that axis by a tilts it upward.
		Vector3 launchDir = Quaternion.AngleAxis(a * Mathf.Rad2Deg, Quaternion.AngleAxis(-90, Vector3.up) * direction) * direction;
		grenade.GetComponent<Rigidbody>().isKinematic = false;
		grenade.GetComponent<Rigidbody>().velocity = launchDir.normalized * v;
	}

	public void ShowVictory(){
		isHoldFire = false;
		SetStatus(PlayerStatus.Victory);
	}
}
