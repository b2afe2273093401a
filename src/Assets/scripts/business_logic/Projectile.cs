/*
 * Moves a spawned shot every physics step, either straight at a fixed speed or steering toward a
 * target transform, and on collision damages the struck object through its health component and
 * spawns an impact effect. Init has to run after spawning: it sets the collision layer and scales
 * velMax by skill. It also chooses homing or straight flight and sets the lifetime.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

	public int id;
	public int Damage;
	public float life;

	public Vector3 AimPoint;
	public Transform targ;

	public Vector3 posInit;
	public Vector3 posEnd;
	float vel;

	public float velMax;
	public float Progress;

	public Rigidbody Body;
	public GameObject fxImpact;

	void Start () {
		
	}

	void Update () {
		
	}

	void FixedUpdate() {

		//homing
		if (targ != null) {

			posEnd = targ.transform.position;

			// Progress grows by only 0.015 per second, so the aim point moves slowly from one unit
			// ahead of the shot toward the target, and the turn tightens over time.
			Progress += (0.015f * Time.deltaTime);

			if (Progress < 1f) {
				AimPoint = Vector3.Lerp (transform.position + transform.forward, posEnd, Mathf.Clamp01 (Progress));
			}

			transform.LookAt (AimPoint);
		
			// Homing shots start at zero speed and gain 1 unit per step per second until velMax;
			// straight shots get velMax at once in Init.
			if (vel < velMax) {
				vel += 1f * Time.deltaTime;
			}
		}

		transform.Translate (0f, 0f, vel);
	}

	void OnCollisionEnter(Collision col) {
		if (targ == null) {
			var go = col.collider.gameObject;
			go.GetComponent<health> ().Hit (Damage);
			var fxi = Instantiate (fxImpact);
			fxi.transform.position = col.contacts [0].point;
			Kill ();
		} else if (col.transform == targ) {
			var go = col.collider.gameObject;
			go.GetComponent<health> ().Hit (Damage);
			var fxi = Instantiate (fxImpact);
			fxi.transform.position = col.contacts [0].point;
			Kill ();
		}
	}

	public void Kill() {
		Destroy (gameObject);
	}

	public void Init(bool fromPlayer, Transform t, Vector3 dest, float skill) {

		if (fromPlayer) {
			gameObject.layer = 8;
		} else {
			gameObject.layer = 9;
		}

		posInit = transform.position;

		// Skill 0 keeps velMax, 0.5 multiplies it by 1.25, and 1 multiplies it by 1.5.
		velMax *= Mathf.Lerp (1f, 1.5f, skill);

		if (t != null) {
			targ = t;
			Destroy (gameObject, 5f);
		} else {
			vel = velMax;
			transform.LookAt (dest);
			Destroy (gameObject, life);
		}

	}

}
