/*
 * Drives the combat overlay in a 1920x1080 canvas space centred on 0. It handles the reticle, lock
 * markers, weapon label, stage, score and hp text, the damage flash, the screen fade, and the end
 * and pause menus. controls and manager_game push values in, and Update only eases the flash and
 * the fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class manager_hud : MonoBehaviour {

	public int weaponsMode; //0.rockets, 1.guns

	public Image[] targLock;
	public Image reticuleRockets;
	public Image reticuleGuns;
	public Image reticule;

	public Text txtWeapon;
	public Text txtStage;
	public Text txtScore;
	public Text txtLock;
	public Text txtHp;
	public Text txtMessage;

	public Image flashDamage;
	public float flash;

	public Image fader;
	public float fade;
	public float fadeVx;
	public float fadeTarg;

	public bool isPause;

	public GameObject menuCombat;
	public GameObject menuGameOver;
	public GameObject menuPause;

	public Camera HudCamera;

	// Use this for initialization
	void Start () {
		Cursor.visible = false;
		ChangeWeapon (0);
	}

	// Update is called once per frame
	void Update () {

		//update flash
		if(flash > 0f) {
			// A flash starting at 0.8 fades to 0 in 0.4 s at 2 per second.
			flash = Mathf.Clamp01(flash - 2f * Time.deltaTime);
			flashDamage.color = new Color (0.9f, 0f, 0f, flash);
		}

		//update fade
		fade = Mathf.SmoothDamp(fade, fadeTarg, ref fadeVx, 2f);
		fader.color = new Color (0f, 0f, 0f, fade);
	}
		
	public void Aim(Vector3 offset) {
		if (isPause) {
			return;
		}

		// An offset of -1..1 maps to ±960 and ±540, half the canvas size.
		reticule.GetComponent<RectTransform> ().anchoredPosition = new Vector3(960f * offset.x, 540f * offset.y, 0f);

		var locked = 0;
		for (int i = 0; i < targLock.Length; i++) {
			if (targLock [i].gameObject.activeSelf) {
				locked++;
			}
		}

		// The lock count is taken from the active markers and shows "MAX" once every marker is
		// active.
		if (locked < targLock.Length) {
			txtLock.text = locked.ToString ();
		} else {
			txtLock.text = "MAX";
		}

	}

	public void Target(int id, bool isViz, Vector3 targPos) {
		if (isViz) {
			targLock [id].gameObject.SetActive (true);

			//boundry checks
			var tpx = HudCamera.WorldToViewportPoint (targPos);
			var maxs = new Vector2(912f, 486f);
			// Viewport 0..1 maps to the canvas, shifted so the centre is 0. For example, x 0.75
			// gives 1440 - 960 = 480. The result is clamped to ±912 and ±486 so markers stay
			// inside the edges.
			var wpos = new Vector3(Mathf.Lerp(0f, 1920f, tpx.x), Mathf.Lerp(0f, 1080f, tpx.y), 0f);
			wpos = new Vector3 (wpos.x - 960f, wpos.y - 540f, 0f);

			wpos = new Vector3 (Mathf.Clamp (wpos.x, -maxs.x, maxs.x), Mathf.Clamp (wpos.y, -maxs.y, maxs.y), 0f);

			targLock [id].GetComponent<RectTransform> ().anchoredPosition = wpos;
		} else {
			targLock [id].gameObject.SetActive (false);
		}
	}

	public void ChangeWeapon(int id) {

		weaponsMode = id;

		if (weaponsMode == 0) {
			txtWeapon.text = "[ MISSILES ]";
			reticuleRockets.gameObject.SetActive (true);
			reticuleGuns.gameObject.SetActive (false);
			reticule = reticuleRockets;
		} else {
			txtWeapon.text = "[ GUNS ]";
			reticuleGuns.gameObject.SetActive (true);
			reticuleRockets.gameObject.SetActive (false);
			reticule = reticuleGuns;
		}

	}

	public void ShowPlayerHealth(int hp, int lockMax) {
		txtHp.text = "HP: " + hp.ToString ();
	}

	public void VizStage(int id) {
		txtStage.text = "STAGE " + id.ToString();
	}

	public void VizBoss(bool io) {
		if (io) {
			txtMessage.text = "WARNING!";
		} else {
			txtMessage.text = string.Empty;
		}
	}

	public void VizScore(int val) {
		txtScore.text = val.ToString ();
	}

	public void VizDamage(int val) {
		txtHp.text = "HP: " + val.ToString ();

		if (val != 0) {
			//flash
			flash = 0.8f;
		}
	}

	public void VizDeath(int val) {

		//death mode
		Cursor.visible = true;

		menuCombat.SetActive (false);
		menuGameOver.SetActive (true);

		// Death and win share the game-over menu; only the title passed to it differs.
		menuGameOver.GetComponent<Menu> ().UpdateData (new string[]{ "GAME OVER", val.ToString () });

		fadeTarg = 1.1f;
	}

	public void VizWin(int val) {

		Cursor.visible = true;

		menuCombat.SetActive (false);
		menuGameOver.SetActive (true);

		menuGameOver.GetComponent<Menu> ().UpdateData (new string[]{ "COMPLETE", val.ToString () });

		fadeTarg = 1.1f;
	}

	public void PauseGame() {

		isPause = !isPause;

		menuPause.SetActive(isPause);
		Cursor.visible = isPause;

		// A time scale of 0 freezes time-driven movement while paused, and Aim returns early.
		if (isPause) {
			Time.timeScale = 0f;
		} else {
			Time.timeScale = 1f;
		}
	}

}
