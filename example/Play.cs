using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The host's part: starts the game, runs frames of 1/30 s and gives the game a person's input.
public static class Play {

	public static void Start () {
		Host.Reset();
		// The same commands play the same game.
		UnityEngine.Random.InitState(1);
		Scenes.Register();
		Application.LoadLevel(0);
		// Scene 0's GameMaster opens home.
		Wait(0.1f);
	}

	// Runs at least one frame.
	public static void Wait (float seconds) {
		for (int i = Mathf.Max(1, Mathf.RoundToInt(seconds * 30)); i > 0; i--) Host.Frame(1 / 30f);
	}

	// Calls the handlers of the shown button of that name, as a tap on it would.
	public static void Click (string name) {
		Button b = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.name == name);
		if (b == null) throw new ArgumentException("no button " + name + " on the screen");
		if (!b.interactable) throw new ArgumentException(name + " is locked");
		b.onClick.Invoke();
	}

	// The fire button's pointer down and up.
	public static void Hold () {
		FireButton().OnHoldFire();
	}

	public static void Release () {
		FireButton().EndHoldFire();
	}

	static InputController FireButton () {
		InputController input = UnityEngine.Object.FindObjectOfType<InputController>();
		if (input == null) throw new InvalidOperationException("no fire button on the screen");
		return input;
	}

	// A mouse drag for one frame.
	public static void Drag (float dx, float dy) {
		Input.SetMouse(true, dx, dy);
		Host.Frame(1 / 30f);
		Input.SetMouse(false, 0, 0);
	}

	// One finger on a phone: a frame with no touches frees InputController's finger slots first.
	public static void Touch (float dx, float dy) {
		RuntimePlatform platform = Application.platform;
		Application.platform = RuntimePlatform.Android;
		Input.SetTouches();
		Host.Frame(1 / 30f);
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended }) {
			Input.SetTouches(new UnityEngine.Touch { phase = phase, deltaPosition = phase == TouchPhase.Moved ? new Vector2(dx, dy) : new Vector2(0, 0) });
			Host.Frame(1 / 30f);
		}
		Input.SetTouches();
		Application.platform = platform;
	}

	// The shown texts as "name: text", the images by sprite or fill, then the shown panels, marks and stars.
	public static string Screen () {
		StringBuilder s = new StringBuilder();
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) s.Append(t.name + ": " + t.text + "\n");
		foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>()) {
			s.Append(i.name + ": " + (i.sprite != null ? i.sprite.name : i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)) + "\n");
		}
		string[] ends = { "Menu", "Panel", "UI", "Lock", "Selected" };
		var shown = UnityEngine.Object.FindObjectsOfType<RectTransform>().Select(r => r.name).Where(n => n.Contains("Star") || ends.Any(n.EndsWith));
		return s.Append("shown: " + string.Join(" ", shown)).ToString();
	}
}
