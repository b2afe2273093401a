/*
 * A string state machine runs the game: Update sends each frame to one handler, and each handler
 * does its one-time setup behind isInit. "change" builds the next world and a random group plan,
 * then moves to "attack". In "attack", enemy groups spawn on timers until StageTimer expires and
 * returns to "change". After subStageMax substages a miniboss fight runs. Once stage reaches
 * stageMax the "boss" state calls Win. The player is spawned on the first StageTimer call. Health
 * reports back through AddScore, AddDamage and Death.
 */
using UnityEngine;

public class manager_game : MonoBehaviour {

	public string gameState;
	public bool isInit;
	public bool isAlive;

	//stage
	public int stage;
	public int stageMax;
	public int subStage;
	public int subStageMax;

	public float stageAggro;

	public float timerStage;
	public float timerStageMax;

	//group locals
	public float timerSpawn;
	public float timerSpawnMax;
	public float timerGroup;
	public float timerGroupMax;
	public float timerStageChange;
	public float timerStageChangeMax;

	public int totSpawn;
	public int totGroup;
	public float delaySpawn;
	public Vector3[] pattern;

	public int groupActive;
	public int[] groupId;

	public int miniId;
	public int bossId;

	public float env;

	public int statScore;
	public int statDistance;
	public int statKillsRocket;
	public int statKillsGuns;
	public int statKillsCombo;
	public int statDamage;

	public float sideStart;
	public float sideEnd;

	public manager_hud HudManager;

	public GameObject Player;
	public GameObject boss;

	public GameObject[] PlayerPrefabs;
	public GameObject[] EnemyPrefabs;
	public GameObject[] gobMini;
	public GameObject[] gobBoss;

	public Transform root;

	void Start () {
		
	}

	// Update is called once per frame
	void Update () {

		switch (gameState) {
		case "intro":
			stIntro ();
			break;

		case "attack":
			stAttack ();
			break;

		case "change":
			stChange ();
			break;

		case "fuel":
			stFuel ();
			break;

		case "miniboss":
			stMiniBoss ();
			break;

		case "boss":
			stBoss ();
			break;

		case "complete":
			stComplete ();
			break;

		case "dead":
			stDead ();
			break;

		}
	}

	public void stIntro() {
		if (!isInit) {
			isInit = true;
		}
	}

	public void stAttack() {
		if (!isInit) {
			InitGroup ();
			isInit = true;
		}

		// InitGroup always sets totGroup to 1. Each group therefore waits timerGroup, spawns
		// totSpawn enemies timerSpawn apart, and then drops totGroup to 0, so the next frame
		// starts the next groupId entry.
		if (totGroup > 0) {

			if (timerGroup == 0f) {
				if (totSpawn > 0) {

					if (timerSpawn == 0f) {
						
						var ndx = 0;

						//generic spawn
						var nm = Instantiate (EnemyPrefabs[ndx], root);

						if (ndx == 0) {
							// totSpawn counts down from pattern.Length, so spawn positions are
							// used from the last entry to the first.
							nm.GetComponent<Enemy> ().Init (Player, stageAggro, pattern [totSpawn - 1], sideEnd);
						} else if (ndx == 1) {
							var from = new Vector3 (sideStart, -1.0f, 0f);
							var to = new Vector3 (Random.value * sideStart, Random.Range(-1f, 1f), 1f);
							var to2 = new Vector3 (sideStart, 0f, 1f);
							SwapSides ();
							nm.GetComponent<nme_popup> ().Init (from, to, to2);
						}

						timerSpawn = timerSpawnMax;
						totSpawn--;

						//advance groups
						if (totSpawn == 0) {
							totGroup--;
						}

					} else {
						timerSpawn = Mathf.Clamp (timerSpawn - Time.deltaTime, 0f, 999f);
					}

				}
			} else {
				timerGroup = Mathf.Clamp (timerGroup - Time.deltaTime, 0f, 999f);
			}

		} else {

			//start new group
			InitGroup ();

		}

		//stage's over
		StageTimer ();
	}

	public void stChange() {

		//INIT
		if (!isInit) {
			
			timerStageChange = timerStageChangeMax;

			//first stage starts almost at once
			if (stage == 0) {
				timerStageChange = 0.1f;
				subStageMax = Random.Range (3, 5);
			}

			isInit = true;
		}

		//fake delay, for next world
		if (timerStageChange > 0f) {
			timerStageChange -= Time.deltaTime;
		} else {
			// The world is built from stage and subStage before they are incremented below.
			GetComponent<manager_world> ().InitWorld (stage, subStage);

			if (stage < stageMax) {

				if (subStage < subStageMax) {

					if (subStage > 0) {
						// Aggro rises 0.15 per substage after the first and is used as the Lerp
						// factor in InitGroup. For example, aggro 0.3 gives a centre-group delay
						// of 3 - 2 * 0.3 = 2.4 s.
						stageAggro += 0.15f;
					}

					//randomize groups
					groupId = new int[32];

					//0 = center, 1 = side
					var r = Random.value;

					var kind = 0;
					if (r > 0.5f) {
						kind = 1;
					}

					var n = 0;
					var runLength = 0;
					for (var i = 0; i < 8; i++) {

						if (kind == 0) {
							runLength = Random.Range (2, 4);
						} else {
							runLength = Random.Range (1, 3);
						}

						for (var j = 0; j < runLength; j++) {
							groupId [n] = kind;
							n++;
						}

						if (kind == 0) {
							kind = 1;
						} else {
							kind = 0;
						}

						if (n > groupId.Length) {
							break;
						}
					}

					// Starts at -1 so the first InitGroup increments it to index 0.
					groupActive = -1;
					gameState = "attack";

				} else {
					gameState = "miniboss";
				}

				timerStage = 0f;
				subStage++;

				//next stage
				stage++;

				isInit = false;

				//instance hud level
				HudManager.VizStage(stage);
			} else {
				gameState = "boss";
				isInit = false;
			}



		} //timerStageChange <= 0
	}

	public void stFuel() {
		if (!isInit) {

			print("fuel");

			isInit = true;
		}
	}

	public void stMiniBoss() {
		if (!isInit) {

			subStage = 0;
			// Alternates subStageMax between 3 and 4 for the next cycle of substages.
			if (subStageMax == 3) {
				subStageMax = 4;
			} else {
				subStageMax = 3;
			}
			miniId = 0;

			// timerGroup and totGroup are reused here as a 3 s warning countdown before the
			// miniboss appears.
			timerGroup = 3f;
			totGroup = 1;
			HudManager.VizBoss (true); 

			isInit = true;
		}

		//brief delay before boss' arrival
		if (totGroup == 1) {
			if (timerGroup <= 0f) {
				boss = Instantiate (gobMini[miniId], root);
				HudManager.VizBoss (false);
				totGroup = 0;
			} else {
				timerGroup -= Time.deltaTime;
			}
		} else {

			//boss battle
			StageTimer();

			//boss killed
			if(boss == null) {
				gameState = "change";
				isInit = false;
			} else if (timerStage >= timerStageMax) {
				//boss left the scene
				Destroy(boss);
				boss = null;
			}

		}

	}

	public void stBoss() {
		if (!isInit) {
			Win ();
			isInit = true;
		}
	}

	public void stComplete() {

		if (!isInit) {
			isInit = true;
		}
	}

	public void stDead() {

		if (!isInit) {
			isInit = true;
		}

	}


	public void InitSpawn() {

		var pos = new Vector2 (0f, 0f);

		var posZ = 80f;

		var id = groupId [groupActive];

		//centered
		if (id == 0) {
			// Centre group: 3-5 enemies in a row at z 80. The start x is -60..20, and each next
			// enemy is 10-19 units further right.
			pattern = new Vector3[Random.Range (3, 6)];

			pos = new Vector2 (Random.Range (-60f, 20f), Random.Range (6f, 30f));

			//spawn positions
			for (var i = 0; i < pattern.Length; i++) {
				pattern [i] = new Vector3 (pos [0], pos [1], posZ);

				pos += new Vector2 (Random.Range (10, 20), 0f);
			}

			timerSpawnMax = 0.1f;

		//sides
		} else if (id == 1) {
			// Side group: always 5 entries, starting at x ±10 and z 0. At each step the x sign
			// flips with 40% chance, and in half of those flips the y sign flips too.
			pattern = new Vector3[Random.Range (5, 6)];
			pos = new Vector2 (sideStart * 10f, Random.Range (-2f, 6f));
			posZ = 0f;

			//spawn positions
			for (var i = 0; i < pattern.Length; i++) {
				pattern [i] = new Vector3 (pos [0], pos [1], posZ);

				var roll = Random.value;

				//change xpos sign
				if (roll > 0.6f) {
					pos [0] = pos [0] * -1f;

					//change ypos sign
					if (roll > 0.8f) {
						pos [1] = pos [1] * -1f;
					}
				}
			}

			timerSpawnMax = 0.5f;

		}

		totSpawn = pattern.Length;
		timerSpawn = timerSpawnMax;
	}


	public void InitGroup() {
		SwapSides ();

		totGroup = 1;
		groupActive++;

		//set timers
		if (groupId[groupActive] == 0) {
			// With stageAggro 0 the delay is 3 s for centre groups and 1.6 s for side groups; at 1
			// it is 1 s and 0.4 s.
			timerGroupMax = Mathf.Lerp (3f, 1f, stageAggro);
		} else {
			timerGroupMax = Mathf.Lerp (1.6f, 0.4f, stageAggro);
		}
			
		timerGroup = timerGroupMax;

		//spawn
		InitSpawn();
	}


	public void StageTimer() {
		
		//alive once
		if (!isAlive) {
			Player = Instantiate (PlayerPrefabs [0], root);
			Player.GetComponent<controls> ().Init (gameObject);
			isAlive = true;
		} 

		else {

			//stage timer clock
			if (timerStage < timerStageMax) {
				timerStage += 1f * Time.deltaTime;
				if (timerStage >= timerStageMax) {
					gameState = "change";
					isInit = false;
				}
			}

		}
	}

	public void SwapSides() {
		// Flips the spawn side each call. Starting from 0, the first call gives sideStart -1 and
		// sideEnd 1.
		if (sideStart < 0f) {
			sideStart = 1f;
			sideEnd = -1f;
		} else {
			sideStart = -1f;
			sideEnd = 1f;
		}
	}

	public void AddScore(int val) {
		statScore += val;
		HudManager.VizScore (statScore);
	}

	public void AddDamage(int val) {
		// statDamage counts hits, while val is the player's remaining hp passed on to the HUD.
		statDamage++;
		HudManager.VizDamage (val);
	}

	public void Death() {
		gameState = "dead";
		HudManager.VizDeath (statScore);
	}

	public void Win() {
		gameState = "win";
		HudManager.VizWin (statScore);
	}

}
