/*
 * Moves an enemy along a quadratic Bezier curve whose three control points Init builds from the
 * spawn position, after an optional delay that pathIntro counts down. Each frame Update advances
 * pathTime at a speed eased by animActive, places the object on the curve and turns it toward a
 * point a little further along. Once pathTime passes attackRange it calls Shoot, which clears
 * canAttack, so each enemy gets a single firing roll. Passing the curve end calls Kill on the
 * health component. The box collider grows from its starting size toward 1.5 times its x size as
 * local z rises from 0 to 80.
 */
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour {
	public Vector3[] pathPos;
	public float pathTime;
	public float pathSpd;
	public float pathIntro;
	public bool canAttack;

	public Vector3 dir;
	public Vector3 Velocity;
	public float Speed;

	public float aggro;
	public float attackRange;

	public float diff;

	public AnimationCurve EaseInOut;
	public AnimationCurve EaseIn;
	public AnimationCurve EaseOut;
	public AnimationCurve animActive;

	public BoxCollider col;
	public Vector3 colMin;
	public Vector3 colMax;

	public GameObject Player;

	public Transform[] locFire;
	public GameObject gobRocket;
	
	void Start () {
		colMin = col.size;
		float s = colMin.x * 1.5f;
		colMax = new Vector3 (s, s, s);
	}

	void Update () {
		if (pathIntro == 0) {
			//Advance along path
			if (pathTime < 1) {
				// Speed blends from a quarter of pathSpd to full pathSpd by animActive; with
				// pathSpd 0.4 and a curve value of 0.5 it is 0.1 + 0.5 * 0.3 = 0.25 per second.
				pathTime += Mathf.Lerp (pathSpd * 0.25f, pathSpd, animActive.Evaluate (pathTime)) * Time.deltaTime;

				//Kill when hit curve end
				if (pathTime > 1) {
					GetComponent<health> ().Kill ();
				}
			}

			//Move along path
			Vector3 pos = MovePath (pathTime);
			// The point ahead is in local space, so the object is briefly placed there to read its
			// world position for LookAt, then moved back.
			Vector3 ahead = MovePath (pathTime + 0.01f);
			transform.localPosition = ahead;
			Vector3 aheadWorld = transform.position;
			transform.localPosition = pos;
			transform.LookAt (aheadWorld);
			transform.Rotate (0, 0, pathPos [2].x * -0.9f * Mathf.Sign(pathPos[2].z));

			//Attack once past attack range
			if (canAttack) {
				if (pathTime > attackRange) {
					Shoot ();
				}
			}

		} else {
			// The clamp stops the countdown at exactly 0, which is the value the path branch tests
			// for.
			pathIntro = Mathf.Clamp (pathIntro -= Time.deltaTime, 0, 999);
		}

		// Local z 40 gives 0.5, so the collider is halfway between colMin and colMax.
		float z = transform.localPosition.z / 80;
		col.size = Vector3.Lerp (colMin, colMax, Mathf.Clamp01(z));

	}

	public void Init(GameObject p, float ag, Vector3 posInit, float sideEnd) {

		pathPos = new Vector3[3];

		// Only a spawn z of exactly 80 or below 10 sets a path; any other z leaves all three
		// points at their zero default.
		if (posInit.z == 80) {
			pathPos [0] = posInit;
			// The middle point moves 4 units further from the centre on x, e.g. x 10 becomes 14
			// and x -10 becomes -14.
			pathPos[1] = new Vector3(pathPos[0].x + (-4 * Mathf.Sign(posInit.x * -1)), pathPos[0].y + Random.Range(-8f, 8f), 40);

			// The integer Random.Range returns -5 to 4, so for a positive start x the end x is one
			// of 20, 16 … -16.
			float eX = Random.Range(-5,5) * (Mathf.Sign(posInit.x * -1) * 4);
			float eY = Random.Range (-5f, 5f);

			pathPos [2] = new Vector3 (eX, eY, -10);

			animActive = EaseIn;
			pathSpd = 0.4f;

		} else if (posInit.z < 10) {
			pathPos [0] = new Vector3 (posInit.x * -1, posInit.y, posInit.z);
			pathPos [1] = new Vector3 (pathPos [0].x * -3, pathPos [0].y * -1, 25);
			// The end point lies 90 units to the side opposite the start x, with an integer height
			// from 20 to 39.
			pathPos[2] = new Vector3(Mathf.Sign(posInit.x) * -90, Random.Range(20,40), 50);
			animActive = EaseInOut;
			pathSpd = 0.6f;
			canAttack = false;
		}

		transform.localPosition = pathPos [0];
		aggro = ag;
		diff = 1;
		// diff is 1 here, so attackRange falls between 0.4 and 0.5.
		attackRange = Random.Range (0.4f, Mathf.Lerp (0.4f, 0.5f, diff));
		Player = p;
	}

	public void Shoot() {
		if (Random.value < aggro) {
			if (Player != null) {
				float s = 1f;
				// One offset is shared by every rocket in this volley.
				Vector3 rand = new Vector3 (Random.Range (-s, s), Random.Range (-s, s), 0);

				//Fire from each launcher at target pos
				for (int i = 0; i < locFire.Length; i++) {
					GameObject tempBul = Instantiate (gobRocket, locFire [i]);
					// Reparenting to the enemy's parent keeps rockets from following the enemy
					// after launch.
					tempBul.transform.parent = transform.parent;
					tempBul.GetComponent<Projectile> ().Init (false, null, Player.transform.position + rand, diff);
				}
			}
		}

		canAttack = false;
	}

	public Vector3 MovePath(float t){
		t = Mathf.Clamp01 (t);
		float oneMinusT = 1f - t;
		// At t 0.5 this gives 0.25 * P0 + 0.5 * P1 + 0.25 * P2.
		return Mathf.Pow (oneMinusT, 2) * pathPos [0] + 2 * oneMinusT * t * pathPos [1] + t * t * pathPos [2];
	}

}
