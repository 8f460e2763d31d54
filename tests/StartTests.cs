/*
 * Checks how a mission starts and is controlled. The tests cover the player, enemies and HUD
 * counts set up from the level data; a map whose bomber positions carry no tag; the loading
 * screen's progress; camera turning by mouse drag and by tracked touches, and the reticle over an
 * enemy; and the pause, settings, exit and play-again flow. Time only moves through Play.Wait or
 * Host.Frame, so each step and check happens at a known moment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests {

	[Fact]
	public void MissionIsSetUpFromTheLevelData () {
		PlayerPrefs.DeleteAll();
		// Items in use are saved as id:count pairs separated by commas. 401:2 and 402:3 become the
		// restore-HP and grenade counts checked below.
		EncryptedPlayerPrefs.SetString("list_user_item_in_use", "201:1,401:2,402:3");
		Mission.Choose(1);
		Play.Wait(3);
		Assert.Equal("Map1", Application.loadedLevelName);
		PlayerController player = Object.FindObjectOfType<PlayerController>();
		Assert.Equal(GameObject.Find("Hi1").transform.position, player.transform.position);
		Assert.Equal(PlayerStatus.HiCoverRight, player.status);
		// Attack positions are grouped in rows 0, 1 and 2, each with 3 places.
		Assert.Equal(new[] { 0, 1, 2 }, GameController.ListEnemyAttackPos.Keys.OrderBy(k => k));
		Assert.All(GameController.ListEnemyAttackPos.Values, row => Assert.Equal(3, row.Count));
		// level_001: 3 enemies, 2 on the map at once, hp 100 + 20.
		Play.Wait(10);
		EnemyController[] enemies = Object.FindObjectsOfType<EnemyController>();
		// Only 2 of the 3 enemies are on the map at once.
		Assert.Equal(2, enemies.Length);
		Assert.All(enemies, e => Assert.Equal(120, e.HP));
		string screen = Play.Screen();
		Assert.Contains("TxtCurrBulletNum: 25\n", screen);
		Assert.Contains("TxtMaxBulletNum: /25\n", screen);
		Assert.Contains("TxtNumberItemGrenade: 3\n", screen);
		Assert.Contains("TxtNumberItemRestoreHP: 2\n", screen);
	}

	[Fact]
	public void AMapWithNoBomberPositionsIsSetUpWithNoBoss () {
		PlayerPrefs.DeleteAll();
		Mission.Choose(1);
		// Map1 with nothing tagged for bombers; level_001 has no boss.
		Host.RegisterScene(3, "Map1", () => {
			Scenes.BuildMap();
			GameObject.Find("ListBomberPos").tag = "Untagged";
			GameObject.Find("BomberStartPos").tag = "Untagged";
		});
		Play.Wait(3);
		Assert.Equal("Map1", Application.loadedLevelName);
		Assert.NotEmpty(Object.FindObjectsOfType<EnemyController>());
		Assert.DoesNotContain(Object.FindObjectsOfType<EnemyController>(), e => e.isBoss);
	}

	[Fact]
	public void LoadingScreenShowsItsProgressThenTheMap () {
		PlayerPrefs.DeleteAll();
		Mission.Choose(1);
		Play.Wait(1 / 30f);
		Assert.Equal("Loading", Application.loadedLevelName);
		List<int> shown = new List<int>();
		for (int i = 0; i < 60; i++) {
			// The percentage is the second piece of the text when it is split at spaces and '%'.
			shown.Add(int.Parse(GameObject.Find("TextLoading").GetComponent<Text>().text.Split(' ', '%')[1]));
			Play.Wait(1 / 30f);
		}
		// Nothing shows before the map begins to load.
		Assert.Equal(0, shown[0]);
		Assert.Equal(shown.OrderBy(p => p), shown);
		// Over 60 frames of 1/30 s, about 2 s, progress never goes down and ends at 100.
		Assert.Equal(100, shown.Last());
		Assert.Equal("Map1", Application.loadedLevelName);
		// The loading screen goes a moment later.
		Play.Wait(1.5f);
		Assert.Null(GameObject.Find("TextLoading"));
		Assert.NotNull(Object.FindObjectOfType<PlayerController>());
	}

	[Fact]
	public void DragTurnsTheCameraAndTheReticleTurnsRedOverAnEnemy () {
		PlayerPrefs.DeleteAll();
		Mission.Choose(1);
		Play.Wait(10);
		Transform cam = Camera.main.transform;
		Vector3 before = cam.forward;
		Play.Drag(200, 0);
		// Dragging right turns the camera to the right.
		Assert.True(cam.forward.x > before.x + 0.1f);
		before = cam.forward;
		Play.Touch(-1000, 0);
		Assert.True(cam.forward.x < before.x - 0.1f);
		before = cam.forward;
		Play.Touch(0, 1250);
		Assert.True(Vector3.Angle(cam.forward, before) > 5);

		// A finger rests on a button, a second turns the camera and a third comes: the second is
		// followed by its fingerId as the others lift, and turns the camera again once it is alone.
		Application.platform = RuntimePlatform.Android;
		Touches();
		// Finger 0 begins over a UI object, so it counts as a button press and does not turn the
		// camera.
		EventSystem.current.isPointerOverGameObject = true;
		Touches(Finger(0, TouchPhase.Began));
		EventSystem.current.isPointerOverGameObject = false;
		Touches(Finger(0, TouchPhase.Moved), Finger(1, TouchPhase.Began));
		Touches(Finger(0, TouchPhase.Moved), Finger(1, TouchPhase.Moved), Finger(2, TouchPhase.Began));
		Touches(Finger(0, TouchPhase.Ended), Finger(1, TouchPhase.Moved), Finger(2, TouchPhase.Moved));
		Touches(Finger(1, TouchPhase.Moved), Finger(2, TouchPhase.Ended));
		before = cam.forward;
		// Once finger 1 is the only touch, a horizontal delta of 1000 turns the camera right.
		Touches(Finger(1, TouchPhase.Moved, 1000));
		Assert.True(cam.forward.x > before.x + 0.1f);
		Touches();
		Application.platform = RuntimePlatform.WindowsEditor;

		// Drags the reticle onto an enemy at its attack position.
		InputController input = Object.FindObjectOfType<InputController>();
		EnemyController enemy = Object.FindObjectsOfType<EnemyController>().First(e => e.Status >= 2 && e.Status <= 4);
		// The enemy's info stays hidden until the reticle is on it.
		Assert.False(enemy.scriptEnemyInfo.gameObject.activeSelf);
		Assert.True(Mission.AimAt(enemy.transform.position + Vector3.up));
		Play.Wait(1 / 30f);
		Assert.Same(input.textTargetFocusRed, input.targetPoint.sprite);
		Assert.True(enemy.scriptEnemyInfo.gameObject.activeSelf);
		Assert.Contains("Reticle: TargetFocusRed\n", Play.Screen());
	}

	/// <summary>
	/// Builds a touch with only a horizontal delta.
	/// </summary>
	static Touch Finger (int fingerId, TouchPhase phase, float dx = 0) {
		return new Touch { fingerId = fingerId, phase = phase, deltaPosition = new Vector2(dx, 0) };
	}

	/// <summary>
	/// Sets the touches and runs one 1/30 s frame. An empty call lifts every finger.
	/// </summary>
	static void Touches (params Touch[] touches) {
		Input.SetTouches(touches);
		Host.Frame(1 / 30f);
	}

	[Fact]
	public void PauseResumeSettingsExitToHomeAndPlayAgain () {
		PlayerPrefs.DeleteAll();
		Mission.Choose(1);
		Play.Wait(3);
		Play.Click("BtnPause");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("PauseMenu", Play.Screen());
		// Paused, nothing moves.
		Transform enemy = Object.FindObjectOfType<EnemyController>().transform;
		Vector3 at = enemy.position;
		Play.Wait(1);
		// Paused at time scale 0, the enemy stays put for a full second.
		Assert.Equal(at, enemy.position);
		Play.Click("BtnResume");
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("PauseMenu", Play.Screen());
		Play.Wait(1);
		Assert.NotEqual(at, enemy.position);

		Play.Click("BtnPause");
		Play.Click("BtnSettingPause");
		Assert.EndsWith("shown: SettingMenu", Play.Screen());
		Play.Click("BtnCloseSetting");
		Assert.EndsWith("shown: PauseMenu", Play.Screen());
		Play.Click("BtnExit");
		Assert.Equal(1, Application.loadedLevel);
		// Leaving for home sets the time scale back to 1.
		Assert.Equal(1, Time.timeScale);
		Play.Wait(0.1f);
		Assert.Contains("UserCoin: 0\n", Play.Screen());

		// The mission stays chosen; a lost game plays it again from its menu.
		Play.Click("BtnPlay");
		Play.Wait(3);
		Assert.Equal("Map1", Application.loadedLevelName);
		PlayerController player = Object.FindObjectOfType<PlayerController>();
		// Takes all remaining HP.
		player.Defense(player.HP);
		Play.Wait(2.5f);
		Assert.Contains("GameOverMenu", Play.Screen());
		Play.Click("BtnPlayAgain");
		// Play again goes through scene 2 before Map1, as a start from home does through the
		// loading screen.
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		Play.Wait(3);
		Assert.Equal("Map1", Application.loadedLevelName);
		player = Object.FindObjectOfType<PlayerController>();
		Assert.Equal(player.MaxHP, player.HP);
		// A fresh start has full HP and shows no menu.
		Assert.DoesNotContain("Menu", Play.Screen());
	}
}
