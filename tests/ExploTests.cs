using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class ExploTests {

	[Fact]
	public void ExplosionGrowsShrinksAndRemovesItself () {
		Program.Start ();
		var g = new GameObject ("explosion");
		var e = g.AddComponent<explo> ();
		e.life = 0.6f;
		e.Size = 1f;
		var sizes = new List<float> ();
		for (int i = 0; i < 50 && g != null; i++) {
			Engine.Frame ();
			sizes.Add (g.transform.localScale.x);
		}
		int peak = sizes.IndexOf (sizes.Max ());
		Assert.True (sizes [peak] > sizes [0] && peak > 0);
		Assert.True (sizes [sizes.Count - 1] < sizes [peak]);
		Assert.True (g == null && e == null);
	}
}
