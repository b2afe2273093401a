using System.Linq;
using UnityEngine;
using Xunit;

//Drives the game as a user does, through the start's own commands, on a seeded game
static class Play {
	public static string Run (params string[] lines) => string.Concat (lines.Select (Program.Run));

	public static void Begin (int seed = 0) {
		Program.Start ();
		UnityEngine.Random.InitState (seed);
		Run ("click start", "mouse 960 540", "wait 1");
	}

	//Waits until the screen shows the text, at most max seconds
	public static string Until (string text, float max = 200) {
		var s = "";
		for (float t = 0; t < max && !s.Contains (text); t += 0.1f) {
			s = Run ("wait 0.1");
		}
		Assert.Contains (text, s);
		return s;
	}

	//Puts the cursor on the object
	public static void Aim (GameObject target) {
		var v = Camera.main.WorldToViewportPoint (target.transform.position);
		Run ("mouse " + (int)(v.x * 1920) + " " + (int)(v.y * 1080), "wait 0.02");
	}

	public static GameObject FarEnemy () {
		GameObject e = null;
		for (int i = 0; i < 500 && e == null; i++) {
			Run ("wait 0.02");
			e = Engine.objects.FirstOrDefault (o => o.name == "enemy(Clone)" && o.transform.position.z > 60 && Mathf.Abs (o.transform.position.x) < 30);
		}
		return e;
	}

	//After WARNING!, the miniboss that comes in
	public static GameObject Miniboss () {
		Until ("WARNING!");
		GameObject boss = null;
		for (int i = 0; i < 200 && boss == null; i++) {
			boss = GameObject.Find ("miniboss(Clone)");
			Run ("wait 0.02");
		}
		return boss;
	}

	//For tests that run past the ship's death: it takes the hits, with HP to spare
	public static health Armour () {
		var h = GameObject.Find ("player(Clone)").GetComponent<health> ();
		h.CurrentHp = 1000;
		return h;
	}

	public static manager_game Game => GameObject.Find ("managers").GetComponent<manager_game> ();
	public static manager_hud Hud => GameObject.Find ("hud").GetComponent<manager_hud> ();
}
