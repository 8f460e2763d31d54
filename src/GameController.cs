/*
 * Runs one mission scene. Awake loads the level data, groups enemy attack points by floor, spawns
 * the player and wires it to the InputController, and starts the first enemy wave. Update then
 * spawns more enemies in batches, up to the per-map cap, until the level total is reached; it also
 * counts down the bomber and boss timers and detects victory once no enemies remain. Other scripts
 * reach the live instance through staticScript, which Awake sets, so the static helpers need Awake
 * to have run first. ShowGameOver and ShowMissionClear both set Time.timeScale to 0, and the menu
 * handlers set it back to 1 before resuming or loading a scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

	//prefab player
	public Transform PlayerPrefab;
	//prefab player in game
	private Transform PlayerInGame;
	//prefab of enemy
	public Transform[] EnemyPrefabs; 
	//list enemies start position
	private List<Transform> ListEnemyStartPos;
	//player controller script
	private PlayerController scriptPlayerController;
	//static scrip 
	public static GameController staticScript;
	/// <summary>
	/// Enemies spawned so far this mission; once it reaches TotalEnemyNumberOnMap, spawning stops
	/// and victory becomes possible.
	/// </summary>
	private int TotalEnemyAdded;
	/// <summary>
	/// Live enemy count; InitEnemy raises it and only RemoveEnemy lowers it.
	/// </summary>
	private int CurrEnemyNumberOnMap;
	/// <summary>
	/// Attack points keyed by the floor number parsed from each point's name in Awake.
	/// </summary>
	private Dictionary<int, List<Transform>> listEnemyAttackPos;
	/// <summary>
	/// True while an InitEnemy coroutine runs, including its trailing 5 s wait, so Update never
	/// starts overlapping waves.
	/// </summary>
	private bool isAddingEnemy;
	private List<Transform> ListEnemyOnMap; 
	/// <summary>
	/// Round-robin position in EnemyPrefabs; InitEnemy wraps it back to 0 at the end of the array.
	/// </summary>
	private int indexOfEnemyPrefab; 

	/// <summary>
	/// Magazine size and rounds left; Start sets both to 25.
	/// </summary>
	private int maxBulletNum;
	private int currBulletNum;
	public Text txtMaxBulletNum;
	public Text txtCurrBulletNum;
	public Image barPlayerHP;
	public AudioClip soundFireEffect;
	/// <summary>
	/// Seconds left before another enemy gunfire clip may play.
	/// </summary>
	private float timeToPlayEnemyBulletSound;

	public Text txtNumberItemGrenade;
	public Text txtNumberItemRestoreHP;

	public RectTransform PauseMenu;
	public RectTransform SettingMenu;

	public RectTransform GameOverMenu;
	public RectTransform GameClearMenu;

	/// <summary>
	/// Once true, Update returns at once.
	/// </summary>
	private bool isGameFinish;

	public LevelInfo currentLevelInfo;
	/// <summary>
	/// Time.time at Start and at the victory check; their rounded difference is compared with
	/// TargetTime.
	/// </summary>
	private float startTime;
	private float endTime;
	private int headShotNumber;
	
	public RectTransform scoreStar1;
	public RectTransform scoreStar2;
	public RectTransform scoreStar3;
	public RectTransform scoreStarIcon1;
	public RectTransform scoreStarIcon2;
	public RectTransform scoreStarIcon3;
	public Text scoreDesc1;
	public Text scoreDesc2;
	public Text scoreDesc3;
	public Text txtBonusGold;
	public AudioClip BackgroundSound;

	private Transform startPosBomber;
	/// <summary>
	/// Seconds until the next bomber; float.MaxValue means none will come.
	/// </summary>
	private float timeToAddBomber;
	public Transform bomberPrefab;
	/// <summary>
	/// Bomber targets, used front first, one per bomber.
	/// </summary>
	private List<Transform> listBomberTarget;

	/// <summary>
	/// Seconds until the boss spawns; float.MaxValue means no boss is pending.
	/// </summary>
	private float timeToAddBoss;
	public Transform BossPrefab;
	/// <summary>
	/// The spawned boss; Update only spawns a boss while this is null.
	/// </summary>
	private Transform bossInMap;

	public Transform[] BloodEffects;
	public Transform BulletTriggerEffect;


	/// <summary>
	/// These defaults are overwritten in Awake from currentLevelInfo.
	/// </summary>
	private int TotalEnemyNumberOnMap = 10;
	private int MaxEnemyNumberOnMap = 5;
	private int GameLevel = 1;

	
	/// <summary>
	/// staticScript must be set before LoadLevelInfo, because LoadLevelInfo writes through it.
	/// </summary>
	void Awake(){		
		staticScript = this;
		LoadLevelInfo(GameMaster.MissionLevel);
		isGameFinish = false;
		isAddingEnemy = false;
		CurrEnemyNumberOnMap = 0;
		indexOfEnemyPrefab = 0;
		TotalEnemyNumberOnMap = currentLevelInfo.EnemyNumTotal;
		MaxEnemyNumberOnMap = currentLevelInfo.EnemyNumOnMap;
		Transform PlayerStartPos = GameObject.FindGameObjectWithTag("PlayerStartPos").transform;
		Transform ListPointObj = GameObject.FindGameObjectWithTag("ListEnemyPos").transform;

		listEnemyAttackPos = new Dictionary<int, List<Transform>>();
		// Each child of ListEnemyPos must be named "prefix_floor_pos", e.g. "Point_2_3" goes into
		// floor 2's list. A name with fewer than three parts throws IndexOutOfRangeException, and
		// a non-numeric part throws FormatException.
		foreach (Transform point in ListPointObj){
			string pointName = point.name;
			string[] split = pointName.Split('_');
			int floorNum = int.Parse(split[1]);
			int posNum = int.Parse(split[2]);
			// After this, the point keeps only its prefix as its name.
			point.name = split[0];
			// The first point seen on a floor creates that floor's list.
			if(listEnemyAttackPos.ContainsKey(floorNum)){
				listEnemyAttackPos[floorNum].Add(point);
			} else {
				listEnemyAttackPos.Add(floorNum, new List<Transform>());
				listEnemyAttackPos[floorNum].Add(point);
			}
		}
		

		// The player, its PlayerController and the InputController each get references to the
		// others; later calls such as UpdateBulletNum rely on this wiring.
		PlayerInGame = Instantiate(PlayerPrefab, PlayerStartPos.position, PlayerStartPos.rotation) as Transform;
		PlayerInGame.tag = "Player";
		scriptPlayerController = PlayerInGame.GetComponent<PlayerController>();
		scriptPlayerController.scriptGameController = this;
		scriptPlayerController.scriptInputController = gameObject.GetComponent<InputController>();
		
		gameObject.GetComponent<InputController>().MainCamera = Camera.main.transform;
		gameObject.GetComponent<InputController>().FollowPoint = scriptPlayerController.CameraFollowPoint;
		
		gameObject.GetComponent<InputController>().scriptPlayerController = PlayerInGame.GetComponent<PlayerController>();
		

		Transform EnemyStartPos = GameObject.FindGameObjectWithTag("EnemyStartPos").transform;
		ListEnemyStartPos = new List<Transform>();
		foreach (Transform t in EnemyStartPos) {
			ListEnemyStartPos.Add(t);
		}
		ListEnemyOnMap = new List<Transform>();

		// The first wave starts here rather than waiting for Update.
		StartCoroutine(InitEnemy());		

		//bomber
		listBomberTarget = new List<Transform>();
		// Bombers are optional: FindGameObjectWithTag returns null when nothing has the tag, and
		// listBomberTarget then stays empty.
		GameObject ListBomberPos = GameObject.FindGameObjectWithTag("ListBomberPos");
		if(ListBomberPos != null){
			startPosBomber = GameObject.FindGameObjectWithTag("BomberStartPos").transform;
			foreach (Transform t in ListBomberPos.transform){
				listBomberTarget.Add(t);
			}
		}
		// The first bomber comes 15–20 s after load, and only if there are targets.
		if(listBomberTarget.Count > 0){
			timeToAddBomber = Random.Range(15f, 20f);
		} else {
			timeToAddBomber = float.MaxValue;
		}

		//boss
		if (currentLevelInfo.HaveBoss == 1){
			// If a bomber is scheduled (any finite timer is under 100), the boss is pushed back 30
			// s; e.g. a rolled 12 s becomes 42 s.
			timeToAddBoss = Random.Range(10f, 20f);
			if(timeToAddBomber < 100f){
				timeToAddBoss += 30f;
			}
		} else {
			timeToAddBoss = float.MaxValue;
		}
	}
	
	
	/// <summary>
	/// Caps the frame rate, fills the magazine, shows the held item counts and records the start
	/// time used for the clear-time goal.
	/// </summary>
	void Start () {		
		Application.targetFrameRate = 60;
		maxBulletNum = 25;
		currBulletNum = 25;
		txtMaxBulletNum.text = "/" + maxBulletNum.ToString();
		txtCurrBulletNum.text = currBulletNum.ToString();

		
		txtNumberItemGrenade.text = GameMaster.GetItemInUseNum(402).ToString();
		txtNumberItemRestoreHP.text = GameMaster.GetItemInUseNum(401).ToString();
		
		GameMaster.preloadInterstitial();
		
		startTime = Time.time;
		headShotNumber = 0;
		GameMaster.LoadSoundBackground(BackgroundSound);
	}
	
	/// <summary>
	/// Each frame while the mission runs, this checks for victory, refills enemies and runs the
	/// effect, bomber and boss timers.
	/// </summary>
	void Update () {	
		if(isGameFinish){
			return;
		}
		// Victory needs every enemy spawned, none alive and the player not dead. ShowMissionClear
		// follows 3 s later through Invoke, and isGameFinish stops this block from firing again in
		// the meantime.
		if(CurrEnemyNumberOnMap == 0 && TotalEnemyAdded >= TotalEnemyNumberOnMap && scriptPlayerController.status != PlayerStatus.Die){
			endTime = Time.time;
			isGameFinish = true;
			GameMaster.StopBackgroundSound();
			scriptPlayerController.ShowVictory();
			GetComponent<InputController>().ReturnCover();
			Invoke("ShowMissionClear", 3f);
		}

		// A new wave starts only when spawns remain, there is room under the cap and no wave is in
		// progress.
		if(TotalEnemyAdded < TotalEnemyNumberOnMap && CurrEnemyNumberOnMap < MaxEnemyNumberOnMap && !isAddingEnemy){
			StartCoroutine(InitEnemy());
		}
		
		if(timeToPlayEnemyBulletSound > 0f){
			timeToPlayEnemyBulletSound -= Time.deltaTime;
		}

		//bomber
		timeToAddBomber -= Time.deltaTime;
		// Bombers keep coming until the target list is empty.
		if(timeToAddBomber <= 0f && listBomberTarget.Count > 0){
			AddBomberToMap();
		}

		//boss
		timeToAddBoss -= Time.deltaTime;
		// AddBossToMap sets timeToAddBoss to float.MaxValue, so only one boss is spawned.
		if(timeToAddBoss <= 0f && bossInMap == null){
			AddBossToMap();
		}
	}

	/// <summary>
	/// Sends a bomber with 5× enemy HP at the first remaining target, then schedules the next one
	/// 25–30 s later, or never once the targets run out.
	/// </summary>
	public void AddBomberToMap(){
		Transform target = listBomberTarget[0];
		listBomberTarget.RemoveAt(0);
		Transform bomber = Instantiate(bomberPrefab, startPosBomber.position, Quaternion.identity) as Transform;
		bomber.GetComponent<BomberController>().InitHP(currentLevelInfo.EnemyHp * 5);
		bomber.GetComponent<BomberController>().SetTarget(target);

		timeToAddBomber = Random.Range(25f, 30f);
		if(listBomberTarget.Count == 0){
			timeToAddBomber = float.MaxValue;
		}
	}

	/// <summary>
	/// Spawns the boss at the first enemy start point with 10× enemy HP, turns off the boss timer
	/// and schedules CallBossEscap 20–25 s later.
	/// </summary>
	public void AddBossToMap(){
		timeToAddBoss = float.MaxValue;
		bossInMap = Instantiate(BossPrefab, ListEnemyStartPos[0].position, Quaternion.identity) as Transform;
		bossInMap.GetComponent<EnemyController>().InitHPByLevel(currentLevelInfo.EnemyHp * 10);
		bossInMap.GetComponent<EnemyController>().SetPlayer(PlayerInGame);
		bossInMap.GetComponent<EnemyController>().SetGameController(this);

		Invoke("CallBossEscap", Random.Range(20f, 25f));
	}
	/// <summary>
	/// Sends the boss back to the first start point, unless it is gone or its Status is 100.
	/// </summary>
	public void CallBossEscap(){
		if(bossInMap != null && bossInMap.GetComponent<EnemyController>().Status != 100){
			bossInMap.GetComponent<EnemyController>().Escape(ListEnemyStartPos[0].position);
		}
	}

	/// <summary>
	/// Spawns enemies one per second, from the live count up to the cap, cycling through the
	/// prefabs at random start points. With cap 5, 2 alive, total 10 and 8 added, i=2 spawns (9
	/// added), then i=3 spawns (10 added) and the loop breaks. Kills during the wave do not extend
	/// it, because i started from the count at launch.
	/// </summary>
	IEnumerator InitEnemy () {
		isAddingEnemy = true;
		for (int i = CurrEnemyNumberOnMap; i < MaxEnemyNumberOnMap; i++) {
			if(indexOfEnemyPrefab >= EnemyPrefabs.Length){
				indexOfEnemyPrefab = 0;
			}
			
			Transform enemyPrefab = EnemyPrefabs[indexOfEnemyPrefab];
			Transform enemyPosRand = ListEnemyStartPos[Random.Range(0, ListEnemyStartPos.Count)];
			Transform enemy = Instantiate(enemyPrefab, enemyPosRand.position, enemyPosRand.rotation) as Transform;
			ListEnemyOnMap.Add(enemy);
			enemy.GetComponent<EnemyController>().InitHPByLevel(currentLevelInfo.EnemyHp);
			enemy.GetComponent<EnemyController>().SetPlayer(PlayerInGame);
			enemy.GetComponent<EnemyController>().SetGameController(this);
			CurrEnemyNumberOnMap ++;
			TotalEnemyAdded++;
			indexOfEnemyPrefab++;
			if(TotalEnemyAdded >= TotalEnemyNumberOnMap){
				break;
			}
			yield return new WaitForSeconds(1f);
		}
		// The 5 s pause before isAddingEnemy clears keeps Update from starting the next wave at
		// once.
		yield return new WaitForSeconds(5f);
		isAddingEnemy = false;
	}
	
	/// <summary>
	/// Lowers the count only if the enemy was still listed, so a repeated call for the same enemy
	/// is not counted twice.
	/// </summary>
	public static void RemoveEnemy(Transform enemy){
		if(staticScript.ListEnemyOnMap.Remove(enemy)){
			staticScript.CurrEnemyNumberOnMap --;
		}
	}


	/// <summary>
	/// Gives other scripts shared access to the attack points grouped by floor.
	/// </summary>
	public static Dictionary<int, List<Transform>> ListEnemyAttackPos {
		get { return staticScript.listEnemyAttackPos; } 
		set { staticScript.listEnemyAttackPos = value; }
	}

	/// <summary>
	/// Subtracts the shots fired. At zero or below, the count clamps to 0 (e.g. 3 left and 5 fired
	/// gives 0), the rifle reload starts and the InputController's ReturnCover is called.
	/// </summary>
	public static void UpdateBulletNum(int num){
		staticScript.currBulletNum -= num;
		if(staticScript.currBulletNum <= 0){
			staticScript.currBulletNum = 0;
			staticScript.scriptPlayerController.ReloadRifle();

			staticScript.gameObject.GetComponent<InputController>().ReturnCover();
		}
		staticScript.txtCurrBulletNum.text = staticScript.currBulletNum.ToString();
	}

	/// <summary>
	/// Refills the magazine to maxBulletNum and updates the label.
	/// </summary>
	public static void FinishReloadBullet(){
		staticScript.currBulletNum = staticScript.maxBulletNum;
		staticScript.txtCurrBulletNum.text = staticScript.currBulletNum.ToString();
	}

	public void UpdatePlayerHPBar(float value){
		barPlayerHP.fillAmount = value;
	}

	/// <summary>
	/// Plays at most one gunfire clip per 0.2 s, however many enemies fire.
	/// </summary>
	public static void PlayEnemyBulletSound(Vector3 pos){
		if(staticScript.timeToPlayEnemyBulletSound <= 0f){
			AudioSource.PlayClipAtPoint(staticScript.soundFireEffect, pos);
			staticScript.timeToPlayEnemyBulletSound = 0.2f;
		}
	}


	public static void UpdateNumberItemGrenade(){
		staticScript.txtNumberItemGrenade.text = GameMaster.GetItemInUseNum(402).ToString();
	}

	public static void UpdateNumberItemRestoreHP(){
		staticScript.txtNumberItemRestoreHP.text = GameMaster.GetItemInUseNum(401).ToString();
	}

	/// <summary>
	/// Setting Time.timeScale to 0 freezes time-scaled motion and timers until OnClickResume sets
	/// it back to 1.
	/// </summary>
	public void OnClickPause(){
		GameMaster.PauseBackgroundSound();
		GameMaster.PlaySoundFX("ButtonClick");
		GameMaster.ShowBanner();

		PauseMenu.gameObject.SetActive(true);
		Time.timeScale = 0f;
	}

	public  void OnClickResume(){
		GameMaster.UnpauseBackgroundSound();
		GameMaster.PlaySoundFX("ButtonClick");
		GameMaster.HideBanner();

		PauseMenu.gameObject.SetActive(false);
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Time.timeScale is reset before loading scene index 1, because it carries over across scene
	/// loads.
	/// </summary>
	public void OnClickExit(){
		GameMaster.StopBackgroundSound();
		GameMaster.PlaySoundFX("ButtonClick");
		GameMaster.HideBanner();
		Time.timeScale = 1f;
		Application.LoadLevel(1);
	}

	public void OnClickOpenSetting(){
		GameMaster.PlaySoundFX("ButtonClick");
		PauseMenu.gameObject.SetActive(false);
		SettingMenu.gameObject.SetActive(true);
	}

	/// <summary>
	/// Unfreezes time and loads scene index 2.
	/// </summary>
	public void OnClickPlayAgain(){
		GameMaster.PlaySoundFX("ButtonClick");
		Time.timeScale = 1f;
		Application.LoadLevel(2);
	}

	/// <summary>
	/// Stops every AudioSource in the scene, shows the game-over menu and freezes time.
	/// </summary>
	public void ShowGameOver(){
		isGameFinish = true;
		AudioSource[] listSound = FindObjectsOfType<AudioSource>();
		foreach (AudioSource audioSource in listSound){
			audioSource.Stop();
		}
		GameMaster.StopBackgroundSound();
		GameMaster.ShowFullBanner();
		GameOverMenu.gameObject.SetActive(true);
		Time.timeScale = 0f;
	}

	/// <summary>
	/// Star 1 is always earned. With a head-shot goal, star 2 is for head shots and star 3 is for
	/// the HP goal, or else the time goal. If the head-shot goal is missed, the HP or time goal can
	/// fill star 2 instead. Without a head-shot goal, HP decides star 2 and time decides star 3,
	/// each on its own.
	/// </summary>
	public void ShowMissionClear(){
		isGameFinish = true;
		AudioSource[] listSound = FindObjectsOfType<AudioSource>();
		foreach (AudioSource audioSource in listSound){
			audioSource.Stop();
		}
		GameMaster.StopBackgroundSound();
		GameMaster.ShowFullBanner();
		GameClearMenu.gameObject.SetActive(true);
		
		// endTime is taken at the victory check, so the 3 s delay is not counted; 61.6 s rounds to
		// 62.
		int totalTime = Mathf.RoundToInt(endTime - startTime);
		Time.timeScale = 0f;
		Debug.Log("ShowMissionClear total time " + totalTime);
		scoreStar1.gameObject.SetActive(true);
		scoreStarIcon1.gameObject.SetActive(true);
		int starNumber = 1;
		if(currentLevelInfo.TargetHeadShot > 0){
			//target have head shot
			if(headShotNumber >= currentLevelInfo.TargetHeadShot){
				scoreStar2.gameObject.SetActive(true);
				scoreStarIcon2.gameObject.SetActive(true);
				scoreDesc2.text = currentLevelInfo.TargetHeadShot.ToString() + " head shot";
				starNumber++;
				if(currentLevelInfo.TargetHP > 0){
					// The HP percentage is floored and must be strictly above TargetHP: 45 of 100
					// against 45 fails, while 46 passes. The float cast keeps the ratio
					// fractional.
					if(Mathf.FloorToInt(100f * ((float)scriptPlayerController.HP / scriptPlayerController.MaxHP)) > currentLevelInfo.TargetHP){
						scoreStar3.gameObject.SetActive(true);
						scoreStarIcon3.gameObject.SetActive(true);
						scoreDesc3.text = "Save " + currentLevelInfo.TargetHP.ToString() + "% HP";
						starNumber++;
					} else {
						scoreStar3.gameObject.SetActive(false);
						scoreStarIcon3.gameObject.SetActive(false);
						scoreDesc3.text = "Save " + currentLevelInfo.TargetHP.ToString() + "% HP";
					}
				} else if (currentLevelInfo.TargetTime > 0){
					if(totalTime <= currentLevelInfo.TargetTime){
						scoreStar3.gameObject.SetActive(true);
						scoreStarIcon3.gameObject.SetActive(true);
						scoreDesc3.text = "Clear in " + currentLevelInfo.TargetTime.ToString() + "s";
						starNumber++;
					} else {
						scoreStar3.gameObject.SetActive(false);
						scoreStarIcon3.gameObject.SetActive(false);
						scoreDesc3.text = "Clear in " + currentLevelInfo.TargetTime.ToString() + "s";
					}
				}
			} else {
				scoreStar2.gameObject.SetActive(false);
				scoreStarIcon2.gameObject.SetActive(false);
				scoreDesc2.text = currentLevelInfo.TargetHeadShot.ToString() + " head shot";

				if(currentLevelInfo.TargetHP > 0){
					if(Mathf.FloorToInt(100f * ((float)scriptPlayerController.HP / scriptPlayerController.MaxHP)) > currentLevelInfo.TargetHP){
						scoreStar2.gameObject.SetActive(true);
						scoreStarIcon2.gameObject.SetActive(true);
						scoreDesc2.text = "Save " + currentLevelInfo.TargetHP.ToString() + "% HP";
						starNumber++;

						scoreStar3.gameObject.SetActive(false);
						scoreStarIcon3.gameObject.SetActive(false);
						scoreDesc3.text = currentLevelInfo.TargetHeadShot.ToString() + " head shot";
					} else {
						scoreStar3.gameObject.SetActive(false);
						scoreStarIcon3.gameObject.SetActive(false);
						scoreDesc3.text = "Save " + currentLevelInfo.TargetHP.ToString() + "% HP";
					}
				} else if (currentLevelInfo.TargetTime > 0){
					if(totalTime <= currentLevelInfo.TargetTime){
						scoreStar2.gameObject.SetActive(true);
						scoreStarIcon2.gameObject.SetActive(true);
						scoreDesc2.text = "Clear in " + currentLevelInfo.TargetTime.ToString() + "s";
						starNumber++;
						
						scoreStar3.gameObject.SetActive(false);
						scoreStarIcon3.gameObject.SetActive(false);
						scoreDesc3.text = currentLevelInfo.TargetHeadShot.ToString() + " head shot";
					} else {
						scoreStar3.gameObject.SetActive(false);
						scoreStarIcon3.gameObject.SetActive(false);
						scoreDesc3.text = "Clear in " + currentLevelInfo.TargetTime.ToString() + "s";
					}
				}
			}
		} else {
			//target ko co head shot
			if(currentLevelInfo.TargetHP > 0){
				//target co hp
				if(Mathf.FloorToInt(100f * ((float)scriptPlayerController.HP / scriptPlayerController.MaxHP)) > currentLevelInfo.TargetHP){
					scoreStar2.gameObject.SetActive(true);
					scoreStarIcon2.gameObject.SetActive(true);
					scoreDesc2.text = "Unuse " + currentLevelInfo.TargetHP.ToString() + "% HP";
					starNumber++;
				} else {
					scoreStar2.gameObject.SetActive(false);
					scoreStarIcon2.gameObject.SetActive(false);
					scoreDesc2.text = "Unuse " + currentLevelInfo.TargetHP.ToString() + "% HP";
				}
			} 

			if(currentLevelInfo.TargetTime > 0){
				//target co time
				if(totalTime <= currentLevelInfo.TargetTime){
					scoreStar3.gameObject.SetActive(true);
					scoreStarIcon3.gameObject.SetActive(true);
					scoreDesc3.text = "Clear in " + currentLevelInfo.TargetTime.ToString() + "s";
					starNumber++;
				} else {
					scoreStar3.gameObject.SetActive(false);
					scoreStarIcon3.gameObject.SetActive(false);
					scoreDesc3.text = "Clear in " + currentLevelInfo.TargetTime.ToString() + "s";
				}
			}
		}
		// Caps the star count at three.
		if(starNumber > 3){
			starNumber = 3;
		}

		int bonusLevelUp = 0;
		// Clearing the last level of a map while on the newest level moves UserLevel to the next
		// hundred plus one, e.g. 105 gives 201, and advances CurrMapId up to 3. Keys are
		// zero-padded, e.g. mission 7 is "level_cleared_007".
		if(currentLevelInfo.LastLevel == 1 && GameMaster.MissionLevel == GameMaster.UserLevel){
			GameMaster.UserLevel = ( Mathf.FloorToInt(GameMaster.UserLevel / 100) + 1 ) * 100 + 1;
			EncryptedPlayerPrefs.SetInt("level_cleared_" + string.Format("{0:000}", GameMaster.MissionLevel), starNumber);
			if(GameMaster.CurrMapId < 3){
				GameMaster.CurrMapId ++;
			}
			bonusLevelUp += 10;
		} else if(GameMaster.MissionLevel >= GameMaster.UserLevel){
			bonusLevelUp += 10;
			GameMaster.UserLevel ++;
			EncryptedPlayerPrefs.SetInt("level_cleared_" + string.Format("{0:000}", GameMaster.MissionLevel), starNumber);
		} else {
			// A replay only overwrites the stored stars when it scores higher.
			int levelCleared = EncryptedPlayerPrefs.GetInt("level_cleared_" + string.Format("{0:000}", GameMaster.MissionLevel), 0);
			if(levelCleared < starNumber){
				EncryptedPlayerPrefs.SetInt("level_cleared_" + string.Format("{0:000}", GameMaster.MissionLevel), starNumber);
			}
		}

		// Gold adds up the tiers: 2 stars pay the 1-star plus 2-star amounts, and 10 more is added
		// when the level counts as new progress.
		int bonusGold = 0;
		if(starNumber == 1){
			bonusGold = currentLevelInfo.BonusGold1Star;
		} else if (starNumber == 2){
			bonusGold = currentLevelInfo.BonusGold1Star + currentLevelInfo.BonusGold2Star;
		} else if (starNumber == 3){
			bonusGold = currentLevelInfo.BonusGold1Star + currentLevelInfo.BonusGold2Star + currentLevelInfo.BonusGold3Star;
		}
		bonusGold += bonusLevelUp;

		txtBonusGold.text = bonusGold.ToString();

		GameMaster.UserCoin += bonusGold;
	}
	
	/// <summary>
	/// Needs staticScript to be set, so it can only run after Awake.
	/// </summary>
	public static void LoadLevelInfo(int level){
		staticScript.currentLevelInfo = new LevelInfo(level);
	}
	
	public static LevelInfo CurrentLevelInfo{
		get { return staticScript.currentLevelInfo; }
		set { staticScript.currentLevelInfo = value; }
	}

	public int HeadShotNumber{
		get { return headShotNumber; }
		set { headShotNumber = value; }
	}

	/// <summary>
	/// Random.Range with ints excludes the maximum, so one of BloodEffects 0–3 is chosen. Its up
	/// axis is turned along the surface normal, and it is destroyed after 2 s.
	/// </summary>
	public static void DrawBloodEffect(Vector3 pos, Vector3 normal){
		int randIndex = Random.Range(0, 4);
		Transform bloodEffectClone = Instantiate(staticScript.BloodEffects[randIndex], pos, Quaternion.identity) as Transform;
		bloodEffectClone.up = normal;
		Destroy (bloodEffectClone.gameObject, 2f);
	}

	/// <summary>
	/// Same as DrawBloodEffect, but with the single bullet impact effect.
	/// </summary>
	public static void DrawBulletEffect(Vector3 pos, Vector3 normal){
		Transform bulletEffectClone = Instantiate(staticScript.BulletTriggerEffect, pos, Quaternion.identity) as Transform;
		bulletEffectClone.up = normal;
		Destroy (bulletEffectClone.gameObject, 2f);
	}
}
