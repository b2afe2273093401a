/*
 * Sweeps a miniboss between mirrored x positions along the anim curve, banking by the bank curve
 * and spawning gobAttack whenever its attack countdown reaches zero. Once timerLife has run out
 * and a sweep ends, it flies to (0, 80, 10) while pitching to -120 degrees, then calls Kill. The
 * actual position SmoothDamps toward the computed target.
 */
using UnityEngine;
using UnityEngine.UI;

public class nme_miniboss_1 : MonoBehaviour {
	
	bool isFinished;
	public float timerLife;
	float timerAttack;
	public float timerAttackMax;	//Length of attack countdown

	Vector3 rotStart;
	Vector3 rotEnd;
	float rotTimer;

	//Move path
	public Vector3 posIntro;
	public Vector3 posStart;
	public Vector3 posEnd;
	Vector3 pos;
	Vector3 pvx;
	public float posTimer;
	public AnimationCurve anim;
	public AnimationCurve bank;

	//Weapon
	public GameObject gobAttack;
	
	void Start () {
		Init ();
	}

	void Update () {

		if (!isFinished) {
			//Subtract from life
			if (timerLife > 0) {
				timerLife -= Time.deltaTime;
			}

			if (posTimer < 1) {
				//Perform path
				posTimer += 0.25f * Time.deltaTime;
				pos = Vector3.Lerp (posStart, posEnd, anim.Evaluate(posTimer));
				rotTimer = bank.Evaluate(posTimer);


				//Shoot if not finished
				if (timerAttack == 0) {
					Attack ();
				} else {
					timerAttack = Mathf.Clamp (timerAttack -= Time.deltaTime, 0, 999);
				}


				//Move back and removed when life done
			} else if (timerLife <= 0) {
				posStart = posEnd;
				posEnd = new Vector3 (0, 80, 10);
				posTimer = 0;
				rotTimer = 0;

				isFinished = true;
				rotStart = transform.eulerAngles;
				rotEnd = new Vector3(-120,0,0);

			}
			else {
				posTimer = 0;
				posStart = posEnd;
				// The next sweep mirrors x, picks a random height and keeps z.
				posEnd = new Vector3 (posStart.x * -1, Random.Range (-4f, 8f), posStart.z);
				rotStart = transform.eulerAngles;
				// Rolls 40 degrees against the direction of travel, blended in by the bank curve.
				rotEnd = new Vector3 (0, 0, -40 * Mathf.Sign (posEnd.x));
			}
		} else {
			if (posTimer < 1) {
				// The exit path is linear and takes about 2.9 seconds.
				posTimer += 0.35f * Time.deltaTime;
				rotTimer = posTimer;
				pos = Vector3.Lerp (posStart, posEnd, posTimer);
			} else {
				GetComponent<health> ().Kill ();
			}
		}

		transform.localPosition = Vector3.SmoothDamp(transform.localPosition, pos, ref pvx, 0.5f);
		transform.rotation = Quaternion.Lerp (Quaternion.Euler(rotStart), Quaternion.Euler(rotEnd), rotTimer);
	}

	public void Attack () {
		GameObject temp = Instantiate (gobAttack);
		// Spawns one unit toward -z, then reparents to the boss's parent so it moves
		// independently.
		temp.transform.position = transform.position + new Vector3 (0, 0, -1);
		temp.transform.parent = transform.parent;
		timerAttack = timerAttackMax;
	}

	public void Init() {
		posStart = transform.localPosition;
		posEnd = new Vector3 (20 * 2, 0, 65);

		//Atack
		timerAttack = timerAttackMax;
	}


}
