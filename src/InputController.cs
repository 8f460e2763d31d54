/*
 * Drives the player's orbiting camera, the centre crosshair and the on-screen combat buttons. Each
 * Update casts a ray from the centre of the view to pick the crosshair sprite and the enemy whose
 * info is shown. It then turns touch or mouse drags into per-frame orbit angles, which LateUpdate
 * applies around FollowPoint along with the field-of-view zooms. The button handlers check
 * PlayerController.status, call into it, and switch attackMode and the zoom flags through
 * MoveToPosFire and ReturnCover. FollowPoint must be assigned before the first LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InputController : MonoBehaviour 
{
	public Transform MainCamera;//camera quan sat chinh
	public PlayerController scriptPlayerController;
	public Transform BtnGotoLeft;
	public Transform BtnGotoRight;

	private Transform followPoint;
	public Vector3 DirectOfCamera{get{return directOfCamera;}set{directOfCamera = value;}}
	/// <summary>
	/// The setter also stores the new point's position as lastFollowPoint, so LateUpdate does not
	/// shift the camera by the jump from the old point; the value must not be null.
	/// </summary>
	public Transform FollowPoint{get{return followPoint;}
		set{followPoint = value;
			lastFollowPoint = followPoint.position;}}
	private Transform cameraLookupPoint;
	public Transform CameraLookupPoint{get{return cameraLookupPoint;}set{cameraLookupPoint = value;}}

	private Vector3 cameraLookupPos;

	private float lastDeltaX;
	private Vector3 directOfCamera;

	/// <summary>
	/// Finger ids of the first and second camera touches on mobile; -1 means the slot is free.
	/// </summary>
	private int finger1ForCamera;
	private int finger2ForCamera;

	public float xSpeed = 60.0f;
	public float ySpeed = 60.0f;
	public int yMinLimit = -80;
	public int yMaxLimit = 80;
	public float zoomDampening = 5.0f;
	
	private float xDeg = 0.0f;
	private float yDeg = 0.0f;
	public float yFloorLimit;

	private Quaternion rotation;
	private Quaternion currentRotation;
	private Quaternion desiredRotation;

	/// <summary>
	/// 0 in cover and 1 while aiming; it picks the drag sensitivity and whether LateUpdate turns
	/// the follow point's parent.
	/// </summary>
	private int attackMode;

	/// <summary>
	/// Orbit angles in degrees, set in Update and applied in LateUpdate; Update zeroes them each
	/// frame, so the camera only turns on frames with a drag.
	/// </summary>
	private float rotateByX ;
	private float rotateByY ;
	private Vector3 lastFollowPoint;

	/// <summary>
	/// While true, LateUpdate narrows the field of view toward 20.
	/// </summary>
	private bool isFocusToFire;
	private Vector3 lastPosToFire;

	/// <summary>
	/// While true, LateUpdate widens the field of view back toward 60.
	/// </summary>
	private bool isReturnToCover;

	public Image targetPoint;
	public Sprite textTargetFocus;
	public Sprite textTargetFocusRed;
	public Sprite textTargetFire;
	public Sprite textTargetFireRed;

	/// <summary>
	/// Crosshair shown: 1 red fire, 2 red focus, 3 fire, 4 focus, 0 none yet; the sprite is only
	/// reassigned when this changes.
	/// </summary>
	int targetState;

	RaycastHit _hit;
	/// <summary>
	/// Root of the enemy or bomber whose info is shown, or null, kept so its info can be hidden
	/// when the aim leaves it.
	/// </summary>
	Transform EnemyFocus;
	// Use this for initialization
	void Start () 
	{
		directOfCamera = new Vector3 (1, 0, -2);
		attackMode = 0;
		cameraLookupPos = new Vector3 (0, 0, 0);
		rotateByX = 0;
		rotateByY = 0;

		isFocusToFire = false;
		isReturnToCover = false;
		targetState = 0;
		finger1ForCamera = -1;
		finger2ForCamera = -1;
	}




	// Update is called once per frame
	void Update () {

		// The aim ray only hits colliders on layers 9 and 10 and reaches 50 units.
		int layerMask = (1 << 9 | 1 << 10);
		
		{
			Ray ray = Camera.main.ViewportPointToRay( new Vector3(0.5f,0.5f,0));
			
			
			if (Physics.Raycast(ray, out _hit, 50, layerMask))
			{
				// Objects tagged Enemy or Bomber turn the crosshair red, in its fire form while
				// the player is in a fire status.
				if(_hit.transform.tag == "Enemy" || _hit.transform.tag == "Bomber"){
					if(scriptPlayerController.status == PlayerStatus.LoFire || scriptPlayerController.status == PlayerStatus.HiFire){
						if(targetState != 1){
							targetPoint.sprite = textTargetFireRed;
							targetState = 1;
						}	
					}else{
						if(targetState != 2){
							targetPoint.sprite = textTargetFocusRed;
							targetState = 2;
						}
					}

					if(_hit.transform.tag == "Enemy"){
						// When the aim moves to another root, the old target's info is hidden
						// through whichever controller it has; the new root must carry an
						// EnemyController.
						if(EnemyFocus != null && EnemyFocus.GetInstanceID() != _hit.transform.root.GetInstanceID()){
							if(EnemyFocus.GetComponent<EnemyController>() != null){
								EnemyFocus.GetComponent<EnemyController>().HideEnemyInfo();
							}else if(EnemyFocus.GetComponent<BomberController>() != null){
								EnemyFocus.GetComponent<BomberController>().HideEnemyInfo();
							}
						}
						EnemyFocus = _hit.transform.root;
						_hit.transform.root.GetComponent<EnemyController>().ShowEnemyInfo();
					}else if(_hit.transform.tag == "Bomber"){
						// Same swap, but the new root must carry a BomberController.
						if(EnemyFocus != null && EnemyFocus.GetInstanceID() != _hit.transform.root.GetInstanceID()){
							if(EnemyFocus.GetComponent<EnemyController>() != null){
								EnemyFocus.GetComponent<EnemyController>().HideEnemyInfo();
							}else if(EnemyFocus.GetComponent<BomberController>() != null){
								EnemyFocus.GetComponent<BomberController>().HideEnemyInfo();
							}
						}
						EnemyFocus = _hit.transform.root;
						_hit.transform.root.GetComponent<BomberController>().ShowEnemyInfo();
					}

				}else{
					// Any other hit, like a miss below, shows the plain crosshair and hides the
					// shown enemy info.
					if(scriptPlayerController.status == PlayerStatus.LoFire || scriptPlayerController.status == PlayerStatus.HiFire){
						if(targetState != 3){
							targetPoint.sprite = textTargetFire;
							targetState = 3;
						}
					}else{
						if(targetState != 4){
							targetPoint.sprite = textTargetFocus;
							targetState = 4;
						}
					}

					if(EnemyFocus != null){
						if(EnemyFocus.GetComponent<EnemyController>() != null){
							EnemyFocus.GetComponent<EnemyController>().HideEnemyInfo();
						}else if(EnemyFocus.GetComponent<BomberController>() != null){
							EnemyFocus.GetComponent<BomberController>().HideEnemyInfo();
						}
					}
					EnemyFocus = null;
					

				}

			}
			else
			{
				if(scriptPlayerController.status == PlayerStatus.LoFire || scriptPlayerController.status == PlayerStatus.HiFire){
					if(targetState != 3){
						targetPoint.sprite = textTargetFire;
						targetState = 3;
					}
				}else{
					if(targetState != 4){
						targetPoint.sprite = textTargetFocus;
						targetState = 4;
					}
				}
				
				if(EnemyFocus != null){
					if(EnemyFocus.GetComponent<EnemyController>() != null){
						EnemyFocus.GetComponent<EnemyController>().HideEnemyInfo();
					}else if(EnemyFocus.GetComponent<BomberController>() != null){
						EnemyFocus.GetComponent<BomberController>().HideEnemyInfo();
					}
				}
				EnemyFocus = null;
			}

		}



		EventSystem eventSystem = EventSystem.current;

		// Cleared every frame, including when the mouse branch returns early, so frames without a
		// drag leave the camera still.
		rotateByX = 0;
		rotateByY = 0;
		switch(Application.platform)
		{
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
		{
			if(Input.touchCount > 0)
			{
				// A camera finger is only claimed from a touch that just began and is not over a
				// UI element, so touches on buttons never turn the camera.
				if(finger1ForCamera == -1)
				{
					for(int i=0; i<Input.touchCount; i++)
					{
						if(eventSystem.IsPointerOverGameObject(Input.touches[i].fingerId))
							continue;
						Touch t = Input.touches[i];
						if(t.fingerId != finger2ForCamera && t.phase == TouchPhase.Began)
						{
							finger1ForCamera = t.fingerId;
							break;
						}
					}
				}

				// While a second camera finger is held, single-finger orbiting stops.
				if(finger2ForCamera == -1)
				{
					for(int i=0; i<Input.touchCount; i++)
					{
						if(eventSystem.IsPointerOverGameObject(Input.touches[i].fingerId))
							continue;
						Touch t = Input.touches[i];

						if(t.fingerId != finger1ForCamera && t.phase == TouchPhase.Began)
						{
							finger2ForCamera = t.fingerId;
							break;
						}
					}
				}

				// Orbits with exactly one camera finger, while the camera rotation quaternion
				// stays within ±0.45 on y and ±0.2 on x or the drag moves back inward. Example: a
				// 50-pixel horizontal drag at sensitivity 1 turns 50 × 1 × 0.008 = 0.4 degrees in
				// cover, or 0.135 with 0.0027 while aiming.
				if(finger1ForCamera>-1 && finger2ForCamera == -1)
				{
					// The finger is found by its fingerId, as its index in the touch list changes
					// when another finger lifts.
					Touch t = System.Array.Find(Input.touches, touch => touch.fingerId == finger1ForCamera);
					if(t.phase == TouchPhase.Moved)
					{
						if(attackMode == 0){
							if((t.deltaPosition.x > 0 && MainCamera.rotation.y < 0.45 ) ||(t.deltaPosition.x < 0 && MainCamera.rotation.y > -0.45)){
								rotateByX =  (t.deltaPosition.x) * GameMaster.GetSensitivityTouch() * 0.008f;
							}
							if((t.deltaPosition.y < 0 && MainCamera.rotation.x < 0.2f )||(t.deltaPosition.y > 0 && MainCamera.rotation.x > -0.2f)){
								rotateByY = - (t.deltaPosition.y) * GameMaster.GetSensitivityTouch() * 0.008f;
							}
						}else{
							if((t.deltaPosition.x > 0 && MainCamera.rotation.y < 0.45 ) ||(t.deltaPosition.x < 0 && MainCamera.rotation.y > -0.45)){
								rotateByX =  (t.deltaPosition.x) * GameMaster.GetSensitivityTouch() * 0.0027f;
							}
							if((t.deltaPosition.y < 0 && MainCamera.rotation.x < 0.2f )||(t.deltaPosition.y > 0 && MainCamera.rotation.x > -0.2f)){
								rotateByY = - (t.deltaPosition.y) * GameMaster.GetSensitivityTouch() * 0.0027f;
							}
						}



					}
				}


				// Freeing the second slot lets orbiting resume; the first slot is only cleared
				// once no touches remain.
				if(finger2ForCamera>-1)
				{
					Touch t = System.Array.Find(Input.touches, touch => touch.fingerId == finger2ForCamera);
					if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
					{
						finger2ForCamera = -1;
					}
				}
			}else{
				finger1ForCamera = -1;
				finger2ForCamera = -1;
			}
		}
			break;
		default:
			
			// While a UI object holds selection, the mouse does not turn the camera.
			if(EventSystem.current.currentSelectedGameObject != null) return;

			if (Input.GetMouseButton(0))
			{
				// Mouse drags use the same limits as touch, scaled by 0.05 in cover and 0.02 while
				// aiming.
				if(attackMode == 0){



					if ((Input.GetAxis("Mouse X") > 0 && MainCamera.rotation.y < 0.45 ) ||(Input.GetAxis("Mouse X") < 0 && MainCamera.rotation.y > -0.45)){
						rotateByX = Input.GetAxis("Mouse X") * GameMaster.GetSensitivityTouch() * 0.05f;
					}

					if ((Input.GetAxis("Mouse Y") < 0 && MainCamera.rotation.x < 0.2f ) ||(Input.GetAxis("Mouse Y") > 0 && MainCamera.rotation.x > -0.2f)){
						rotateByY = -Input.GetAxis("Mouse Y") * GameMaster.GetSensitivityTouch() * 0.05f;

					}
				}
				else
				{
					if ((Input.GetAxis("Mouse X") > 0 && MainCamera.rotation.y < 0.45 ) ||(Input.GetAxis("Mouse X") < 0 && MainCamera.rotation.y > -0.45)){
						rotateByX = Input.GetAxis("Mouse X") * GameMaster.GetSensitivityTouch() * 0.02f;
					}
					
					if ((Input.GetAxis("Mouse Y") < 0 && MainCamera.rotation.x < 0.2f ) ||(Input.GetAxis("Mouse Y") > 0 && MainCamera.rotation.x > -0.2f)){
						rotateByY = -Input.GetAxis("Mouse Y") * GameMaster.GetSensitivityTouch() * 0.02f;
					}
				}
				

			}

			break;
		}
	}

	void LateUpdate()
	{
		// Carries the camera along by the follow point's movement since last frame, keeping its
		// offset before any orbit.
		MainCamera.position += (followPoint.position - lastFollowPoint) ;

		// Horizontal drags orbit about world up through the follow point; vertical ones about the
		// camera's own right axis.
		if(rotateByX != 0){
			MainCamera.RotateAround(followPoint.position, Vector3.up, rotateByX);
		}

		if(rotateByY != 0){
			MainCamera.RotateAround(followPoint.position , MainCamera.right, rotateByY);
		}

		// After any turn or move the camera is set exactly 3.5 units from the follow point along
		// its current direction; an offset of (0, 0, -5) becomes (0, 0, -3.5).
		if(rotateByX != 0 || rotateByY != 0 || followPoint.position != lastFollowPoint ){
			MainCamera.position = followPoint.position + (MainCamera.position - followPoint.position).normalized * 3.5f;

		}
		// Looks at a point 1.7 units above the follow point and 0.8 units to the camera's right.
		MainCamera.LookAt (followPoint.position + new Vector3(0,1.7f,0)+ MainCamera.right * 0.8f);


		
		// Stored after the shifts above so the next frame measures only new movement.
		lastFollowPoint = followPoint.position;

		if(isFocusToFire){
			// At 200 per second, narrowing from 60 to the clamp of 20 takes 0.2 s, then the zoom
			// stops.
			MainCamera.gameObject.GetComponent<Camera>().fieldOfView -= 200 * Time.deltaTime;
			if(MainCamera.gameObject.GetComponent<Camera>().fieldOfView < 20){
				MainCamera.gameObject.GetComponent<Camera>().fieldOfView = 20;
				isFocusToFire = false;
			}
		}

		if(isReturnToCover){
			// At 250 per second, widening from 20 to the clamp of 60 takes 0.16 s.
			MainCamera.gameObject.GetComponent<Camera>().fieldOfView += 250 * Time.deltaTime;
			if(MainCamera.gameObject.GetComponent<Camera>().fieldOfView > 60){
				MainCamera.gameObject.GetComponent<Camera>().fieldOfView = 60;
				isReturnToCover = false;
			}
		}

		// While aiming, the follow point's parent faces a spot 10 units along the camera's view
		// and 1 unit lower.
		if(attackMode == 1){
			followPoint.parent.transform.LookAt(MainCamera.position + MainCamera.forward * 10 - Vector3.up * 1);
		}
	}

	/// <summary>
	/// Starts the zoom-in and switches drags to the slower aiming factor.
	/// </summary>
	public void MoveToPosFire(){
		lastPosToFire = MainCamera.position ;
		isFocusToFire = true;
		attackMode = 1;
	}
	/// <summary>
	/// Resets the crosshair, starts the zoom-out and stops a running zoom-in so the two do not
	/// fight.
	/// </summary>
	public void ReturnCover(){
		targetPoint.sprite = textTargetFocus;
		targetState = 4;

		isReturnToCover = true;
		isFocusToFire = false;
		attackMode = 0;
	}
	public void OnClickGotoLeft()
	{
		// Moving is only allowed from right-side cover, fire or reload; from fire the camera
		// leaves aim mode first.
		if(scriptPlayerController.status != PlayerStatus.LoCoverRight && scriptPlayerController.status != PlayerStatus.HiCoverRight && scriptPlayerController.status != PlayerStatus.LoFire && scriptPlayerController.status != PlayerStatus.HiFire  && scriptPlayerController.status != PlayerStatus.HiReload && scriptPlayerController.status != PlayerStatus.LoReload) return;
		if(scriptPlayerController.status == PlayerStatus.LoFire || scriptPlayerController.status == PlayerStatus.HiFire){
			ReturnCover();
		}
		scriptPlayerController.GotoLeft();
	}
	
	public void OnClickGotoRight()
	{
		if(scriptPlayerController.status != PlayerStatus.LoCoverRight && scriptPlayerController.status != PlayerStatus.HiCoverRight && scriptPlayerController.status != PlayerStatus.LoFire && scriptPlayerController.status != PlayerStatus.HiFire && scriptPlayerController.status != PlayerStatus.HiReload && scriptPlayerController.status != PlayerStatus.LoReload) return;
		if(scriptPlayerController.status == PlayerStatus.LoFire || scriptPlayerController.status == PlayerStatus.HiFire){
			ReturnCover();
		}
		scriptPlayerController.GotoRight();
	}

	public void OnClickFire()
	{
		// Only from cover: enters fire, zooms in and sets targetState 3 so Update keeps the fire
		// crosshair.
		if(scriptPlayerController.status == PlayerStatus.LoCoverRight || scriptPlayerController.status == PlayerStatus.HiCoverRight){
			scriptPlayerController.ChangeToFire();
			MoveToPosFire();
			targetPoint.sprite = textTargetFire;
			targetState = 3;
		}
		
	}

	public void OnClickCover()
	{
		if(scriptPlayerController.status == PlayerStatus.LoFire || scriptPlayerController.status == PlayerStatus.HiFire){
			scriptPlayerController.ChangeToCover();
			ReturnCover();
		}
		
	}

	public void OnHoldFire(){

		// Ignored while reloading; forwarded while firing; from cover it enters fire as
		// OnClickFire does, after EnableFireState.
		if(scriptPlayerController.status == PlayerStatus.LoReload || scriptPlayerController.status == PlayerStatus.HiReload) return;
		if( scriptPlayerController.status == PlayerStatus.HiFire ||  scriptPlayerController.status == PlayerStatus.LoFire){

			scriptPlayerController.HandleHoldOnFire();
		}else if(scriptPlayerController.status == PlayerStatus.LoCoverRight || scriptPlayerController.status == PlayerStatus.HiCoverRight ){
			scriptPlayerController.EnableFireState();
			scriptPlayerController.ChangeToFire();
			MoveToPosFire();
			targetPoint.sprite = textTargetFire;
			targetState = 3;
		}
	}

	public void EndHoldFire(){
		scriptPlayerController.HandleHoldEndFire();
	}

	public void HideBntGotoLeft()
	{
		BtnGotoLeft.gameObject.SetActive(false);
	}
	public void ShowBntGotoLeft()
	{
		BtnGotoLeft.gameObject.SetActive(true);
	}
	public void HideBntGotoRight()
	{
		BtnGotoRight.gameObject.SetActive(false);
	}
	public void ShowBntGotoRight()
	{
		BtnGotoRight.gameObject.SetActive(true);
	}
	public void OnClickPause()
	{
		GameMaster.PlaySoundFX("ButtonClick");
		Application.LoadLevel(1);
	}
	public void OnClickReload()
	{
		GameMaster.PlaySoundFX("ButtonClick");
		scriptPlayerController.ReloadRifle();
		ReturnCover();
	}
	public void OnClickUseGrenade()
	{
		GameMaster.PlaySoundFX("ButtonClick");

		// Nothing happens without at least one of item 402 in use.
		if(GameMaster.GetItemInUseNum(402) < 1){

			return;
		}


		// The target is where a 20-unit ray from the view centre hits layers 9, 10 or 11, or a
		// point 18 units along it on a miss; this local targetPoint hides the crosshair field.
		int layerMask = (1 << 9 | 1 << 10 | 1 << 11);
		Vector3 targetPoint;
		RaycastHit hit;

		Ray ray = Camera.main.ViewportPointToRay( new Vector3(0.5f,0.5f,0));
		
		
		if (Physics.Raycast(ray, out hit, 20, layerMask))
		{
			 targetPoint = hit.point;

		}else{
			 targetPoint = ray.GetPoint(18);

		}

		// One item is removed from both lists before the throw, whose target is flattened to
		// height 0.
		GameMaster.RemoveItemFromListUserItem(402 ,1);
		GameMaster.RemoveItemFromListUserItemInUse(402 ,1);
		GameController.UpdateNumberItemGrenade();
		scriptPlayerController.ThrowGrenade(new Vector3(targetPoint.x, 0, targetPoint.z));
	}
	public void OnClickUseRestoreHP()
	{
		GameMaster.PlaySoundFX("ButtonClick");
		if(GameMaster.GetItemInUseNum(401) > 0){
			GameMaster.RemoveItemFromListUserItem(401 ,1);
			GameMaster.RemoveItemFromListUserItemInUse(401 ,1);
			GameController.UpdateNumberItemRestoreHP();
			scriptPlayerController.UseRestoreHP();
		}
	}
	/// <summary>
	/// Flips y from bottom-origin screen coordinates to top-origin GUI coordinates; on a 720-pixel
	/// screen y 100 becomes 620.
	/// </summary>
	public static Vector3 ConvertSpaceToGUICoor(Vector3 vSpace)
	{
		return new Vector3(vSpace.x, Screen.height-vSpace.y,vSpace.z);
	}

	/// <summary>
	/// Shifts the angle by one turn if beyond ±360, then clamps; -370 becomes -10 before clamping.
	/// </summary>
	static float ClampAngle(float angle, float min, float max) {
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}

}
