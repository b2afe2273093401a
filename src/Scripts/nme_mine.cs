/*
 * On its first Update records its position and picks a random end point, then eases there and
 * calls Kill.
 */
using UnityEngine;
using UnityEngine.UI;

public class nme_mine : MonoBehaviour {

	//Move path
	bool isInit;
	public float posTimer;
	public Vector3 posStart;
	public Vector3 posEnd;
	public AnimationCurve anim;

	void Start () {
	
	}

	void Update () {

		if (!isInit) {
			posStart = transform.position;

			posEnd = new Vector3(posStart.x * 0.1f, posStart.y + Random.Range(-1f, 5f), -10);
			isInit = true;
		}

		// 0.35 per second takes about 2.9 seconds.
		posTimer += 0.35f * Time.deltaTime;
		transform.position = Vector3.Lerp (posStart, posEnd, anim.Evaluate(posTimer));

		if (posTimer >= 1f) {
			GetComponent<health> ().Kill ();
		}
	}
}
