// Stands in for Unity's engine: the player loop (one frame a call), time, input, screen and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		public static List<GameObject> objects = new List<GameObject> ();
		public static Action<int> build;	//The start's builder of scene i
		public static bool quit;
		internal static int load = -1;
		internal static List<(GameObject obj, float time)> doomed = new List<(GameObject, float)> ();

		//One frame of 0.02 s
		public static void Frame () {
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (var b in Behaviours ()) {
				if (!b.started) {
					b.started = true;
					Call (b, "Start");
				}
			}
			if (Time.timeScale > 0) {
				foreach (var b in Behaviours ()) {
					Call (b, "FixedUpdate");
				}
				Physics.Step ();
			}
			foreach (var b in Behaviours ()) {
				if (b.started) {
					Call (b, "Update");
				}
			}

			foreach (var d in doomed.Where (d => d.time <= Time.time).ToList ()) {
				doomed.Remove (d);
				Kill (d.obj);
			}
			if (load >= 0) {
				Load (load);
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours () => objects.ToList ().SelectMany (o => o.comps.OfType<MonoBehaviour> ().ToList ()).Where (b => b.gameObject.activeInHierarchy);

		internal static void Send (GameObject o, string name, object arg) {
			foreach (var b in o.comps.OfType<MonoBehaviour> ().ToList ()) {
				Call (b, name, arg);
			}
		}

		//An exception in a script is printed and the frame goes on, as in Unity
		static void Call (MonoBehaviour b, string name, params object[] args) {
			try {
				b.GetType ().GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (b, args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine (e.InnerException);
			}
		}

		static void Kill (GameObject o) {
			if (o == null) {
				return;
			}
			o.destroyed = true;
			objects.Remove (o);
			o.transform.Attach (null);
			foreach (var c in o.transform.children.ToList ()) {
				Kill (c.gameObject);
			}
		}

		//Destroys the open scene's objects and builds scene i
		public static void Load (int i) {
			load = -1;
			foreach (var o in objects) {
				o.destroyed = true;
			}
			objects.Clear ();
			doomed.Clear ();
			build (i);
		}
	}

	public static class Time {
		public static float time;
		public static float deltaTime = 0.02f;
		public static float timeScale = 1f;
	}

	public enum KeyCode {
		Escape
	}

	//Reads what the start sets: held buttons and keys give 1
	public static class Input {
		public static Vector3 mousePosition;
		public static HashSet<string> held = new HashSet<string> ();

		public static float GetAxis (string axisName) => held.Contains (axisName) ? 1f : 0f;

		public static bool GetKey (KeyCode key) => held.Contains (key.ToString ());
	}

	public static class Screen {
		public const int width = 1920;
		public const int height = 1080;
	}

	public static class Cursor {
		public static bool visible = true;
	}

	public static class Application {
		public static void Quit () {
			Engine.quit = true;
		}
	}
}

namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		//At the end of the frame
		public static void LoadScene (int sceneBuildIndex) {
			Engine.load = sceneBuildIndex;
		}
	}
}
