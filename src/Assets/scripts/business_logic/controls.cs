/*
 * Reads player input each frame and locks onto enemies under the cursor. It fires either homing
 * rockets at locked enemies or straight gun shots toward the cursor. Update works out the inputs,
 * the lock slots, the aim point, the weapon cooldowns and the weapon toggle. FixedUpdate applies
 * the smoothed aim to the ship, the main camera and the world tiling offset. Cooldowns count down
 * through Timer to exactly 0, and each gate tests for 0. Init supplies the HUD and world managers,
 * which both update loops use every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class controls : MonoBehaviour {

	public Vector3 Steer;
	public Vector3 FireInput;
	public Vector3 MouseOffset;
	public Vector3 SmoothedAim;
	public Vector3 SmoothVelocity;
	public Transform targ;
	public bool isInputDown;

	public Transform[] targLock;
	public int targTot;
	public Transform[] locFire;
	public Transform locGuns;
	public int wepActive;

	float timeTarg;
	public float timeTargMax;
	float timeRocket;
	public float timeRocketMax;
	float timeGuns;
	public float timeGunsMax;
	float timeInput;

	public Vector3 camPosInit;

	public GameObject gobRocket;
	public GameObject BulletPrefab;

	public manager_world WorldManager;
	public manager_hud HudManager;

	void Start () {
		timeTarg = timeTargMax;
		camPosInit = Camera.main.transform.position;

	}

	void Update () {

		//get inputs
		Steer = new Vector3 (Input.GetAxis ("Horizontal"), 2f + Input.GetAxis ("Vertical"), 0f);
		FireInput = new Vector3 (Input.GetAxis ("Fire1"), Input.GetAxis ("Fire2"), 0f);

		// isInputDown is set after a rocket volley, so holding Fire1 fires only one volley;
		// releasing the button clears it.
		if (FireInput.x == 0) {
			isInputDown = false;
		}

		var cursor_position = Input.mousePosition;
		var cursor_offset = cursor_position - new Vector3 (Screen.width / 2, Screen.height / 2, 0);

		var dz = 1f;
		// Cursor offset from screen centre, scaled to -1..1 per axis. For example, on a 1920-wide
		// screen, cursor x 1440 gives (1440 - 960) / 960 = 0.5.
		MouseOffset = new Vector3 (Mathf.Clamp (cursor_offset.x / (Screen.width / 2), -dz, dz), Mathf.Clamp (cursor_offset.y / (Screen.height / 2), -dz, dz), 0f);

		//target lock
		RaycastHit cast;
		var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast (ray, out cast, 250f)) {
			var go = cast.collider.gameObject;

			//enemy hit
			if (go.tag == "nme") {
				targ = go.transform;

				// A lock is added only while slots are free and the enemy is not already locked.
				// The cursor must also stay on enemies until timeTarg counts down to 0; each new
				// lock restarts that countdown.
				if (targTot < targLock.Length) { 
				
					var isOk = true;
					for (var i = 0; i < targLock.Length; i++) {
						if (targ == targLock [i]) {
							isOk = false;
							break;
						}
					}

					if (isOk) {
						if (timeTarg == 0f) {
							targLock [System.Array.FindIndex (targLock, t => t == null)] = targ;
							timeTarg = timeTargMax;
						} else {
							timeTarg = Timer (timeTarg);
						}
					}

				} //max lock 

			//no enemy hit
			} else {
				targ = null;
			}

		} // no raycast hit
		else {
			targ = null;
		}

		//check target bounds
		targTot = 0;
		for (var i = 0; i < targLock.Length; i++) {

			if (wepActive == 0) {
				if (targLock [i] != null) {

					//clear on fly-by
					if (targLock [i].position.z <= 10f || Mathf.Abs (targLock [i].position.x) > 60f) {
						targLock [i] = null;
						HudManager.Target (i, false, Vector3.zero);

					} else {
						HudManager.Target (i, true, targLock [i].position);
						targTot++;
					}

				} else {
					HudManager.Target (i, false, Vector3.zero);
				}
			} else {
				targLock [i] = null;
				HudManager.Target (i, false, Vector3.zero);
			}

		}

		// Ship position target: for example, offset x 0.5 becomes 0.5 * 1.4 * 12 = 8.4. It is
		// eased over about 0.5 s, then clamped to -9..9 in x and -4..8 in y.
		Steer = new Vector3 (MouseOffset.x * 1.4f, MouseOffset.y * 1.2f, MouseOffset.z);
		SmoothedAim = Vector3.SmoothDamp (SmoothedAim, Steer * 12f, ref SmoothVelocity, 0.5f);
		SmoothedAim = new Vector3 (Mathf.Clamp (SmoothedAim.x, -9f, 9f), Mathf.Clamp (SmoothedAim.y, -4f, 8f), SmoothedAim.z);
			
		//bullet aim vector
		var sx = new Vector3(cursor_position.x, cursor_position.y, 60f);
		var dest = Camera.main.ScreenToWorldPoint(sx);
		if (targ != null && Vector3.Distance(transform.position, cast.point) > 16f) {
			dest = cast.point;
		}

		//reticle
		HudManager.Aim(MouseOffset);

		//fire weapon rockets :: {0}
		if (wepActive == 0) {
			if (timeRocket == 0f) {
				if (FireInput.x > 0f && !isInputDown) {
					// A volley fires one rocket per locked slot from the matching locFire point.
					// It then clears every lock and restarts the lock and rocket cooldowns.
					for (int i = 0; i < targLock.Length; i++) {
						if(targLock[i] != null) {
							Rocket (i, targLock[i]);
							targLock [i] = null;
						}
					}
					targTot = 0;
					timeTarg = timeTargMax;
					timeRocket = timeRocketMax;
					isInputDown = true;
				}
			} else {
				timeRocket = Timer (timeRocket);
			}
		}
		//fire weapon guns :: {1}
		else {
			if (timeGuns == 0f) {
				if (FireInput.x > 0f) {
					Guns (dest);
					timeGuns = timeGunsMax;
				}
			} else {
				timeGuns = Timer (timeGuns);
			}
		}

		//change weapons active and menu
		if (timeInput == 0f) {
			if (FireInput.y > 0f) {
				if (wepActive == 0) {
					wepActive = 1;
				} else {
					wepActive = 0;
				}
				HudManager.ChangeWeapon (wepActive);
				timeInput = 0.5f;
			}

			if (Input.GetKey (KeyCode.Escape) == true) {
				HudManager.PauseGame ();
				timeInput = 0.5f;
			}

		} else {
			timeInput = Mathf.Clamp(timeInput - Time.deltaTime, 0f, 9999f);
		}

	}


	void FixedUpdate() {
		transform.localPosition = SmoothedAim;
		// At full right (x = 1) the ship yaws 40 degrees and rolls -70 degrees, and the camera
		// rolls -30 degrees.
		transform.eulerAngles = new Vector3 (MouseOffset.y * -20f, MouseOffset.x * 40f, MouseOffset.x * -70f);

		Camera.main.transform.eulerAngles = new Vector3(4f + MouseOffset.y * -20f, 0f, MouseOffset.x * -30f);

		// Maps offset x from -1..1 onto 0..1 for the world tiling.
		WorldManager.tileOffset = new Vector3 ((MouseOffset.x + 1f) * 0.5f, 0f, 0f);
	}

	void OnCollisionEnter(Collision col) {
		// Hitting a hazard costs the player 1 hp and deals 999 to the hazard.
		if (col.collider.tag == "hazard") {
			GetComponent<health> ().Hit (1);
			col.gameObject.GetComponent<health> ().Hit (999);
		}
	}


	public void Rocket(int pt, Transform t) {
		var p = Instantiate (gobRocket, locFire [pt]);
		// The shot is created at the fire point, then moved under the ship's parent, so it no
		// longer follows the ship's movement.
		p.transform.parent = transform.parent;
		p.GetComponent<Projectile> ().Init (true, t, Vector3.zero, 0f);
	}

	public void Guns(Vector3 dest) {
		var p = Instantiate (BulletPrefab, locGuns);
		p.transform.parent = transform.parent;
		p.GetComponent<Projectile> ().Init (true, null, dest, 0f);
	}

	public void Init(GameObject man) {
		HudManager = GameObject.Find ("hud").GetComponent<manager_hud> ();
		WorldManager = man.GetComponent<manager_world> ();

		HudManager.ShowPlayerHealth (GetComponent<health> ().hpMax, targLock.Length);
	}

	/// <summary>
	/// Clamps at 0 rather than going negative, so the callers' equality tests against 0 succeed.
	/// </summary>
	public float Timer(float val) {
		val -= Time.deltaTime;
		if(val < 0f) {
			val = 0f;
		}
		return val;
	}

}
