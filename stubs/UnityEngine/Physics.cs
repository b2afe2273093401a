// Stands in for Unity's engine: box colliders, the raycast and the collision step with its layer matrix.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	//An axis-aligned box around the object's position, scaled by its scale
	public class BoxCollider : Component {
		public Vector3 size = new Vector3 (1, 1, 1);

		internal Vector3 min => transform.position - Vector3.Scale (size, transform.lossyScale) / 2;
		internal Vector3 max => transform.position + Vector3.Scale (size, transform.lossyScale) / 2;
	}

	//Only holds
	public class Rigidbody : Component {
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit {
		public BoxCollider collider;
		public Vector3 point;
	}

	public struct ContactPoint {
		public Vector3 point;
	}

	public class Collision {
		public BoxCollider collider;
		public ContactPoint[] contacts;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public static class Physics {
		static bool[,] ignore = new bool[32, 32];
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)> ();

		public static void IgnoreLayerCollision (int layer1, int layer2, bool ignoreCollision = true) {
			ignore [layer1, layer2] = ignore [layer2, layer1] = ignoreCollision;
		}

		static List<BoxCollider> Boxes () => Engine.objects.Where (o => o.activeInHierarchy).Select (o => o.GetComponent<BoxCollider> ()).Where (c => c != null).ToList ();

		//The nearest box hit, skipping layer 2 (Ignore Raycast)
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = default;
			foreach (var c in Boxes ().Where (c => c.gameObject.layer != 2)) {
				float near = 0, far = maxDistance;
				Vector3 lo = c.min, hi = c.max;
				for (int k = 0; k < 3; k++) {
					float d = ray.direction [k], o = ray.origin [k];
					if (MathF.Abs (d) < 1e-9f) {
						far = o < lo [k] || o > hi [k] ? -1 : far;
					} else {
						near = MathF.Max (near, MathF.Min ((lo [k] - o) / d, (hi [k] - o) / d));
						far = MathF.Min (far, MathF.Max ((lo [k] - o) / d, (hi [k] - o) / d));
					}
				}
				if (near <= far) {
					maxDistance = near;
					hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * near };
				}
			}
			return hitInfo.collider != null;
		}

		//Each pair of boxes that begin to overlap, unless their layers are set apart, gets OnCollisionEnter on both sides
		internal static void Step () {
			// No Rigidbody is needed here: any two overlapping boxes get the call, where Unity
			// sends OnCollisionEnter only when at least one of them has a Rigidbody.
			var boxes = Boxes ();
			var lo = boxes.Select (c => c.min).ToArray ();
			var hi = boxes.Select (c => c.max).ToArray ();
			var now = new HashSet<(BoxCollider, BoxCollider)> ();
			for (int i = 0; i < boxes.Count; i++) {
				for (int j = i + 1; j < boxes.Count; j++) {
					BoxCollider a = boxes [i], b = boxes [j];
					if (ignore [a.gameObject.layer, b.gameObject.layer] || lo [i].x > hi [j].x || lo [j].x > hi [i].x || lo [i].y > hi [j].y || lo [j].y > hi [i].y || lo [i].z > hi [j].z || lo [j].z > hi [i].z) {
						continue;
					}
					now.Add ((a, b));
					if (!touching.Contains ((a, b))) {
						// The contact is the midpoint of the two positions, not a point on the
						// surfaces as Unity reports.
						var contact = new ContactPoint[] { new ContactPoint { point = (a.transform.position + b.transform.position) / 2 } };
						Engine.Send (a.gameObject, "OnCollisionEnter", new Collision { collider = b, contacts = contact });
						Engine.Send (b.gameObject, "OnCollisionEnter", new Collision { collider = a, contacts = contact });
					}
				}
			}
			touching = now;
		}
	}
}
