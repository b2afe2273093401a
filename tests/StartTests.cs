using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests {

	[Fact]
	public void MainMenuHighlightsOpensHelpStartsAndExits () {
		Program.Start ();
		Play.Run ("hover exit");
		Assert.Equal (GameObject.Find ("exit").GetComponent<RectTransform> ().anchoredPosition, GameObject.Find ("main").GetComponent<Menu> ().Selection.anchoredPosition);
		Assert.Contains ("MOUSE: FLY AND AIM", Play.Run ("click help", "wait 0.02"));
		Assert.Contains ("RAIL SHOOTER | START | HELP | EXIT", Play.Run ("click back", "wait 0.02"));
		Assert.Equal ("no button resume\nunknown command: jump\nunknown command: wait x\n", Play.Run ("click resume", "jump", "wait x"));
		Assert.Contains ("STAGE 1", Play.Run ("click start", "wait 0.5"));
		Program.Start ();
		Play.Run ("click exit");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void StagesRiseToTheMinibossAndComplete () {
		Play.Begin ();
		Play.Armour ();
		var seen = "";
		for (int i = 0; i < 400 && !seen.Contains ("COMPLETE"); i++) {
			var s = Play.Run ("wait 0.5");
			seen += s.Contains ("STAGE") && !seen.Contains (s.Split (" | ") [1]) ? s.Split (" | ") [1] + " " : "";
			seen += s.Contains ("WARNING!") && !seen.EndsWith ("WARNING! ") ? "WARNING! " : "";
			seen += s.Contains ("COMPLETE | " + Play.Game.statScore + " | MAIN | EXIT") ? "COMPLETE" : "";
		}
		Assert.Matches ("^STAGE 1 STAGE 2 STAGE 3 STAGE 4 (WARNING! STAGE 5|STAGE 5 WARNING!) COMPLETE$", seen);
		Assert.Contains ("RAIL SHOOTER", Play.Run ("click main", "wait 0.02"));
	}

	[Fact]
	public void MouseMovesAndBanksTheShipWithinItsBounds () {
		Play.Begin ();
		var ship = GameObject.Find ("player(Clone)").transform;
		Play.Run ("mouse 1920 1080", "wait 3");
		Assert.Equal (new Vector3 (9, 8, 0).ToString (), ship.localPosition.ToString ());
		Assert.Equal (new Vector3 (340, 40, 290).ToString (), ship.eulerAngles.ToString ());
		Assert.Equal (new Vector3 (344, 0, 330).ToString (), Camera.main.transform.eulerAngles.ToString ());
		Assert.Equal (new Vector2 (960, 540), Play.Hud.reticule.GetComponent<RectTransform> ().anchoredPosition);
		Play.Run ("mouse -500 -500", "wait 3");
		Assert.Equal (new Vector3 (-9, -4, 0).ToString (), ship.localPosition.ToString ());
	}

	[Fact]
	public void EscapePausesResumesAndReturnsToMain () {
		Play.Begin ();
		Play.Run ("wait 3", "hold Escape", "wait 0.02", "release Escape");
		var paused = Play.Run ("wait 1");
		Assert.Contains ("PAUSE | RESUME | MAIN", paused);
		Assert.Equal (paused, Play.Run ("wait 1"));
		var resumed = Play.Run ("click resume", "wait 1");
		Assert.DoesNotContain ("PAUSE", resumed);
		Assert.NotEqual (paused.Split (" | ") [0], resumed.Split (" | ") [0]);
		Play.Run ("hold Escape", "wait 0.02", "release Escape");
		Assert.Contains ("RAIL SHOOTER", Play.Run ("click main", "wait 0.02"));
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void LandScrollsIsRebuiltAheadAndRisesInLaterStages () {
		Play.Begin ();
		Play.Armour ();
		var world = GameObject.Find ("managers").GetComponent<manager_world> ();
		float High () => world.land.Max (l => l.GetComponent<MeshFilter> ().mesh.vertices.Max (v => v.y));
		var tile = world.tile [0].transform;
		var z = tile.position.z;
		var land = world.land [0].GetComponent<MeshFilter> ().mesh.vertices;
		Play.Run ("wait 0.02");
		Assert.Equal (z - world.Speed, tile.position.z, 3);
		for (int i = 0; i < 100 && tile.position.z < z; i++) {
			Play.Run ("wait 0.02");
		}
		Assert.True (world.tile.All (t => t.transform.position.z <= tile.position.z));
		Assert.NotEqual (land, world.land [0].GetComponent<MeshFilter> ().mesh.vertices);
		float low = High (), rootY = world.root.position.y;
		Play.Until ("STAGE 3");
		Play.Run ("wait 8");
		Assert.True (High () > 2 * low);
		Assert.True (world.root.position.y > rootY + 10);
	}
}
