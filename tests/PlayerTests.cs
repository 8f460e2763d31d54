/*
 * Plays missions through the Play and Mission helpers and checks firing, reloading, cover moves,
 * items, death and mission-clear rewards. Saved values are written before Mission.Choose because
 * the start reads them. Until polls for a condition, and Attacker uses it to find an enemy
 * standing at an attack position. Shoot aims and holds fire until that enemy dies and records the
 * HP steps it went through. Clear skips the shooting and ends a level by calling each enemy's own
 * death method. It can hold one enemy back until a given time, so time targets can be missed on
 * purpose.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests {

	[Fact]
	public void FireFromCoverHurtsEnemiesHeadShotsDoubleAndCounted () {
		PlayerPrefs.DeleteAll();
		// The heavy rifle (damage 35): bullets must carry the rifle's damage.
		EncryptedPlayerPrefs.SetInt("rifle_in_use", 202);
		EncryptedPlayerPrefs.SetString("list_user_item_in_use", "202:1");
		Mission.Choose(1);
		Play.Wait(3);
		GameController game = GameController.staticScript;
		// At height 1.7 the bullets hit the head. A head shot deals double: 120 - 2 × 35 = 50,
		// then 0, and one kill counts one head shot.
		Assert.Equal(new[] { 120, 50, 0 }, Shoot(Attacker(), 1.7f));
		Assert.Equal(1, game.HeadShotNumber);
		// At body height each hit takes 35. The last hit takes 15 to 0, not -20, and the head-shot
		// count stays at 1.
		Assert.Equal(new[] { 120, 85, 50, 15, 0 }, Shoot(Attacker(), 1));
		Assert.Equal(1, game.HeadShotNumber);
	}

	[Fact]
	public void BulletsCountDownAndReloadAtZeroAndByButton () {
		PlayerPrefs.DeleteAll();
		Mission.Choose(1);
		Play.Wait(3);
		PlayerController player = Object.FindObjectOfType<PlayerController>();
		Text bullets = GameController.staticScript.txtCurrBulletNum;
		Play.Hold();
		Play.Wait(1);
		Play.Release();
		// One second of fire spends 10 of the default 25 bullets.
		Assert.Equal("15", bullets.text);
		Play.Click("BtnReload");
		Assert.Equal(PlayerStatus.HiReload, player.status);
		Play.Wait(1.9f);
		Assert.Equal("15", bullets.text);
		Play.Wait(0.2f);
		// The reload takes about 2 s, and the count only refills to 25 once it ends.
		Assert.Equal("25", bullets.text);

		// The last bullet starts the reload; holding fire meanwhile does nothing.
		Play.Hold();
		Play.Wait(3);
		Assert.Equal("0", bullets.text);
		Assert.Equal(PlayerStatus.HiReload, player.status);
		// At 10 bullets a second the clip runs out about 2.5 s into the hold. A reload of about 2
		// s then ends near 4.5 s, inside the extra 1.5 s wait.
		Play.Hold();
		Play.Wait(1.5f);
		Assert.Equal("25", bullets.text);
		// A hold made during the reload is not carried over, so the player is back in cover rather
		// than firing.
		Assert.Equal(PlayerStatus.HiCoverRight, player.status);
	}

	[Fact]
	public void MoveBetweenCoversHidesTheButtonAtEitherEnd () {
		PlayerPrefs.DeleteAll();
		Mission.Choose(1);
		Play.Wait(3);
		Transform player = Object.FindObjectOfType<PlayerController>().transform;
		Play.Click("BtnLeft");
		Play.Wait(1.5f);
		// From Hi1, left leads to Lo0 and a low cover state. Lo0 is the left end, so the left
		// button is hidden there.
		Assert.Equal(GameObject.Find("Lo0").transform.position, player.position);
		Assert.Equal(PlayerStatus.LoCoverRight, player.GetComponent<PlayerController>().status);
		Assert.Null(GameObject.Find("BtnLeft"));
		Play.Click("BtnRight");
		Play.Wait(1.5f);
		Play.Click("BtnRight");
		Play.Wait(1.5f);
		// Two moves right lead from Lo0 to Lo2, the right end, which hides the right button and
		// shows the left one again.
		Assert.Equal(GameObject.Find("Lo2").transform.position, player.position);
		Assert.Null(GameObject.Find("BtnRight"));
		Assert.NotNull(GameObject.Find("BtnLeft"));
	}

	[Fact]
	public void GrenadeLandsWhereTheReticlePointsAndKillsEnemiesAndBombersInItsRadius () {
		PlayerPrefs.DeleteAll();
		EncryptedPlayerPrefs.SetInt("user_level", 2);
		EncryptedPlayerPrefs.SetString("list_user_item", "201:1,402:2");
		EncryptedPlayerPrefs.SetString("list_user_item_in_use", "201:1,402:2");
		Mission.Choose(2);
		Play.Wait(3);
		Text grenades = GameController.staticScript.txtNumberItemGrenade;
		// level_002's first enemies take the front row, in the reticle's 20 units.
		EnemyController enemy = Attacker(15);
		Mission.AimAt(enemy.transform.position + Vector3.up);
		Play.Click("BtnGrenade");
		// Throwing one of the 2 grenades in use leaves 1.
		Assert.Equal("1", grenades.text);
		Transform grenade = Object.FindObjectOfType<GrenadeController>().transform;
		Play.Wait(2.5f);
		Assert.True(Vector3.Distance(enemy.transform.position, grenade.position) < 1);
		Assert.Equal(100, enemy.Status);
		// Only the enemy under the reticle dies; the others stand outside the blast radius.
		Assert.All(Object.FindObjectsOfType<EnemyController>().Where(e => e != enemy), e => Assert.NotEqual(100, e.Status));

		// On the ground 2.5 units ahead of a bomber running to its target by the player.
		BomberController bomber = Until(() => Object.FindObjectsOfType<BomberController>().FirstOrDefault(b => b.transform.position.z < 15));
		Vector3 at = new Vector3(-1.3f, 0, 7);
		Mission.AimAt(at);
		Play.Click("BtnGrenade");
		grenade = Object.FindObjectOfType<GrenadeController>().transform;
		Play.Wait(2);
		Assert.True(Vector3.Distance(at, grenade.position) < 1);
		Assert.Equal("flying_back_death", bomber.GetComponent<Animator>().StateName);
		// The grenade count in use is saved as 0, and rifle 201 stays listed.
		Assert.Equal("201:1,402:0", EncryptedPlayerPrefs.GetString("list_user_item_in_use", ""));

		// None left in use: nothing is thrown.
		Play.Click("BtnGrenade");
		Assert.Equal("0", grenades.text);
		Assert.Null(Object.FindObjectOfType<GrenadeController>());
	}

	[Fact]
	public void RestoreHPItemGivesBackMaxHP () {
		PlayerPrefs.DeleteAll();
		EncryptedPlayerPrefs.SetString("list_user_item", "201:1,401:2");
		EncryptedPlayerPrefs.SetString("list_user_item_in_use", "201:1,401:2");
		Mission.Choose(1);
		Play.Wait(3);
		PlayerController player = Object.FindObjectOfType<PlayerController>();
		// Enemy fire has to bring HP down first, so the item has something to give back.
		Until(() => player.HP < player.MaxHP ? player : null);
		Play.Click("BtnRestoreHP");
		Assert.Equal(player.MaxHP, player.HP);
		Assert.Contains("TxtNumberItemRestoreHP: 1\nBarPlayerHP: 1.00\n", Play.Screen());
		// The owned count of 401 drops from 2 to 1 and is saved.
		Assert.Equal("201:1,401:1", EncryptedPlayerPrefs.GetString("list_user_item", ""));
	}

	[Fact]
	public void PlayerShotToZeroHPGivesGameOverOnceAndTakesNoMoreDamage () {
		PlayerPrefs.DeleteAll();
		Mission.Choose(1);
		Play.Wait(3);
		PlayerController player = Object.FindObjectOfType<PlayerController>();
		// One enemy hit (10) from the end; 300 hits would take minutes.
		player.Defense(player.MaxHP - 10);
		Until(() => player.HP == 0 ? player : null);
		Assert.Equal("Die", player.GetComponent<Animator>().StateName);
		// Hits after death change nothing, nor add a second game over.
		Play.Wait(1);
		player.Defense(10);
		// Damage and an explosion after death must neither revive the player nor start another
		// game over.
		player.DieExplosion(1000);
		Play.Wait(1.1f);
		Assert.Equal(PlayerStatus.Die, player.status);
		Assert.Contains("BarPlayerHP: 0.00\n", Play.Screen());
		Assert.EndsWith("shown: GameOverMenu", Play.Screen());
		Assert.Equal(0, Time.timeScale);
		// No second CallGameOver may be pending after the game over.
		Assert.False(player.IsInvoking("CallGameOver"));
	}

	[Fact]
	public void AllEnemiesDeadGivesMissionClearCoinsLevelUpAndSavedStars () {
		PlayerPrefs.DeleteAll();
		Mission.Choose(1);
		Play.Wait(3);
		// level_001: 3 enemies.
		for (int i = 0; i < 3; i++) Shoot(Attacker(), 1.7f);
		Play.Wait(3.5f);
		string screen = Play.Screen();
		// Three stars give 60 gold. The first clear of the user level adds 10 more, 70 in all,
		// compared with 60 on a replay.
		Assert.Contains("TxtBonusGold: 70\n", screen);
		Assert.EndsWith("shown: GameClearMenu Star1 Star2 Star3 StarIcon1 StarIcon2 StarIcon3", screen);
		Assert.Equal(70, GameMaster.UserCoin);
		Assert.Equal(2, GameMaster.UserLevel);
		Assert.Equal(3, EncryptedPlayerPrefs.GetInt("level_cleared_001", 0));
		Play.Click("BtnExitClear");
		Play.Wait(0.1f);
		screen = Play.Screen();
		Assert.Contains("UserCoin: 70\n", screen);
		Assert.Contains("Mission001Star3", screen);
		// The level-up to 2 unlocks mission 002 on the home map.
		Assert.DoesNotContain("Mission002Lock", screen);
	}

	[Fact]
	public void StarsFollowTheLevelTargets () {
		// Targets (head shots, HP %, s): 001 1 50 -, 002 2 - 90, 101 - 60 90, 301 - 50 -, 201 - - 100.
		var cases = new (int level, bool heads, int damage, float time, string desc, int gold, string stars)[] {
			(1, true, 0, 0, "1 head shot|Save 50% HP", 60, "123"),
			// Just the target HP is not enough.
			(1, true, 1500, 0, "1 head shot|Save 50% HP", 30, "12"),
			(1, false, 1470, 0, "Save 50% HP|1 head shot", 30, "12"),
			(1, false, 1500, 0, "1 head shot|Save 50% HP", 10, "1"),
			(2, true, 0, 0, "2 head shot|Clear in 90s", 65, "123"),
			(2, true, 0, 100, "2 head shot|Clear in 90s", 35, "12"),
			(2, false, 0, 0, "Clear in 90s|2 head shot", 35, "12"),
			(2, false, 0, 100, "2 head shot|Clear in 90s", 15, "1"),
			(101, false, 1200, 0, "Unuse 60% HP|Clear in 90s", 40, "13"),
			(301, false, 0, 0, "Unuse 50% HP|", 60, "12"),
			(201, false, 0, 110, "|Clear in 100s", 20, "1"),
		};
		// Each case clears the saved data and sets user level 302, so every level is open and each
		// clear is a replay with no level-up bonus. Gold goes 10, 30, 60 for 1, 2, 3 stars on
		// level 001.
		foreach (var c in cases) {
			PlayerPrefs.DeleteAll();
			EncryptedPlayerPrefs.SetInt("user_level", 302);
			string screen = Clear(c.level, c.heads, c.damage, c.time);
			// The '|' in desc marks the break between the TxtScoreDesc2 and TxtScoreDesc3 lines.
			// When only one target is met, that target is listed first.
			Assert.Contains("TxtScoreDesc2: " + c.desc.Replace("|", "\nTxtScoreDesc3: ") + "\nTxtBonusGold: " + c.gold + "\n", screen);
			// For example, stars "12" expects " Star1 Star2 StarIcon1 StarIcon2".
			Assert.EndsWith("shown: GameClearMenu" + string.Concat(c.stars.Select(s => " Star" + s)) + string.Concat(c.stars.Select(s => " StarIcon" + s)), screen);
		}
	}

	[Fact]
	public void ReplayBelowTheUserLevelSavesOnlyABetterStarCountAndNoLevelUpBonus () {
		PlayerPrefs.DeleteAll();
		EncryptedPlayerPrefs.SetInt("user_level", 2);
		EncryptedPlayerPrefs.SetInt("level_cleared_001", 2);
		// A one-star replay pays 10 gold and keeps the saved 2 stars.
		Assert.Contains("TxtBonusGold: 10\n", Clear(1, false, 1500));
		Assert.Equal(2, EncryptedPlayerPrefs.GetInt("level_cleared_001", 0));
		Assert.Contains("TxtBonusGold: 60\n", Clear(1, true));
		Assert.Equal(3, EncryptedPlayerPrefs.GetInt("level_cleared_001", 0));
		// 10 + 60 = 70 coins, and the user level stays at 2 because both clears were replays.
		Assert.Equal(70, GameMaster.UserCoin);
		Assert.Equal(2, GameMaster.UserLevel);
	}

	[Fact]
	public void LastLevelOfAMapMovesTheUserToTheNextMap () {
		PlayerPrefs.DeleteAll();
		EncryptedPlayerPrefs.SetInt("user_level", 2);
		// 65 for three stars plus 10 for the level-up. The last level of map 1 moves the user to
		// 101, the first level of map 2.
		Assert.Contains("TxtBonusGold: 75\n", Clear(2, true));
		Assert.Equal(101, GameMaster.UserLevel);
		Assert.Equal(3, EncryptedPlayerPrefs.GetInt("level_cleared_002", 0));
		Play.Click("BtnExitClear");
		Play.Wait(0.1f);
		string screen = Play.Screen();
		Assert.Contains("Map2Panel", screen);
		Assert.DoesNotContain("Mission101Lock", screen);

		// The last map's last level: home keeps the last map.
		EncryptedPlayerPrefs.SetInt("user_level", 302);
		Clear(302, true);
		// 302 leads to 401, which MasterTests shows opens the last map.
		Assert.Equal(401, GameMaster.UserLevel);
		Play.Click("BtnExitClear");
		Play.Wait(0.1f);
		Assert.Contains("Map4Panel", Play.Screen());
	}

	// Waits up to 90 s for what find gives.
	static T Until<T> (System.Func<T> find) where T : class {
		T t;
		// 900 polls × 0.1 s gives the 90 s limit. Assert.NotNull fails the test on a timeout.
		for (int i = 0; (t = find()) == null && i < 900; i++) Play.Wait(0.1f);
		Assert.NotNull(t);
		return t;
	}

	// An enemy at its attack position, nearer than z.
	static EnemyController Attacker (float z = 99) {
		// Status 2 to 4 marks an enemy at its attack position.
		return Until(() => Object.FindObjectsOfType<EnemyController>().FirstOrDefault(e => e.Status > 1 && e.Status < 5 && e.transform.position.z < z));
	}

	// Aims at the enemy that high and holds fire until it dies; the HP it went through.
	static List<int> Shoot (EnemyController enemy, float height) {
		PlayerController player = Object.FindObjectOfType<PlayerController>();
		List<int> hp = new List<int> { enemy.HP };
		Play.Hold();
		// At most 300 frames of 1/30 s, about 10 s. Status 100 marks death.
		for (int i = 0; i < 300 && enemy.Status != 100; i++) {
			Mission.AimAt(enemy.transform.position + Vector3.up * height);
			// In cover again after a reload.
			if (player.status < PlayerStatus.LoFire) Play.Hold();
			Play.Wait(1 / 30f);
			hp.Add(enemy.HP);
		}
		Play.Release();
		// Distinct collapses the frames with no hit, leaving just the HP steps.
		return hp.Distinct().ToList();
	}

	// Plays the level to its clear with the HP less the damage, one enemy kept alive until the time.
	// The enemies are finished off through their own calls as they come: shooting each takes long.
	static string Clear (int level, bool headShots, int damage = 0, float time = 0) {
		Mission.Choose(level);
		Play.Wait(3);
		PlayerController player = Object.FindObjectOfType<PlayerController>();
		// Lowers HP before the enemies act, so HP targets can be missed on purpose.
		player.Defense(damage);
		for (int i = 0; i < 300 && player.status != PlayerStatus.Victory; i++) {
			// Status 1 to 99 marks a living enemy. While Time.time is below the given time,
			// Skip(1) spares the first one, so the clear cannot come earlier.
			foreach (EnemyController e in Object.FindObjectsOfType<EnemyController>().Where(e => e.Status > 0 && e.Status < 100).Skip(Time.time < time ? 1 : 0)) {
				if (headShots) e.DieHeadShot(); else e.Die();
			}
			Play.Wait(1);
		}
		// Leaves time for the clear menu and its stars to appear.
		Play.Wait(3);
		return Play.Screen();
	}
}
