// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, Graphics.DrawTexture): nothing is drawn;
// each call is recorded for the host, and buttons, toggles, grid cells, text fields and sliders
// answer the clicks, text and values that the host queued through StandIn.
using System;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture) { StandIn.Drawn(texture, screenRect); }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static GUISkin skin { get; set; }
		public static Color color { get; set; } = new Color(1, 1, 1, 1);

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { StandIn.Drawn(image, position); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			StandIn.gui.Add("window: " + text);
			func(id);
			return clientRect;
		}

		/// <summary>
		/// Does nothing in this stub; in Unity it lets the player drag the window.
		/// </summary>
		public static void DragWindow() { }
	}

	public static class GUILayout
	{
		public static void Label(string text) { StandIn.gui.Add("label: " + text); }

		public static bool Button(string text)
		{
			StandIn.gui.Add("button: " + text);
			return StandIn.clicks.Remove(text);
		}

		public static bool Toggle(bool value, string text)
		{
			if (StandIn.clicks.Remove(text)) value = !value;
			StandIn.gui.Add("toggle: [" + (value ? "x" : " ") + "] " + text);
			return value;
		}

		public static string TextField(string text)
		{
			if (StandIn.typed != null) { text = StandIn.typed; StandIn.typed = null; }
			StandIn.gui.Add("textfield: " + text);
			return text;
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount)
		{
			for (int i = 0; i < texts.Length; i++)
				if (StandIn.clicks.Remove(texts[i])) selected = i;
			string row = "grid:";
			for (int i = 0; i < texts.Length; i++) row += i == selected ? " [" + texts[i] + "]" : " " + texts[i];
			StandIn.gui.Add(row);
			return selected;
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue)
		{
			if (StandIn.slider.HasValue) { value = Math.Clamp(StandIn.slider.Value, leftValue, rightValue); StandIn.slider = null; }
			StandIn.gui.Add("slider: " + value.ToString("0.#"));
			return value;
		}

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
	}
}
