// Stand-in for the Unity engine's immediate-mode GUI and input (UnityEngine): each frame's labels,
// buttons and textures are recorded in Engine.Drawn, and a button answers the frame's tap.
// Text is measured from the font size alone: half of it a character, all of it a line.
using System;
using System.Linq;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;

	public Vector2(float x, float y) {
		this.x = x;
		this.y = y;
	}

	public static Vector2 zero => new Vector2(0, 0);
}

public struct Rect {
	public float x, y, width, height;

	public Rect(float x, float y, float width, float height) {
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	public bool Contains(Vector2 point) {
		return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
	}
}

public struct Color {
}

public class Font {
}

public class Texture {
}

public enum TextAnchor { MiddleCenter }

public enum ScaleMode { StretchToFill }

public enum KeyCode { Escape }

public enum TouchPhase { Began, Moved, Ended, Canceled }

public struct Touch {
	public TouchPhase phase;
	public Vector2 deltaPosition;
}

public static class Input {
	static Touch[] frameTouches = new Touch[0];
	static bool escapeUp;
	internal static Vector2? tap;

	public static int touchCount => frameTouches.Length;
	public static Touch[] touches => frameTouches;

	/// <summary>
	/// Any key given reads the one stored back flag, unlike Unity, which reports the release of the
	/// key asked for.
	/// </summary>
	public static bool GetKeyUp(KeyCode key) {
		return escapeUp;
	}

	public static void ResetInputAxes() {
		Clear();
	}

	internal static void Set(Touch[] touches, bool back, Vector2? tapAt) {
		frameTouches = touches ?? new Touch[0];
		escapeUp = back;
		tap = tapAt;
	}

	internal static void Clear() {
		Set(null, false, null);
	}
}

public class GUIContent {
	public string text;
	public Texture image;

	public GUIContent(string text) {
		this.text = text;
	}
}

public class GUIStyleState {
	public Color textColor;
}

public class GUIStyle {
	public int fontSize;
	public TextAnchor alignment;
	public Font font;
	public bool wordWrap;
	public GUIStyleState normal = new GUIStyleState();
	public GUIStyleState onNormal = new GUIStyleState();
	public GUIStyleState active = new GUIStyleState();

	public GUIStyle(string name) {
	}

	/// <summary>
	/// Width is half the font size per character of the longest line, and height is the font size
	/// per line, unlike Unity, which measures the font's glyphs.
	/// </summary>
	public Vector2 CalcSize(GUIContent content) {
		string[] lines = content.text.Split('\n');
		return new Vector2(lines.Max(l => l.Length) * fontSize / 2f, lines.Length * fontSize);
	}

	public float CalcHeight(GUIContent content, float width) {
		if (!wordWrap)
			return CalcSize(content).y;
		int perLine = Math.Max(1, (int)(width / (fontSize / 2f)));
		return content.text.Split('\n').Sum(l => Math.Max(1, (l.Length + perLine - 1) / perLine)) * fontSize;
	}
}

public static class GUI {
	static Vector2 offset;
	static Rect? clip;

	public static void Label(Rect position, GUIContent content, GUIStyle style) {
		Draw("label", position, content.text, style.fontSize);
	}

	// True when the frame's tap lies in the button's visible box; the tap is then used up.
	public static bool Button(Rect position, GUIContent content, GUIStyle style) {
		Rect? box = Draw("button", position, content.text, style.fontSize);
		if (box == null || Input.tap == null || !box.Value.Contains(Input.tap.Value))
			return false;
		Input.tap = null;
		return true;
	}

	/// <summary>
	/// The image and scale mode are ignored and only a box with empty text is recorded, unlike
	/// Unity, which draws the texture.
	/// </summary>
	public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) {
		Draw("texture", position, "", 0);
	}

	public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
		scrollPosition.x = Math.Clamp(scrollPosition.x, 0, Math.Max(0, viewRect.width - position.width));
		scrollPosition.y = Math.Clamp(scrollPosition.y, 0, Math.Max(0, viewRect.height - position.height));
		offset = new Vector2(position.x - viewRect.x - scrollPosition.x, position.y - viewRect.y - scrollPosition.y);
		clip = position;
		return scrollPosition;
	}

	public static void EndScrollView() {
		offset = Vector2.zero;
		clip = null;
	}

	// Records the item where it stands on the screen, cut to the scroll view; null when none of it shows.
	static Rect? Draw(string kind, Rect r, string text, int fontSize) {
		float left = r.x + offset.x, top = r.y + offset.y, right = left + r.width, bottom = top + r.height;
		if (clip is Rect c) {
			left = Math.Max(left, c.x);
			top = Math.Max(top, c.y);
			right = Math.Min(right, c.x + c.width);
			bottom = Math.Min(bottom, c.y + c.height);
			if (right <= left || bottom <= top)
				return null;
		}
		Rect box = new Rect(left, top, right - left, bottom - top);
		Engine.Drawn.Add(new Drawn(kind, text, box, fontSize));
		return box;
	}
}

}
