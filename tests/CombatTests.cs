using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests {

	[Fact]
	public void WavesComeFromTheCentreAndSidesFireAndAreRemovedAtTheirPathsEnd () {
		Play.Begin ();
		Play.Armour ();
		var enemies = new System.Collections.Generic.HashSet<Enemy> ();
		Projectile shot = null;
		for (int i = 0; i < 800; i++) {
			Play.Run ("wait 0.02");
			foreach (var e in Engine.objects.Where (o => o.name == "enemy(Clone)").Select (o => o.GetComponent<Enemy> ())) {
				Assert.True (e.pathTime <= 1f);
				enemies.Add (e);
			}
			shot ??= Engine.objects.Where (o => o.name == "enemyShot(Clone)").Select (o => o.GetComponent<Projectile> ()).FirstOrDefault ();
		}
		Assert.Contains (enemies, e => e.pathPos [0].z == 80 && e.pathPos [2].z == -10);
		Assert.Contains (enemies, e => e.pathPos [0].z == 0 && e.pathPos [2].z == 50 && !e.canAttack);
		Assert.Contains (enemies, e => e == null && e.pathTime > 1f);
		Assert.NotNull (shot);
	}

	[Fact]
	public void CursorLocksEnemiesUpToMaxAndFire1SendsOneRocketALock () {
		Play.Begin ();
		Play.Armour ();
		Assert.Contains ("[ MISSILES ]", Play.Run ("mouse 960 0", "hold Fire1", "wait 0.5", "release Fire1"));
		Assert.DoesNotContain (Engine.objects, o => o.name == "rocket(Clone)");
		var locks = GameObject.Find ("player(Clone)").GetComponent<controls> ().targLock;
		var first = Play.FarEnemy ();
		for (int i = 0; i < 100 && !locks.Contains (first.transform); i++) {
			Play.Aim (first);
		}
		Assert.Equal ("1", Play.Hud.txtLock.text);
		var marker = Assert.Single (Play.Hud.targLock, m => m.gameObject.activeSelf).GetComponent<RectTransform> ().anchoredPosition;
		var onScreen = Camera.main.WorldToViewportPoint (first.transform.position);
		Assert.InRange (marker.x - onScreen.x * 1920 + 960, -20, 20);
		Assert.InRange (marker.y - onScreen.y * 1080 + 540, -20, 20);
		for (int i = 0; i < 25; i++) {
			Play.Aim (first);
		}
		Assert.Single (locks, l => l != null);
		Play.Run ("hold Fire1", "wait 0.02");
		Assert.Single (Engine.objects, o => o.name == "rocket(Clone)");
		for (int i = 0; i < 150 && first != null; i++) {
			Play.Run ("wait 0.02");
		}
		Assert.True (first == null);
		Assert.Contains (Engine.objects, o => o.name == "explosion(Clone)");
		Assert.Equal ("100", Play.Hud.txtScore.text);
		Play.Run ("release Fire1");
		void AimAtUnlocked () => Play.Aim (Engine.objects.FirstOrDefault (o => o.name == "enemy(Clone)" && o.transform.position.z > 30 && !locks.Contains (o.transform)) ?? first);
		for (int n = 0; n < 200 && Play.Hud.txtLock.text != "MAX"; n++) {
			AimAtUnlocked ();
		}
		Assert.Equal ("MAX", Play.Hud.txtLock.text);
		Assert.Equal (4, locks.Distinct ().Count ());
		//a slot cleared on fly-by, while a later one holds, takes the next lock
		for (int i = 0; i < 500 && (locks [0] != null || locks [3] == null); i++) {
			Play.Run ("mouse 0 0", "wait 0.02");
		}
		for (int n = 0; n < 200 && locks [0] == null; n++) {
			AimAtUnlocked ();
		}
		Assert.True (locks [0] != null);
	}

	[Fact]
	public void Fire2SwitchesToGunsWhoseBulletsDestroyWhatTheyHit () {
		Play.Begin ();
		Assert.Contains ("[ GUNS ]", Play.Run ("hold Fire2", "wait 0.02", "release Fire2", "wait 0.5"));
		var target = Play.FarEnemy ();
		Play.Run ("hold Fire1");
		for (int i = 0; i < 200 && target != null; i++) {
			Play.Aim (target);
		}
		Assert.True (target == null);
		Assert.Contains (Engine.objects, o => o.name == "bullet(Clone)");
		Assert.Equal ("100", Play.Hud.txtScore.text);
		Assert.Contains ("[ MISSILES ]", Play.Run ("release Fire1", "hold Fire2", "wait 0.02"));
	}

	[Fact]
	public void ShotsCostHpWithInvulnerabilityUntilGameOver () {
		Play.Begin ();
		var ship = GameObject.Find ("player(Clone)").GetComponent<health> ();
		Play.Until ("HP: 9");
		Assert.True (Play.Hud.flashDamage.color.a > 0);
		ship.Hit (1);
		Assert.Equal (9, ship.CurrentHp);
		Play.Run ("wait 1");
		ship.Hit (1);
		Assert.Equal (8, ship.CurrentHp);
		var over = Play.Until ("GAME OVER");
		Assert.Contains ("GAME OVER | " + Play.Game.statScore + " | MAIN | EXIT", over);
		Assert.True (ship == null);
		Assert.Contains (Engine.objects, o => o.name == "explosion(Clone)");
		Play.Run ("click exit");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void MinibossSweepsDropsMinesAndLeaves () {
		Play.Begin ();
		var ship = Play.Armour ();
		var boss = Play.Miniboss ();
		float left = 0, right = 0;
		int hp = ship.CurrentHp, score = Play.Game.statScore;
		while (boss != null) {
			left = Mathf.Clamp (boss.transform.localPosition.x, -99, left);
			right = Mathf.Clamp (boss.transform.localPosition.x, right, 99);
			var mine = Engine.objects.Where (o => o.tag == "hazard" && o.activeInHierarchy).OrderBy (o => o.transform.position.z).FirstOrDefault ();
			var p = mine == null ? Vector3.zero : mine.transform.localPosition;
			Play.Run ("mouse " + (int)(960 + p.x / 16.8f * 960) + " " + (int)(540 + p.y / 14.4f * 540), "wait 0.02");
			if (ship.CurrentHp < hp) {
				Assert.Equal (hp - 1, ship.CurrentHp);
				Assert.Equal (score + 50, Play.Game.statScore);
				Assert.True (mine == null);
				hp = ship.CurrentHp;
				score = Play.Game.statScore;
			}
		}
		Play.Run ("wait 0.02");
		Assert.True (left < -30 && right > 30);
		Assert.True (hp < 1000);
		Assert.Equal ("change", Play.Game.gameState);
	}

	[Fact]
	public void MinibossDestroyedGivesItsScore () {
		Play.Begin ();
		Play.Armour ();
		Play.Run ("hold Fire2", "wait 0.02", "release Fire2");
		var boss = Play.Miniboss ();
		int score = Play.Game.statScore;
		Play.Run ("hold Fire1");
		for (int i = 0; i < 400 && boss != null; i++) {
			Play.Aim (boss);
		}
		Play.Run ("wait 0.02");
		Assert.True (Play.Game.statScore >= score + 1000);
		Assert.Equal ("change", Play.Game.gameState);
	}

	[Fact]
	public void PopupRisesHoldsLeavesAndIsRemoved () {
		Play.Begin ();
		var popup = Object.Instantiate (Play.Game.EnemyPrefabs [1], Play.Game.root).GetComponent<nme_popup> ();
		popup.Init (new Vector3 (1, -1, 0), new Vector3 (0.5f, 0.5f, 1), new Vector3 (1, 0, 1));
		Assert.Equal (new Vector3 (40, -40, 0).ToString (), popup.transform.position.ToString ());
		Play.Run ("wait 1.1");
		Assert.Equal (new Vector3 (10, 5, 15).ToString (), popup.transform.position.ToString ());
		Play.Run ("wait 3.5");
		Assert.Equal (new Vector3 (10, 5, 15).ToString (), popup.transform.position.ToString ());
		Play.Run ("wait 1");
		Assert.True (popup.transform.position.x > 20);
		Play.Run ("wait 1");
		Assert.True (popup == null);
	}
}
