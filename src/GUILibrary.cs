/*
 * Lays out immediate-mode GUI controls in percentages of the screen, so one call fits any
 * resolution. Every drawing method first turns its percent rectangle into truncated pixels through
 * CalculateRect. The label and button then search for the largest font size that fits that
 * rectangle, guided by a ToyStyle. The texture method uses a ToyTextureStyle. The drawing methods
 * use Unity's GUI class, so they only work when called from an OnGUI pass.
 */
using System;
using UnityEngine;

/// <summary>
/// Settings for font fitting: sizes are searched from minSize up to maxSize, and margin is taken
/// off the computed rectangle in pixels, not in percent.
/// </summary>
[System.Serializable]
public class ToyStyle {
	public int maxSize = 20;
	public int minSize = 10;
	public Vector2 margin = new Vector2(10,10);
	public TextAnchor textAlignment = TextAnchor.MiddleCenter;
	public Font textFont;
	public Color textColor;
	public bool wordWrap;
}
[System.Serializable]
public class ToyTextureStyle {
	public ScaleMode textureScaleMode = ScaleMode.StretchToFill;
}

[System.Serializable]
public class GuiLibrary : MonoBehaviour {
	
	//GUI library
	
	public static Rect CalculateRect (int x,int y,int w,int h) {
		
		// Percent to pixels: on an 800x480 screen, (20,33,60,10) gives x 160, y 158 (158.4
		// truncated), width 480 and height 48.
		float onepercentwidth = Screen.width / 100f;
		int theX = (int)(onepercentwidth * x);
		
		float onepercentheight = Screen.height / 100f;
		int theY = (int)(onepercentheight * y);
		
		int Width = (int)(onepercentwidth * w);
		int Height = (int)(onepercentheight * h);
		
		return new Rect(theX,theY,Width,Height);
		
	}
	
	/// <summary>
	/// Uses the same scaling as CalculateRect for one horizontal value, truncated toward zero.
	/// </summary>
	public static int CalculateWidth (int x) {
		
		float onepercentwidth = Screen.width / 100f;
		return (int)(onepercentwidth * x);
	
	}
	public static int CalculateHeight (int y) {
		
		float onepercentheight = Screen.height / 100f;
		return (int)(onepercentheight * y);
		
	}
	
	public static void ToyLabel (Rect percentRect,GUIContent content,ToyStyle style) {
	
	bool loopBreak = false;
	GUIStyle skin = new GUIStyle("label");
	
	// percentRect holds percentages, and its fields are cast to int, so fractional percentages are
	// dropped before scaling.
	Rect percentedRect = CalculateRect((int)percentRect.x,(int)percentRect.y,(int)percentRect.width,(int)percentRect.height);
	float actualHeight = percentedRect.height - style.margin.y;
	float actualWidth = percentedRect.width - style.margin.x;
		
	int maxSize = style.maxSize;

	// Starts one below minSize because the loop adds two before its first test, so minSize+1 is
	// the first size tried.
	skin.fontSize = style.minSize-1;
	skin.alignment = style.textAlignment;
	skin.font = style.textFont;
	skin.onNormal.textColor = style.textColor;
	skin.normal.textColor = style.textColor;
	skin.active.textColor = style.textColor;
	skin.wordWrap = style.wordWrap;
	  // Grows the font by two on each pass. It stops at the first size whose wrapped height or
	  // unwrapped single-line width reaches the free area, or that passes maxSize, then steps back
	  // two. With minSize 10, maxSize 20 and ample room, sizes 11 to 21 are tried and 19 is used;
	  // if 11 already fails, 9 is used.
	  while(true) {
		skin.fontSize++;
		skin.fontSize++;
	    if (skin.CalcHeight(content, actualWidth) >= actualHeight || skin.CalcSize(content).x >= actualWidth || skin.fontSize > maxSize) {
	      loopBreak = true;
	      skin.fontSize--;
	      skin.fontSize--;
	    }
	 
	    if (loopBreak)
	      break;
	  }
	
	GUI.Label(percentedRect,content,skin);
	
	}
	
	/// <summary>
	/// Uses the same font fitting as ToyLabel but draws a button, and returns true only in the GUI
	/// event where GUI.Button reports a click.
	/// </summary>
	public static bool ToyButton (Rect percentRect,GUIContent content,ToyStyle style) {
	bool clicked = false;
	
	bool loopBreak = false;
	GUIStyle skin = new GUIStyle("button");
	
	Rect percentedRect = CalculateRect((int)percentRect.x,(int)percentRect.y,(int)percentRect.width,(int)percentRect.height);
	float actualHeight = percentedRect.height - style.margin.y;
	float actualWidth = percentedRect.width - style.margin.x;
		
	int maxSize = style.maxSize;

	skin.fontSize = style.minSize-1;
	skin.alignment = style.textAlignment;
	skin.font = style.textFont;
	skin.onNormal.textColor = style.textColor;
	skin.normal.textColor = style.textColor;
	skin.active.textColor = style.textColor;
	skin.wordWrap = style.wordWrap;
	  while(true) {
		skin.fontSize++;
		skin.fontSize++;
	    if (skin.CalcHeight(content, actualWidth) >= actualHeight || skin.CalcSize(content).x >= actualWidth || skin.fontSize > maxSize) {
	      loopBreak = true;
	      skin.fontSize--;
	      skin.fontSize--;
	    }
	 
	    if (loopBreak)
	      break;
	  }
	
	if(GUI.Button(percentedRect,content,skin)){
       clicked=true;
    }
	
	
	return clicked;
	
	}
	
	public static void ToyTexture (Rect percentRect,GUIContent content,ToyTextureStyle style) {
	
	Rect percentedRect = CalculateRect((int)percentRect.x,(int)percentRect.y,(int)percentRect.width,(int)percentRect.height);
	// Only content.image is drawn; any text in the GUIContent is ignored.
	GUI.DrawTexture(percentedRect, content.image, style.textureScaleMode);
	
	}

	public void Main () {
		
	}
	
}
