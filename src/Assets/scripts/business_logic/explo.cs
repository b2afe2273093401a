/*
 * Grows a spawned explosion quickly, then lets it shrink, and destroys it when life runs out.
 * Start randomises the size, the lifetime and a small x/y offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class explo : MonoBehaviour {

	public float life;
	public float Size;

	// Use this for initialization
	void Start () {
		Init ();
	}

	void FixedUpdate() {
		if (life > 0.4f) {
			Size += 40f * Time.deltaTime;
			Size *= 0.98f;
		} else {
			Size *= 0.99f;
		}

		transform.localScale = new Vector3 (Size, Size, Size);

		life -= Time.deltaTime;
		if (life <= 0f) {
			Destroy (gameObject);
		}

	}

	public void Init() {
		Size += Random.Range (-0.5f, 1f);

		life += Random.Range (0f, 0.2f);

		var rx = 1f;
		transform.Translate (Random.Range (-rx, rx), Random.Range (-rx, rx), 0f);
	}

}
