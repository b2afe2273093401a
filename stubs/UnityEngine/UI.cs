// Stands in for Unity's engine: the UI components, held as data.
using System;

namespace UnityEngine.UI {

	public class Image : Component {
		public Color color;
	}

	public class Text : Component {
		public string text = "";
	}

	//What the scene wires to the pointer entering, and to a click
	public class Button : Component {
		public Action onClick;
		public Action onEnter;
	}
}
