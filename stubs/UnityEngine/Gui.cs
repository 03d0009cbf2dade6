// Part of the headless stand-in for the Unity engine (UnityEngine), not Unity's code: immediate-mode GUI, gizmos, render settings, AsyncOperation and the script attributes; nothing is drawn.
using System;

namespace UnityEngine
{
	public static class GUI
	{
		private static GUISkin currentSkin;

		public static GUISkin skin
		{
			get { return currentSkin ?? (currentSkin = new GUISkin()); }
			set { currentSkin = value; }
		}

		public static void DrawTexture(Rect position, Texture image) { }

		public static void SetNextControlName(string name) { }

		/// <summary>No one types here: returns the text as given, cut to maxLength when that is set.</summary>
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style)
		{
			if (text != null && maxLength >= 0 && text.Length > maxLength) return text.Substring(0, maxLength);
			return text;
		}
	}

	public class GUISkin
	{
		public GUIStyle textArea = new GUIStyle();
	}

	public class GUIStyle
	{
		public Font font;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			font = other.font;
		}
	}

	/// <summary>Editor drawing aids; they draw nothing.</summary>
	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public class AsyncOperation
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
