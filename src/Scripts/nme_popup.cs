/*
 * Runs an enemy through timed stages: fly in from posStart to posHold over 1 second, hold for 2
 * seconds in stages 1 and 2, fly out to posEnd over 1 second, then Kill once stage exceeds
 * stageMax. Each stage's path and length are set on the frame after the previous one ends, and
 * Move interpolates by the elapsed fraction of the stage timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class nme_popup : MonoBehaviour {

	public bool isInit;

	public int stage;
	public int stageMax;
	public float timerStage;
	public float timerStageMax;

	//Pos
	public Vector3 posStart;
	public Vector3 posHold;
	public Vector3 posEnd;

	//Path
	public Vector3 pathStart;
	public Vector3 pathEnd;
	public float pathTime;

	void Start () {
	
	}

	void Update () {
		if (!isInit) {
			if (stage == 0) {
				pathStart = posStart;
				pathEnd = posHold;
				timerStageMax = 1;
			} 
			else if (stage == 1) {
				pathStart = posHold;
				pathEnd = posHold;
				timerStageMax = 2;
			}
			else if (stage == 2) {
				pathStart = posHold;
				pathEnd = posHold;
				timerStageMax = 2;
			}
			else if (stage == 3) {
				pathStart = posHold;
				pathEnd = posEnd;
				timerStageMax = 1;
			}

			timerStage = timerStageMax;
			isInit = true;
		}

		Move ();

		//Curve life time
		if (timerStage > 0) {
			timerStage -= Time.deltaTime;

			if (timerStage <= 0) {
				stage++;

				pathTime = 0;
				isInit = false;
			}
		}

		//kill when curve over
		if (stage > stageMax) {
			GetComponent<health> ().Kill ();
		}
	}



		//Move seg according to path
		public void Move() {
			// With 0.25 seconds left of 1, the object is 0.75 of the way along.
			transform.position = Vector3.Lerp (pathStart, pathEnd, 1 - (timerStage / timerStageMax));
		}

		public void Init(Vector3 pStart, Vector3 pHold, Vector3 pEnd) {
			// Init scales the unit inputs into world space; the hold depth is always 15.
			posStart = new Vector3 (40 * pStart.x, 40 * pStart.y, 5 * pStart.z);
			posHold = new Vector3 (20 * pHold.x, 10 * pHold.y, 15);
			posEnd = new Vector3 (40 * pEnd.x, 40 * pEnd.y, 15 * pEnd.z);

			transform.position = posStart;
		}

}
