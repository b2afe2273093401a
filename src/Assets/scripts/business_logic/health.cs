/*
 * Tracks hit points for the player and enemies. Damage is skipped during invulnerability. At zero
 * hp it spawns four explosions and destroys the object. It reports enemy score or player death to
 * manager_game on the "managers" object.
 */
using UnityEngine;

public class health : MonoBehaviour {

	public bool IsPlayer;

	public int CurrentHp;
	public int hpMax;
	public int hitsTaken;
	public float timerInvuln;

	public int score;

	public GameObject gobExplo;

	void Start () {
		CurrentHp = hpMax;
	}

	void FixedUpdate () {
		if (timerInvuln > 0f) {
			timerInvuln -= Time.deltaTime;
		}
	}

	public void Hit(int dam) {
		if (timerInvuln <= 0f) {
			CurrentHp -= dam;
			hitsTaken++;

			if (IsPlayer) {
				// Only the player gets one second of invulnerability after each hit that counts.
				timerInvuln = 1f;
				GameObject.Find ("managers").GetComponent<manager_game> ().AddDamage (CurrentHp);
			}
		}

		if (CurrentHp <= 0) {
			
			for (var i = 0; i < 4; i++) {
				GameObject obj = Instantiate (gobExplo);
				obj.transform.position = transform.position;
			}

			Kill ();

			if (!IsPlayer) {
				GameObject.Find ("managers").GetComponent<manager_game> ().AddScore (score);
			}
		}

	}

	public void Kill() {
		if (IsPlayer) {
			GameObject.Find ("managers").GetComponent<manager_game> ().Death ();
		}
		Destroy (gameObject);
	}

}
