/*
 * Builds each scene's objects in code and registers the builders with Host by scene index, so
 * loading an index runs its builder. The home scene wires the map, mission, shop and coin buttons
 * to their controllers. The map scene lays out cover points, enemy positions, obstacles and a
 * barrel, then fills GameController and InputController with prefabs, effects, sounds and the HUD.
 * Layers keep the physics code in step: 8 for the player, 9 for enemy bodies and heads, 10 for
 * obstacles and the barrel, 11 for the ground and 12 for blast finders. The helpers at the end
 * create and return objects, colliders and UI pieces for wiring.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// What each scene holds, built in code from the game's classes and wired as the scene files would wire them.
public static class Scenes {

	/// <summary>
	/// Play.Start loads scene 0, and GameMaster.Start then opens scene 1; the maps take indices 3
	/// to 6 as Map1 to Map4.
	/// </summary>
	public static void Register () {
		Host.RegisterScene(0, "Start", BuildStart);
		Host.RegisterScene(1, "Home", BuildHome);
		Host.RegisterScene(2, "Loading", BuildLoading);
		// One layout serves the four maps the levels name.
		for (int i = 0; i < 4; i++) Host.RegisterScene(3 + i, "Map" + (i + 1), BuildMap);
	}

	static void BuildStart () {
		GameObject g = Go("GameMaster");
		GameMaster master = g.AddComponent<GameMaster>();
		// The first source carries the looping music and the second the one-shot effects;
		// "ButtonClick" is the clip PlaySoundFX finds for button sounds.
		master.musicSource = g.AddComponent<AudioSource>();
		master.soundFXSource = g.AddComponent<AudioSource>();
		master.soundFXClips = new[] { new AudioClip("ButtonClick") };
	}

	static void BuildHome () {
		RectTransform canvas = Ui("Canvas", null);
		HomeController home = canvas.gameObject.AddComponent<HomeController>();
		home.userCoin = Txt("UserCoin", canvas);
		Btn("BtnShop", canvas, home.OnClickOpenStore);
		Btn("BtnSetting", canvas, home.OnClickSetting);
		Btn("BtnMoreGame", canvas, home.OnClickMoreGame);
		Btn("BtnPlay", canvas, home.LoadIngame);
		home.ListMap = new RectTransform[4];
		home.ListMapContainer = new Transform[4];
		home.ListMapButton = new Transform[4];
		RectTransform mapButtons = Ui("MapButtons", canvas);
		for (int i = 0; i < 4; i++) {
			string n = "Map" + (i + 1);
			RectTransform b = Ui(n, mapButtons);
			MapController map = b.gameObject.AddComponent<MapController>();
			map.mapId = i;
			// Map i opens at level i·100+1, the first mission under it: 1, 101, 201 and 301.
			map.levelToUnlock = i * 100 + 1;
			map.btnSelect = OnClick(b, map.OnClickSelect);
			map.selectEffect = Ui(n + "Selected", b, false);
			map.lockIcon = Ui(n + "Lock", b);
			map.scrtipHomeController = home;
			map.posY = -200 * i;
			home.ListMapButton[i] = b;
			home.ListMap[i] = Ui(n + "Panel", canvas, false);
			Transform box = home.ListMapContainer[i] = Ui("Missions", home.ListMap[i]);
			Ui("NaviContainer", box);
			// Each map gets two missions, numbered from i·100+1; for i 1 they are Mission101 and
			// Mission102, the same three-digit form MissionController uses in its save key.
			for (int level = i * 100 + 1; level <= i * 100 + 2; level++) {
				string id = "Mission" + level.ToString("000");
				RectTransform m = Ui(id, box);
				MissionController mission = m.gameObject.AddComponent<MissionController>();
				mission.level = level;
				mission.btnSelect = OnClick(m, mission.OnClickSelect);
				mission.selectEffect = Ui(id + "Selected", m, false);
				mission.lockIcon = Ui(id + "Lock", m);
				mission.stars = new RectTransform[3];
				// The stars start hidden; MissionController.Start shows as many as were saved.
				for (int s = 0; s < 3; s++) mission.stars[s] = Ui(id + "Star" + (s + 1), m, false);
			}
		}
		RectTransform setting = home.SettingMenu = Ui("SettingMenu", canvas, false);
		// At home, closing the settings only hides them, unlike the map's version, which goes back
		// to the pause menu.
		Btn("BtnCloseSetting", setting, () => setting.gameObject.SetActive(false));

		RectTransform shopUI = home.ShopUI = Ui("ShopUI", canvas, false);
		ShopController shop = shopUI.gameObject.AddComponent<ShopController>();
		shop.txtUserCoin = Txt("TxtShopCoin", shopUI);
		Btn("BtnCloseShop", shopUI, home.OnClickCloseStore);
		// Rows that equip one at a time are siblings: rifles, helmets, then the items bought in quantity.
		foreach (int[] ids in new[] { new[] { 201, 202 }, new[] { 301 }, new[] { 401, 402 } }) {
			RectTransform box = Ui("Rows", shopUI);
			foreach (int id in ids) {
				RectTransform row = Ui("Item" + id, box);
				ItemOnShopController item = row.gameObject.AddComponent<ItemOnShopController>();
				item.itemId = id;
				item.Shop = shopUI;
				item.txtName = Txt("TxtName" + id, row);
				item.txtPrice = Txt("TxtPrice" + id, row);
				item.btnBuy = Btn("BtnBuy" + id, row, item.OnClickBuy);
				item.lbBuy = Txt("LbBuy" + id, item.btnBuy.transform, "BUY");
				// Only ids above 400, the items bought in quantity, get a count text.
				if (id > 400) item.txtCurrentNum = Txt("TxtNum" + id, row);
			}
		}
		RectTransform coins = Ui("Rows", shopUI);
		for (int id = 501; id <= 505; id++) {
			RectTransform row = Ui("Coin" + id, coins);
			CoinOnShopController coin = row.gameObject.AddComponent<CoinOnShopController>();
			coin.itemId = id;
			coin.Shop = shopUI;
			coin.txtValueCoin = Txt("TxtValueCoin" + id, row);
			// Each coin button's price text is a child of the button itself.
			coin.buttonText = Txt("TxtCoinPrice" + id, Btn("BtnBuyCoin" + id, row, coin.OnClickBuyItem).transform);
		}
		shop.LoadingPurchase = Ui("LoadingPanel", shopUI, false);
	}

	static void BuildLoading () {
		RectTransform canvas = Ui("LoadingUI", null);
		LoadingIngame loading = canvas.gameObject.AddComponent<LoadingIngame>();
		loading.textLoading = Txt("TextLoading", canvas);
		loading.imageProgressBar = Ui("ProgressBar", canvas).gameObject.AddComponent<Image>();
	}

	/// <summary>
	/// Coordinates are world units, with the player's middle cover at the origin, and objects built
	/// with a null parent take their numbers as world positions. The ground collider's center is
	/// 1000 above its object, which puts a sphere of radius 11 at the world origin on layer 11.
	/// </summary>
	public static void BuildMap () {
		AudioClip explosion = new AudioClip("Explosion");
		Transform boom = Fx("Explosion");

		// The player looks along +Z; enemies come from +Z and take cover behind obstacles on their -Z side.
		Col(Go("Ground", null, 0, -1000, 0), 0, 1000, 11, "Ground");
		Transform start = Tag(Go("PlayerStartPos"), "PlayerStartPos");
		for (int i = 0; i < 3; i++) {
			// The cover points Lo0, Hi1 and Lo2 sit at x −4, 0 and 4 in that child order;
			// PlayerController reads high cover from the "Hi" prefix, so only the middle one is
			// high.
			Go((i == 1 ? "Hi" : "Lo") + i, start, 4 * i - 4, 0, 0);
			// Low, so the player's shots pass over it.
			Col(Go("Obstacle", null, 4 * i - 4, 0.3f, 1.2f), 0, 0.4f, 10, "Obstacle");
		}
		Transform rows = Tag(Go("ListEnemyPos"), "ListEnemyPos");
		for (int row = 0; row < 3; row++) {
			for (int i = 0; i < 3; i++) {
				// The enemy positions form a grid at x −6, 0 and 6 and z 12, 18 and 24.
				Go("Pos_" + row + "_" + i, rows, 6 * i - 6, 0, 12 + 6 * row);
				// Five of the nine get an obstacle one unit nearer the player: Pos_1_1 at z 18 has
				// one at z 17, and Pos_0_1 has none because 0+1 is odd.
				if ((row + i) % 2 == 0) Col(Go("Obstacle", null, 6 * i - 6, 0, 11 + 6 * row), 0, 0.5f, 10, "Obstacle");
			}
		}
		Transform enemyStart = Tag(Go("EnemyStartPos", null, 0, 0, 40), "EnemyStartPos");
		// These are children of a parent at z 40, so the starts are at (−6, 0, 40), (0, 0, 40) and
		// (6, 0, 40).
		for (int i = 0; i < 3; i++) Go("Start" + i, enemyStart, 6 * i - 6, 0, 0);
		Transform bomberTargets = Tag(Go("ListBomberPos"), "ListBomberPos");
		// The targets are two units ahead of the cover line, one on each side of the middle cover.
		Go("Target0", bomberTargets, -1.5f, 0, 2);
		Go("Target1", bomberTargets, 1.5f, 0, 2);
		Tag(Go("BomberStartPos", null, 0, 0, 40), "BomberStartPos");
		// The barrel stands between Pos_0_0 and Pos_0_1. With BarrelController's RadiusDestroy of
		// 4, the blast spheres of enemies standing there, about 3.1 units away, fall inside; the
		// next row, over 6 units away, does not.
		GameObject barrel = Go("Barrel", null, -3, 0.5f, 12.5f);
		Col(barrel, 0, 0.5f, 10, "Barrel");
		BarrelController barrelController = barrel.AddComponent<BarrelController>();
		barrelController.explosionExffectPrefab = boom;
		barrelController.soundFireEffect = explosion;
		// The tag lets Camera.main find this camera, and Fire casts its ray from the center of its
		// view.
		Tag(Go("Main Camera", null, 0, 1.7f, -3.5f), "MainCamera").gameObject.AddComponent<Camera>();
		Go("EventSystem").AddComponent<EventSystem>();

		GameObject g = Go("GameController");
		GameController game = g.AddComponent<GameController>();
		InputController input = g.AddComponent<InputController>();
		game.PlayerPrefab = Player(boom, explosion);
		Transform enemy = Enemy(boom, explosion);
		// Each variant copies the plain enemy before any flag is set, so each prefab carries only
		// its own flag and the first stays plain.
		game.EnemyPrefabs = new[] { enemy, Variant(enemy, "Grenadier"), Variant(enemy, "Nurse") };
		game.EnemyPrefabs[1].GetComponent<EnemyController>().isEnemyGrenade = true;
		game.EnemyPrefabs[2].GetComponent<EnemyController>().isNurse = true;
		game.BossPrefab = Variant(enemy, "Boss");
		game.BossPrefab.GetComponent<EnemyController>().isBoss = true;
		GameObject bomber = Prefab("Bomber");
		BomberController bomberController = bomber.AddComponent<BomberController>();
		bomberController.scriptEnemyInfo = Body(bomber, "Bomber");
		bomberController.explosionExffectPrefab = boom;
		bomberController.soundFireEffect = explosion;
		bomber.AddComponent<Animator>();
		// It stays off until SetTarget gives it a path and enables it.
		bomber.AddComponent<SteerPathFollowCompac>().enabled = false;
		game.bomberPrefab = bomber.transform;
		game.BloodEffects = new[] { Fx("Blood1"), Fx("Blood2"), Fx("Blood3"), Fx("Blood4") };
		game.BulletTriggerEffect = Fx("BulletMark");
		game.soundFireEffect = new AudioClip("EnemyFire");
		game.BackgroundSound = new AudioClip("Background");

		RectTransform canvas = Ui("Canvas", null);
		game.txtCurrBulletNum = Txt("TxtCurrBulletNum", canvas);
		game.txtMaxBulletNum = Txt("TxtMaxBulletNum", canvas);
		game.txtNumberItemGrenade = Txt("TxtNumberItemGrenade", canvas);
		game.txtNumberItemRestoreHP = Txt("TxtNumberItemRestoreHP", canvas);
		game.barPlayerHP = Ui("BarPlayerHP", canvas).gameObject.AddComponent<Image>();
		input.targetPoint = Ui("Reticle", canvas).gameObject.AddComponent<Image>();
		// The reticle starts on the focus sprite.
		input.targetPoint.sprite = input.textTargetFocus = new Sprite("TargetFocus");
		input.textTargetFocusRed = new Sprite("TargetFocusRed");
		input.textTargetFire = new Sprite("TargetFire");
		input.textTargetFireRed = new Sprite("TargetFireRed");
		Btn("BtnFire", canvas, input.OnClickFire);
		Btn("BtnCover", canvas, input.OnClickCover);
		// The side buttons are kept so ArriveCover can hide the one that would lead past the
		// leftmost or rightmost cover point.
		input.BtnGotoLeft = Btn("BtnLeft", canvas, input.OnClickGotoLeft).transform;
		input.BtnGotoRight = Btn("BtnRight", canvas, input.OnClickGotoRight).transform;
		Btn("BtnReload", canvas, input.OnClickReload);
		Btn("BtnGrenade", canvas, input.OnClickUseGrenade);
		Btn("BtnRestoreHP", canvas, input.OnClickUseRestoreHP);
		Btn("BtnPause", canvas, game.OnClickPause);

		RectTransform pause = game.PauseMenu = Ui("PauseMenu", canvas, false);
		Btn("BtnResume", pause, game.OnClickResume);
		Btn("BtnSettingPause", pause, game.OnClickOpenSetting);
		Btn("BtnExit", pause, game.OnClickExit);
		RectTransform setting = game.SettingMenu = Ui("SettingMenu", canvas, false);
		// In a mission, closing the settings returns to the pause menu.
		Btn("BtnCloseSetting", setting, () => { setting.gameObject.SetActive(false); pause.gameObject.SetActive(true); });
		game.GameOverMenu = Ui("GameOverMenu", canvas, false);
		Btn("BtnExitGameOver", game.GameOverMenu, game.OnClickExit);
		Btn("BtnPlayAgain", game.GameOverMenu, game.OnClickPlayAgain);
		RectTransform clear = game.GameClearMenu = Ui("GameClearMenu", canvas, false);
		game.scoreStar1 = Ui("Star1", clear, false);
		game.scoreStar2 = Ui("Star2", clear, false);
		game.scoreStar3 = Ui("Star3", clear, false);
		game.scoreStarIcon1 = Ui("StarIcon1", clear, false);
		game.scoreStarIcon2 = Ui("StarIcon2", clear, false);
		game.scoreStarIcon3 = Ui("StarIcon3", clear, false);
		// Only the first score line gets fixed text; the other two and the bonus are left empty
		// here.
		game.scoreDesc1 = Txt("TxtScoreDesc1", clear, "Clear mission");
		game.scoreDesc2 = Txt("TxtScoreDesc2", clear);
		game.scoreDesc3 = Txt("TxtScoreDesc3", clear);
		game.txtBonusGold = Txt("TxtBonusGold", clear);
		Btn("BtnExitClear", clear, game.OnClickExit);
		Btn("BtnPlayAgainClear", clear, game.OnClickPlayAgain);
	}

	static Transform Player (Transform boom, AudioClip explosion) {
		GameObject g = Prefab("Player");
		// Layer 8 is the layer BomberController's explosion searches.
		Col(g, 1, 0.5f, 8);
		PlayerController player = g.AddComponent<PlayerController>();
		g.AddComponent<Animator>();
		player.CameraFollowPoint = Go("CameraFollowPoint", g.transform).transform;
		// Clear of the player's own sphere.
		player.BulletPos = Go("BulletPos", g.transform, 0.3f, 1.45f, 0.7f).transform;
		GameObject bullet = Prefab("Bullet");
		// The bullet is a trigger of radius 0.05 on layer 0 with gravity off, so it flies straight
		// at the speed Fire gives it.
		Col(bullet, 0, 0.05f, 0, "Untagged", true);
		bullet.AddComponent<Rigidbody>().useGravity = false;
		bullet.AddComponent<BulletController>().soundFireEffect = new AudioClip("Fire");
		player.bulletPrefab = bullet.transform;
		GameObject grenade = Prefab("Grenade");
		Col(grenade, 0, 0.1f, 0);
		// The grenade keeps gravity, which ThrowGrenade's launch speed is solved for with 9.8.
		grenade.AddComponent<Rigidbody>();
		GrenadeController grenadeController = grenade.AddComponent<GrenadeController>();
		grenadeController.explosionExffectPrefab = boom;
		grenadeController.soundFireEffect = explosion;
		player.grenadePrefab = grenade.transform;
		return g.transform;
	}

	static Transform Enemy (Transform boom, AudioClip explosion) {
		GameObject g = Prefab("Enemy");
		EnemyController enemy = g.AddComponent<EnemyController>();
		enemy.scriptEnemyInfo = Body(g, "Enemy");
		enemy.soundDeath = new[] { new AudioClip("Death") };
		enemy.posOfGrenade = Go("GrenadeHand", g.transform, 0.3f, 1.5f, 0.3f).transform;
		GameObject grenade = Prefab("EnemyGrenade");
		Col(grenade, 0, 0.1f, 0);
		grenade.AddComponent<Rigidbody>();
		grenade.AddComponent<AudioSource>().clip = new AudioClip("GrenadeAlert");
		EnemyGrenadeController grenadeController = grenade.AddComponent<EnemyGrenadeController>();
		grenadeController.explosionExffectPrefab = boom;
		grenadeController.soundFireEffect = explosion;
		grenadeController.alertEffectPrefab = Fx("GrenadeAlert");
		enemy.grenedaPrefab = grenade.transform;
		enemy.effectRestoreHPPrefab = Fx("RestoreHP");
		enemy.effectRestoreHPPrefab.gameObject.AddComponent<ForwardToCam>();
		g.AddComponent<Animator>();
		g.AddComponent<SteerPathFollowCompac>().enabled = false;
		EnemyRifleController rifle = enemy.scriptEnemyRifleController = g.AddComponent<EnemyRifleController>();
		GameObject bullet = Prefab("EnemyBullet");
		Col(bullet, 0, 0.05f, 0, "Untagged", true);
		bullet.AddComponent<Rigidbody>().useGravity = false;
		bullet.AddComponent<EnemyBulletController>();
		rifle.prefabBullet = bullet.transform;
		rifle.prefabFireEffect = Fx("MuzzleFire");
		// Each muzzle flash removes itself after 0.5 s.
		rifle.prefabFireEffect.gameObject.AddComponent<DestroyAffter>().timeToDestroy = 0.5f;
		rifle.BulletPos = Go("Muzzle", g.transform, 0.2f, 1.4f, 0.6f).transform;
		rifle.soundFireEffect = new AudioClip("EnemyFire");
		// ClipEvents calls InitGrenade, ThrowGrenadeToTarget and Fire on this enemy by the time
		// spent in its Animator state.
		g.AddComponent<ClipEvents>();
		return g.transform;
	}

	// Body, head and the blast finder (layer 12, under the object with the controller), and the HP bar above.
	static EnemyInfor Body (GameObject g, string tag) {
		Col(g, 1, 0.45f, 9, tag);
		// The head sphere (center 1.7, radius 0.25) sits on top of the body sphere (center 1,
		// radius 0.45); both are on layer 9, which the player's ray hits.
		Col(Go("Head", g.transform), 1.7f, 0.25f, 9, tag);
		Col(Go("Blast", g.transform), 1, 0.5f, 12, "Untagged", true);
		EnemyInfor info = Go("EnemyInfor", g.transform, 0, 2.1f, 0).AddComponent<EnemyInfor>();
		info.hpBar = Go("HpBar", info.transform).transform;
		// The bar stays hidden until the controller's ShowEnemyInfo turns it on.
		info.gameObject.SetActive(false);
		return info;
	}

	static GameObject Go (string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject g = new GameObject(name);
		// With worldPositionStays false the numbers stay local, so x, y and z are relative to the
		// parent, or world values when it is null.
		g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static GameObject Prefab (string name) {
		return Host.Prefab(Go(name));
	}

	// A copy of a prefab made into a prefab of its own, as a prefab variant.
	static Transform Variant (Transform prefab, string name) {
		// Instantiate copies the children and components built so far, so later changes to either
		// prefab leave the other alone.
		Transform t = Object.Instantiate(prefab) as Transform;
		t.name = name;
		Host.Prefab(t.gameObject);
		return t;
	}

	static Transform Fx (string name) {
		return Prefab(name).transform;
	}

	static Transform Tag (GameObject g, string tag) {
		g.tag = tag;
		return g.transform;
	}

	/// <summary>
	/// This overwrites the object's tag and layer, with Untagged as the default tag, so a tag meant
	/// for a collider object must be passed in here.
	/// </summary>
	static void Col (GameObject g, float y, float r, int layer, string tag = "Untagged", bool trigger = false) {
		SphereCollider c = g.AddComponent<SphereCollider>();
		c.center = new Vector3(0, y, 0);
		c.radius = r;
		c.isTrigger = trigger;
		g.layer = layer;
		g.tag = tag;
	}

	static RectTransform Ui (string name, Transform parent, bool active = true) {
		GameObject g = Go(name, parent);
		// An inactive object also keeps hidden everything later built under it.
		g.SetActive(active);
		return g.AddComponent<RectTransform>();
	}

	static Text Txt (string name, Transform parent, string text = "") {
		Text t = Ui(name, parent).gameObject.AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Button Btn (string name, Transform parent, UnityAction click) {
		return OnClick(Ui(name, parent), click);
	}

	static Button OnClick (Component c, UnityAction click) {
		// The Button goes on the given object, so a map or mission tile is itself the thing
		// tapped.
		Button b = c.gameObject.AddComponent<Button>();
		b.onClick.AddListener(click);
		return b;
	}
}
