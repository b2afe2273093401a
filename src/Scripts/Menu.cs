/*
 * Drives a UI menu: moves a selection marker onto hovered items, swaps panels, fills text fields
 * and runs named commands.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour {
	public RectTransform Selection;
	public Text[] data;

	void Start () {
	
	}

	void Update () {
	
	}

	public void Hover(RectTransform rt) {
		Selection.anchoredPosition = rt.anchoredPosition;
	}

	public void Nav(GameObject dest) {
		dest.SetActive (true);
		gameObject.SetActive (false);
	}

	public void UpdateData(string[] d) {
		for (int i = 0; i < d.Length; i++) {
			// d must not be longer than data.
			data [i].text = d [i];
		}
	}

	public void Execute(string e) {
		if (e == "start") {
			SceneManager.LoadScene (1);
		} else if (e == "exit") {
			Application.Quit ();

		} else if (e == "resume") {
			GameObject.Find ("hud").GetComponent<manager_hud> ().PauseGame ();
		} else if (e == "main") {
			SceneManager.LoadScene (0);
			// timeScale is global and survives scene loads, so it is reset here.
			Time.timeScale = 1;
		}

	}

}
