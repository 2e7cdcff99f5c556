/*
 * Shows a tutorial overlay once the player enters this trigger, and keeps it until it is tapped.
 * OnGUI draws a full-screen background, then an invisible full-screen button that dismisses it,
 * then the page chosen by ID: tilt, jump or gravity. Every drawing step mutates the one shared
 * GUIStyle, setting background, font and size and restoring them afterwards.
 */
using UnityEngine;

public class TriggerTutorial : MonoBehaviour {
	/// <summary>
	/// showUI is set on trigger entry and maskUI on dismissal. Neither is ever cleared, so a
	/// dismissed overlay stays hidden even if the trigger is entered again.
	/// </summary>
	private bool showUI = false;
	private bool maskUI = false;
	public GUIStyle tutoGUIStyle;
	public Texture2D tiltImage;
	public Texture2D tiltLandScapeImage;
	public Texture2D jumpImage;
	public Texture2D gravityImage;
	public Texture2D arrow;
	public Texture2D fond;
	public int ID = 1;

	void OnTriggerEnter() {
		showUI = true;
		tutoGUIStyle.normal.textColor = Game.instance.white;
	}

	void Start ()
	{
	
	}

	void OnGUI()
	{
		if (showUI && !maskUI)
		{	tutoGUIStyle.normal.background = fond;
			GUI.Label(Game.CustomRect (0, 0, 480, 800), string.Empty, tutoGUIStyle);
			// The background is cleared before the button is drawn, so the button is invisible. It
			// still covers the whole 480 by 800 layout, so any tap dismisses the overlay.
			tutoGUIStyle.normal.background = null;
			if (GUI.Button(Game.CustomRect (0, 0, 480, 800), string.Empty, tutoGUIStyle)) {
			    maskUI = true;
			}
			switch (ID)
			{
				case 1 :
					tutoGUIStyle.font = Game.instance.gravityBold;
					Game.setFontSize(ref tutoGUIStyle, 45);
					GUI.Label(Game.CustomRect(250, 190,0,0),"Tilt the screen to \n move", tutoGUIStyle);
					// Images are drawn as the background of an empty label. The background is
					// reset to null afterwards so that later text labels show no image.
					tutoGUIStyle.normal.background = tiltImage;
					GUI.Label(Game.CustomRect (177, 323, 118, 172), string.Empty, tutoGUIStyle);
					tutoGUIStyle.font = Game.instance.gravityLight;
					tutoGUIStyle.normal.background = null;
					// Each page ends on the light font at size 30, which the final "Tap to
					// continue" label then uses.
					Game.setFontSize(ref tutoGUIStyle, 30);
					break;
				case 2 :
					tutoGUIStyle.font = Game.instance.gravityBold;
					Game.setFontSize(ref tutoGUIStyle, 45);
					GUI.Label(Game.CustomRect(240, 140,0,0),"Tap to jump", tutoGUIStyle);
					tutoGUIStyle.normal.background = jumpImage;
					GUI.Label(Game.CustomRect (169, 330, 109, 200), string.Empty, tutoGUIStyle);
					tutoGUIStyle.font = Game.instance.gravityLight;
					tutoGUIStyle.normal.background = null;
					Game.setFontSize(ref tutoGUIStyle, 30);
					break;
				case 3 :
					tutoGUIStyle.font = Game.instance.gravityBold;
					Game.setFontSize(ref tutoGUIStyle, 45);
					GUI.Label(Game.CustomRect(240, 265,0,0),"Press the \n gravity button \n & \n turn the screen", tutoGUIStyle);
					tutoGUIStyle.normal.background = tiltLandScapeImage;
					GUI.Label(Game.CustomRect (181, 400, 146, 133), string.Empty, tutoGUIStyle);
					tutoGUIStyle.normal.background = arrow;
					GUI.Label(Game.CustomRect (238, 37, 116, 107), string.Empty, tutoGUIStyle);
					tutoGUIStyle.font = Game.instance.gravityLight;
					tutoGUIStyle.normal.background = null;
					Game.setFontSize(ref tutoGUIStyle, 30);
					// Page 3 switches to italic after that reset, so its "Tap to continue" line is
					// also italic.
					tutoGUIStyle.font = Game.instance.gravityItalic;
					GUI.Label(Game.CustomRect(240, 600,0,0),"You cannot jump in \n gravity mode", tutoGUIStyle);
					break;
			}
			// An ID outside 1 to 3 draws only the background and this line, in whatever font the
			// style already holds.
			GUI.Label(Game.CustomRect(240, 700,0,0),"Tap to continue", tutoGUIStyle);
		}
	}
}
