using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests {

	// A first start at the level with 30 restore-HP items; returns the time the map loaded.
	static float Begin (int level) {
		PlayerPrefs.DeleteAll();
		EncryptedPlayerPrefs.SetInt("user_level", level);
		EncryptedPlayerPrefs.SetString("list_user_item_in_use", "201:1,401:30");
		Mission.Choose(level);
		while (Object.FindObjectOfType<GameController>() == null) Play.Wait(1 / 30f);
		return Time.time;
	}

	// Plays on until done (60 s at most), using restore-HP before a second blast could kill; returns the time then.
	static float Survive (System.Func<bool> done) {
		PlayerController player = Object.FindObjectOfType<PlayerController>();
		for (int i = 0; !done(); i++) {
			Assert.True(i < 1800);
			if (player.HP < 1100) Play.Click("BtnRestoreHP");
			Play.Wait(1 / 30f);
		}
		return Time.time;
	}

	// Aims from cover at the target and fires one burst.
	static void ShootOnce (Transform target) {
		Play.Click("BtnFire");
		Play.Wait(0.2f);
		Assert.True(Mission.AimAt(target.position));
		Play.Hold();
		Play.Wait(1 / 30f);
		Play.Release();
		Play.Wait(0.2f);
	}

	[Fact]
	public void EnemiesFightFromAttackPositionsAndANurseHealsThoseNearIt () {
		Begin(2);
		Play.Wait(2.5f);
		PlayerController player = Object.FindObjectOfType<PlayerController>();
		// level_002 holds three on the map: a rifleman, a grenadier and a nurse, each at 100 + 40 HP.
		EnemyController[] e = Object.FindObjectsOfType<EnemyController>().OrderBy(x => x.name).ToArray();
		// Hurt by calls, as hitting runners takes long; the rifleman is held beside the nurse until healed.
		e[0].Defense(40);
		e[1].Defense(40);
		HashSet<string> seen = new HashSet<string>();
		HashSet<int> hurts = new HashSet<int>();
		int hp = player.HP;
		for (int i = 0; i < 700; i++) {
			if (e[0].HP < 140) e[0].transform.position = e[2].transform.position + Vector3.right;
			Play.Wait(1 / 30f);
			hurts.Add(hp - player.HP);
			hp = player.HP;
			foreach (EnemyController x in e) {
				seen.Add(x.Status + " " + x.GetComponent<Animator>().StateName);
				// Running, or standing on the attack position it holds.
				if (x.Status == 1) Assert.True(x.GetComponent<SteerPathFollowCompac>().enabled);
				else Assert.Contains(GameController.ListEnemyAttackPos.Values.SelectMany(r => r), p => p.position == x.transform.position && p.CompareTag("AttackPosBusy"));
			}
		}
		Assert.Equal(3, GameController.ListEnemyAttackPos.Values.SelectMany(r => r).Count(p => p.CompareTag("AttackPosBusy")));
		Assert.Subset(seen, new HashSet<string> { "1 Rifle_SprintLoop", "2 CoverLo_Idle2CoverR", "2 Rifle_Idle2Crouch_Stop", "4 Rifle_ShootLoop_Additive", "4 Rifle_Grenade_Throw_Single" });
		// A grenade takes 1000.
		Assert.Contains(1000, hurts);
		Assert.Equal(140, e[0].HP);
		Assert.Equal(100, e[1].HP);
		// A rifle hit takes level_002's enemy_damage; crouch fire comes later.
		hp = player.HP;
		Survive(() => { bool hit = hp - player.HP == 15; hp = player.HP; return hit; });
		Survive(() => e.Any(x => x.Status == 3));
		Assert.Contains(e, x => x.Status == 3 && x.GetComponent<Animator>().StateName == "Rifle_Crouch_Burst");
	}

	[Fact]
	public void AnEnemyFindingEveryAttackPositionHeldAtItsStartGoesOnceOneIsFree () {
		Begin(1);
		// Held, as other enemies would hold them, when the first enemy looks for one.
		Transform[] positions = GameController.ListEnemyAttackPos.Values.SelectMany(r => r).ToArray();
		foreach (Transform p in positions) p.tag = "AttackPosBusy";
		Play.Wait(0.5f);
		EnemyController enemy = Object.FindObjectOfType<EnemyController>();
		Assert.Equal(0, enemy.Status);
		foreach (Transform p in positions) p.tag = "Untagged";
		Play.Wait(3);
		Assert.NotEqual(0, enemy.Status);
	}

	[Fact]
	public void BombersRunToTheirTargetsAndExplodeThereUnlessShotDown () {
		float t0 = Begin(1);
		PlayerController player = Object.FindObjectOfType<PlayerController>();
		BomberController bomber = null;
		// The map has bomber targets: the first comes 15 to 20 s in.
		float t1 = Survive(() => (bomber = Object.FindObjectOfType<BomberController>()) != null);
		Assert.InRange(t1 - t0, 15, 20);
		// Shot near its target, where one left running would get there within 3 s.
		Survive(() => bomber.transform.position.z < 8);
		Play.Click("BtnFire");
		Play.Wait(0.2f);
		Assert.True(Mission.AimAt(bomber.transform.position + Vector3.up * 1.7f));
		Play.Hold();
		Play.Wait(1 / 30f);
		Play.Release();
		Play.Wait(0.1f);
		// A head shot of the rifle's 20 takes 30 of level_001's 5 x 20 HP: the bar shows 70%.
		Assert.Equal(0.45f * 0.7f, bomber.scriptEnemyInfo.hpBar.localScale.x, 3);
		Play.Hold();
		float died = Survive(() => !Mission.AimAt(bomber.transform.position + Vector3.up * 1.7f) || bomber.GetComponent<Animator>().StateName == "flying_back_death");
		Play.Release();
		// Dead, it stays where it fell and goes 3 s later, never blowing up.
		Vector3 fell = bomber.transform.position;
		Assert.InRange(Survive(() => bomber == null) - died, 2.9f, 3.1f);
		Assert.Equal(fell, bomber.transform.position);

		// The second comes 25 to 30 s after the first and blows up at the next target.
		BomberController second = null;
		Assert.InRange(Survive(() => (second = Object.FindObjectOfType<BomberController>()) != null) - t1, 25, 30);
		Play.Click("BtnRestoreHP");
		Vector3 at = second.transform.position;
		int hp = player.HP;
		while (second != null) {
			at = second.transform.position;
			hp = player.HP;
			Play.Wait(1 / 30f);
		}
		Assert.Equal(GameObject.Find("Target1").transform.position, at);
		Assert.Equal(hp - second.damage, player.HP);
	}

	[Fact]
	public void ShotBarrelKillsTheEnemiesNearIt () {
		Begin(2);
		// The three stand in the front row by then, two of them beside the barrel.
		Play.Wait(11);
		Transform barrel = GameObject.Find("Barrel").transform;
		EnemyController[] e = Object.FindObjectsOfType<EnemyController>();
		bool[] near = e.Select(x => Vector3.Distance(x.transform.position, barrel.position) < 4).ToArray();
		Assert.Equal(2, near.Count(n => n));
		ShootOnce(barrel);
		Assert.True(barrel == null);
		Assert.Equal(near, e.Select(x => x.Status == 100));
	}

	[Fact]
	public void ShotBarrelBlowsUpABomberPassingIt () {
		Begin(1);
		BomberController bomber = null;
		Survive(() => (bomber = Object.FindObjectOfType<BomberController>()) != null);
		// Its way to the first target passes beside the barrel.
		Transform barrel = GameObject.Find("Barrel").transform;
		Survive(() => Vector3.Distance(bomber.transform.position, barrel.position) < 3);
		ShootOnce(barrel);
		Assert.Equal("flying_back_death", bomber.GetComponent<Animator>().StateName);
		Assert.Equal(0, bomber.scriptEnemyInfo.hpBar.localScale.x);
	}

	[Fact]
	public void BossArrivesWithTenfoldHPAndEndsTheGameOnceEscaped () {
		float t0 = Begin(2);
		EnemyController boss = null;
		// Bombers are scheduled, so the boss comes 10 to 20 s in plus 30.
		float came = Survive(() => (boss = Object.FindObjectsOfType<EnemyController>().FirstOrDefault(x => x.isBoss)) != null);
		Assert.InRange(came - t0, 40, 50);
		// 100 + 10 x level_002's enemy_hp.
		Assert.Equal(500, boss.HP);
		Vector3 start = GameObject.Find("Start0").transform.position;
		float fled = Survive(() => boss.GetComponent<SteerPathFollowCompac>().Path?.Last() == start);
		Assert.InRange(fled - came, 20, 25);
		Assert.InRange(Survive(() => Time.timeScale == 0) - fled, 4.9f, 5.1f);
		Assert.Contains("GameOverMenu", Play.Screen());
		Assert.NotEqual(PlayerStatus.Die, Object.FindObjectOfType<PlayerController>().status);
	}

	[Fact]
	public void BossKilledTwiceLateInItsEscapeDiesOnceAndGivesNoGameOver () {
		Begin(2);
		EnemyController boss = null;
		Survive(() => (boss = Object.FindObjectsOfType<EnemyController>().FirstOrDefault(x => x.isBoss)) != null);
		Vector3 start = GameObject.Find("Start0").transform.position;
		float fled = Survive(() => boss.GetComponent<SteerPathFollowCompac>().Path?.Last() == start);
		// Late in its escape, so it is still there, dead, when the escape's game over falls due.
		Survive(() => Time.time > fled + 2.6f);
		// Killed by calls, as 500 HP is a long shoot: a head shot, then a shot, a blast and a nurse's heal.
		boss.HeadShot(500);
		string death = boss.GetComponent<Animator>().StateName;
		boss.Defense(20);
		boss.HeadShot(40);
		boss.DieExplosion(Vector3.zero);
		boss.RestoreHP();
		Survive(() => Time.time > fled + 6);
		Assert.Equal(1, Object.FindObjectOfType<GameController>().HeadShotNumber);
		Assert.Single(Host.PlayedClips, "Death");
		Assert.Equal(death, boss.GetComponent<Animator>().StateName);
		Assert.Equal(0, boss.HP);
		Assert.True(boss == null);
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("Menu", Play.Screen());
	}

	[Fact]
	public void EnemiesFireAWhileAtEachStopBeforeTheyDuck () {
		Begin(2);
		// When each enemy last came to a stop firing (Status 1 to 3 or 4).
		Dictionary<EnemyController, float> stop = new Dictionary<EnemyController, float>();
		Dictionary<EnemyController, int> was = new Dictionary<EnemyController, int>();
		int stops = 0;
		Survive(() => {
			foreach (EnemyController x in Object.FindObjectsOfType<EnemyController>()) {
				was.TryGetValue(x, out int before);
				if (before == 1 && (x.Status == 3 || x.Status == 4)) { stop[x] = Time.time; stops++; }
				// Down behind cover no sooner than the 2 s of fire a stop gives.
				if (x.Status == 2 && stop.ContainsKey(x)) { Assert.True(Time.time - stop[x] > 1.9f); stop.Remove(x); }
				was[x] = x.Status;
			}
			return stops >= 8;
		});
	}
}
