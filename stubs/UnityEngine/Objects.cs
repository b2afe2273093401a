// Stands in for Unity's engine: objects, components, transforms, the camera, and what Unity only draws (held, not drawn).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;
		internal virtual bool gone => destroyed;

		//A destroyed object compares == null, as in Unity
		static bool Gone (Object o) => (object)o == null || o.gone;
		public static bool operator == (Object a, Object b) => Gone (a) ? Gone (b) : (object)a == b;
		public static bool operator != (Object a, Object b) => !(a == b);

		//Copies the object with its components and children; references inside the copy point to the copy's own parts
		public static GameObject Instantiate (GameObject original, Transform parent = null) {
			var map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
			void Walk (GameObject g) {
				map [g] = g.MemberwiseClone ();
				foreach (var c in g.comps) {
					map [c] = c.MemberwiseClone ();
				}
				foreach (var ch in g.transform.children) {
					Walk (ch.gameObject);
				}
			}
			Walk (original);

			foreach (var copy in map.Values) {
				for (var t = copy.GetType (); t != typeof (object); t = t.BaseType) {
					foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						f.SetValue (copy, Remap (f.GetValue (copy), map));
					}
				}
				if (copy is GameObject g) {
					Engine.objects.Add (g);
				} else if (copy is MonoBehaviour b) {
					b.started = false;
				}
			}

			var o = (GameObject)map [original];
			o.name += "(Clone)";
			o.transform.Attach (parent);
			// Unity leaves the copy active or inactive as the original was, but this stub always
			// makes it active.
			o.SetActive (true);
			return o;
		}

		static object Remap (object v, Dictionary<object, object> map) {
			if (v is Object && map.TryGetValue (v, out var m)) {
				return m;
			}
			if (v is IList l) {
				var n = v is Array a ? (IList)a.Clone () : (IList)Activator.CreateInstance (v.GetType ());
				for (int i = 0; i < l.Count; i++) {
					if (v is Array) {
						n [i] = Remap (l [i], map);
					} else {
						n.Add (Remap (l [i], map));
					}
				}
				return n;
			}
			return v;
		}

		//Takes effect at the end of the frame, or after t seconds of game time
		public static void Destroy (Object obj, float t = 0f) {
			// Only a GameObject is queued, so a component passed here becomes null and nothing is
			// destroyed, where Unity would remove that component.
			Engine.doomed.Add ((obj as GameObject, Time.time + t));
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> comps = new List<Component> ();
		bool active = true;

		//Of the components, the start asks only for a RectTransform, which a UI object has for its transform
		public GameObject (string name = "New Game Object", params Type[] components) {
			this.name = name;
			transform = (Transform)Join (components.Contains (typeof (RectTransform)) ? new RectTransform () : new Transform ());
			Engine.objects.Add (this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !gone && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only stores the flag, where Unity would also call OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive (bool value) {
			active = value;
		}

		public T AddComponent<T> () where T : Component, new() => (T)Join (new T ());

		Component Join (Component c) {
			c.gameObject = this;
			comps.Add (c);
			return c;
		}

		public T GetComponent<T> () => comps.OfType<T> ().FirstOrDefault ();

		public static GameObject Find (string name) => Engine.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject;
		internal override bool gone => gameObject.gone;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public static void print (object message) {
			Console.WriteLine (message);
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		Transform up;
		internal List<Transform> children = new List<Transform> ();

		//Setting the parent keeps the world pose
		public Transform parent {
			get { return up; }
			set {
				var pos = position;
				var rot = rotation;
				Attach (value);
				position = pos;
				rotation = rot;
			}
		}

		internal void Attach (Transform p) {
			up?.children.Remove (this);
			up = p;
			p?.children.Add (this);
		}

		Vector3 Point (Vector3 v) {
			var w = localPosition + localRotation * Vector3.Scale (localScale, v);
			return up == null ? w : up.Point (w);
		}

		Vector3 InversePoint (Vector3 w) {
			var v = Quaternion.Inverse (localRotation) * ((up == null ? w : up.InversePoint (w)) - localPosition);
			return new Vector3 (v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public Vector3 position {
			get { return up == null ? localPosition : up.Point (localPosition); }
			set { localPosition = up == null ? value : up.InversePoint (value); }
		}

		public Quaternion rotation {
			get { return up == null ? localRotation : up.rotation * localRotation; }
			set { localRotation = up == null ? value : Quaternion.Inverse (up.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value); }
		}

		public Vector3 forward => rotation * new Vector3 (0, 0, 1);
		public Vector3 lossyScale => up == null ? localScale : Vector3.Scale (up.lossyScale, localScale);

		public void Translate (float x, float y, float z) {
			position += rotation * new Vector3 (x, y, z);
		}

		public void Rotate (float x, float y, float z) {
			localRotation = localRotation * Quaternion.Euler (x, y, z);
		}

		//Turns forward to the point, with world up
		public void LookAt (Vector3 target) {
			var d = (target - position).normalized;
			if (d.magnitude > 0) {
				rotation = Quaternion.Euler (-MathF.Asin (d.y) * Mathf.Rad2Deg, MathF.Atan2 (d.x, d.z) * Mathf.Rad2Deg, 0);
			}
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
	}

	//Perspective, 60 degrees of vertical field of view, the screen's aspect
	public class Camera : Component {
		static readonly float tan = MathF.Tan (30 * Mathf.Deg2Rad);
		static float aspect => (float)Screen.width / Screen.height;

		public static Camera main => Engine.objects.Where (o => o.tag == "MainCamera" && o.activeInHierarchy).Select (o => o.GetComponent<Camera> ()).FirstOrDefault (c => c != null);

		Vector3 Local (Vector3 s, float z) => new Vector3 ((s.x / Screen.width * 2 - 1) * tan * aspect * z, (s.y / Screen.height * 2 - 1) * tan * z, z);

		public Ray ScreenPointToRay (Vector3 s) => new Ray (transform.position, transform.rotation * Local (s, 1));

		public Vector3 ScreenToWorldPoint (Vector3 s) => transform.position + transform.rotation * Local (s, s.z);

		public Vector3 WorldToViewportPoint (Vector3 w) {
			var v = Quaternion.Inverse (transform.rotation) * (w - transform.position);
			return new Vector3 (v.x / (v.z * tan * aspect) * 0.5f + 0.5f, v.y / (v.z * tan) * 0.5f + 0.5f, v.z);
		}
	}

	//Held, not drawn
	public class Material {
	}

	public class Renderer : Component {
		public Material material;
	}

	public class MeshRenderer : Renderer {
	}

	public class MeshFilter : Component {
		public Mesh mesh = new Mesh ();
	}

	public class Mesh {
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv;
		public Color[] colors;

		/// <summary>
		/// Leaves uv and colors in place, where Unity's Clear drops all vertex data.
		/// </summary>
		public void Clear () {
			vertices = new Vector3[0];
			triangles = new int[0];
		}

		/// <summary>
		/// Empty here, as is RecalculateBounds, where Unity computes both from the vertices.
		/// </summary>
		public void RecalculateNormals () {
		}

		public void RecalculateBounds () {
		}
	}

	//Keys of (time, value); Evaluate interpolates between them and holds the end values
	public class AnimationCurve {
		public Keyframe[] keys;

		public AnimationCurve (params Keyframe[] keys) {
			this.keys = keys;
		}

		/// <summary>
		/// Interpolates in straight lines between keys, where Unity uses each key's tangents, so
		/// values between keys differ from Unity's.
		/// </summary>
		public float Evaluate (float time) {
			for (int i = 1; i < keys.Length; i++) {
				if (time < keys [i].time) {
					return Mathf.Lerp (keys [i - 1].value, keys [i].value, (time - keys [i - 1].time) / (keys [i].time - keys [i - 1].time));
				}
			}
			return keys [keys.Length - 1].value;
		}
	}

	public struct Keyframe {
		public float time, value;

		public Keyframe (float time, float value) {
			this.time = time;
			this.value = value;
		}
	}
}
