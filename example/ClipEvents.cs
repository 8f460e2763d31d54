using UnityEngine;

// Does the animation clips' part: no clip plays here, so this sends the events their keys would send.
public class ClipEvents : MonoBehaviour {
	EnemyController enemy;
	Animator ani;
	string state;
	float lastTime;
	int events;

	void Start () {
		enemy = GetComponent<EnemyController>();
		ani = GetComponent<Animator>();
	}

	void Update () {
		float t = ani.StateTime;
		// A new play of a state starts its clip over.
		if (ani.StateName != state || t < lastTime) {
			state = ani.StateName;
			events = 0;
		}
		lastTime = t;
		if (state == "Rifle_Crouch2Idle_To_Throw" || state == "Rifle_Grenade_Throw_Single") {
			// The grenade comes to hand at 0.5 s and leaves it at 1 s.
			if (events == 0 && t >= 0.5f) enemy.InitGrenade();
			else if (events == 1 && t >= 1f) enemy.ThrowGrenadeToTarget();
			else return;
			events++;
		} else if ((enemy.Status == 3 || enemy.Status == 4) && t >= 0.2f * (events + 1)) {
			// A firing clip shoots every 0.2 s.
			enemy.Fire();
			events++;
		}
	}
}
