using UnityEngine;

// Test helpers: a start into a chosen mission, and the reticle dragged onto a point as a person would.
public static class Mission {

	// Starts the game with the saved data as it is, then the mission's map, the mission and play: loading is up.
	public static void Choose (int level) {
		Play.Start();
		Play.Click("Map" + (level / 100 + 1));
		Play.Click("Mission" + level.ToString("000"));
		Play.Click("BtnPlay");
	}

	// Drags the camera until the screen centre's ray passes through the point; false if it can't get there.
	public static bool AimAt (Vector3 point) {
		Transform cam = Camera.main.transform;
		PlayerStatus status = Object.FindObjectOfType<PlayerController>().status;
		// A drag turns the camera 0.05 degrees a unit in cover, 0.02 while aiming.
		float speed = status == PlayerStatus.LoFire || status == PlayerStatus.HiFire ? 0.02f : 0.05f;
		for (int i = 0; i < 8; i++) {
			Vector3 v = Quaternion.Inverse(cam.rotation) * (point - cam.position);
			if (Mathf.Abs(v.x) < 0.02f * v.z && Mathf.Abs(v.y) < 0.02f * v.z) return true;
			Play.Drag(Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg / speed, Mathf.Atan2(v.y, v.z) * Mathf.Rad2Deg / speed);
		}
		return false;
	}
}
