/*
 * Runs the game as a state machine: Awake publishes a single static instance, and OnGUI draws and
 * handles the screen for the current state on each GUI pass, moving between menus, level
 * selection, play, countdown, pause, win and loss. Level loading, respawn and teardown go through
 * Levels.instance, while Victoire and Defaite end a round by freezing time with timeScale 0 and
 * switching state. Best times are kept in PlayerPrefs under keys built from the level number, and
 * the same keys decide at start-up which levels are open. Layout is given on a 480 by 800
 * reference screen and scaled by CustomRect, while font sizes and spacing scale with screen DPI.
 */
using UnityEngine;
using System.Collections;
using System;

public class Game : MonoBehaviour {

	
	/// <summary>
	/// Magnitude for both gravity directions: normal gravity points along -Y, while the inverted
	/// setting in ChangeGravity points along +X, not +Y.
	/// </summary>
	const int GRAVITY = 23;
	#region VARIABLES
	public enum STATES {
		MENU,
		LOADING_IN_PROGRESS,
		PLAY,
		SCORES,
		CREDITS,
		LOOSE,
		WIN,
		LEVEL_SELECTION,
		OPTIONS,
		DECOMPTE,
		PAUSE
	}
	
	/// <summary>
	/// Assigned in Awake; Bloc and this class reach the game through this static, so the Game that
	/// awoke last is the one used.
	/// </summary>
	public static Game instance;
	
	public STATES state = STATES.MENU;
	
	/// <summary>
	/// Seconds left in the gravity countdown, recomputed by Decompte on each DECOMPTE pass and
	/// drawn only while it is at least 1.
	/// </summary>
	public float decompte = 0;
	/// <summary>
	/// Time.time at which the countdown ends; 0 means no countdown is running, and Decompte reads
	/// that as the signal to start one.
	/// </summary>
	float decompteTarget;
	
	public GameObject tutorialScene;
	
	public GameObject herosPrefab;
	/// <summary>
	/// Highest level number that can be opened; Awake sets it from the saved times, and Victoire
	/// raises it by one when the highest open level is won.
	/// </summary>
	public int maxLevel = 1;
	/// <summary>
	/// Number of level rows drawn on the selection and score screens.
	/// </summary>
	public int maxLevelCount = 4;
	
	/// <summary>
	/// True while gravity points along +X; ChangeGravity toggles it and startGame clears it.
	/// </summary>
	[HideInInspector]
	public bool gravityInversed = false;
	
	public AudioClip intro;
	public AudioClip beat;
	
	public GameObject robotCount;
	/// <summary>
	/// Stored best time for the level just won, set at the end of Victoire; 0 means no time is
	/// stored and hides the best-score lines on the win screen.
	/// </summary>
	public float BEST_SCORE = 0 ;
	public Color gameBG;
	
	/// <summary>
	/// Hero rigidbody constraints saved when a countdown starts and put back when it ends.
	/// </summary>
	RigidbodyConstraints oldConstraints;
	
	/// <summary>
	/// Time.time when startGame ran; Victoire sets timerStop, and the difference is the round time
	/// that is shown and saved.
	/// </summary>
	public float timerStart;
	public float timerStop;
	
	public Texture2D play;
	public Texture2D playActive;
	public Texture2D score;
	public Texture2D scoreActive;
	public Texture2D achievements;
	public Texture2D achievementsActive;
	public Texture2D customize;
	public Texture2D customizeActive;
	public Texture2D settings;
	public Texture2D settingsActive;
	public Texture2D gravityImage;
	public Texture2D fondTitle;
	public Texture2D fondLoose;
	public Texture2D fondWin;
	public Texture2D fondInformations;
	
	public Texture2D buttonUnlocked;
	public Texture2D buttonUnlockedActive;
	public Texture2D buttonLocked;
	public Texture2D buttonReturn;
	public Texture2D buttonReturnActive;
	public Texture2D buttonRetry;
	public Texture2D buttonRetryActive;
	public Texture2D buttonMenu;
	public Texture2D buttonMenuActive;
	public Texture2D buttonNext;
	public Texture2D buttonNextActive;
	
	public Texture2D chrono;
	
	public Texture2D pause;
	public Texture2D pauseActive;
	
	public bool soundActivated = true;
	public bool musicActivated = true;
	
	/// <summary>
	/// Channels are given on a 0 to 255 scale and divided down to Unity's 0 to 1 range.
	/// </summary>
	public Color grey = new Color(40.0f/255.0f,40.0f/255.0f,40.0f/255.0f);
	public Color white = new Color(220.0f/255.0f,220.0f/255.0f,220.0f/255.0f);
	
	public Font gravityLight;
	public Font gravityBold;
	public Font gravityItalic;
	
	/// <summary>
	/// Scratch copy for changing only the y of a style's contentOffset, since the property returns
	/// a Vector2 struct that cannot be edited in place.
	/// </summary>
	Vector2 contentOffset;
	/// <summary>
	/// Shared by the level selection and score lists, so a scroll position carries over between
	/// those two screens.
	/// </summary>
	private Vector2 scrollPos = new Vector2(0,0);
	
	public GUISkin scrollBarSkin;
	
	public GUIStyle MainGUIStyle;
	public GUIStyle decompteStyle;
	public GUIStyle timerStyle;
	#endregion
	
	#region PROPERTIES
	#endregion

	#region CONSTRUCTOR
	#endregion

	#region OTHER FUNCTIONS
	void Awake () {
		instance = this;

		// Keeps the screen from dimming while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	
		// The intro clip is loaded first so that music, when enabled, starts with it.
		audio.clip = intro;
		// Settings are stored as the strings bool.ToString writes, so only "True" reads back as
		// on; any other stored string turns the setting off.
		if (PlayerPrefs.HasKey("musicActivated")){
			musicActivated = PlayerPrefs.GetString("musicActivated").Equals("True");
		}
		if (PlayerPrefs.HasKey("soundActivated")){
			soundActivated = PlayerPrefs.GetString("soundActivated").Equals("True");
		}
		if (musicActivated){
			audio.Play();
		}
	
		// Scans timeOfLevel001, 002 and so on, and stops at the first missing key: with times
		// saved for levels 1 to 3, maxLevel ends at 4. A gap ends the scan, so saved levels after
		// it do not count; with no keys at all maxLevel keeps its serialized value.
		string s = string.Empty;
		for (int i = 1;i<1000;i++){
			s = "timeOfLevel"+i.ToString("000");
			if (PlayerPrefs.HasKey(s)){
				maxLevel = i+1;
			}else{
				break;
			}
		}	
	}

	/// <summary>
	/// Font styles and scrollbar sizes are scaled once here, and normal downward gravity is set
	/// before any round starts.
	/// </summary>
	void Start(){
		setFontSize(ref decompteStyle, 110);
		setFontSize(ref timerStyle, 30);
		Physics.gravity = new Vector3(0,-GRAVITY,0);
		
		// Scrollbar padding and widths go through the same DPI scaling as the fonts, so the bar
		// keeps its proportions on dense screens.
		scrollBarSkin.verticalScrollbar.padding.left = calculateLengthFromDPI(1);
		scrollBarSkin.verticalScrollbar.padding.top = calculateLengthFromDPI(1);
		scrollBarSkin.verticalScrollbar.padding.bottom = calculateLengthFromDPI(1);
		scrollBarSkin.verticalScrollbar.fixedWidth = calculateLengthFromDPI(17)+1;
		scrollBarSkin.verticalScrollbarThumb.fixedWidth = calculateLengthFromDPI(16);
	}
	/// <summary>
	/// Keeps the lowest time per level: when a stored time is already smaller than the new one it
	/// returns early, otherwise the new time is written. Example: stored 42.5 and new 50 leaves
	/// 42.5; new 40 overwrites it with 40.
	/// </summary>
	void addScore(int level, float score){
		string s = "timeOfLevel"+level.ToString("000");
		if (PlayerPrefs.HasKey(s) && PlayerPrefs.GetFloat(s)<score){
			return;
		}
		PlayerPrefs.SetFloat(s,score);
	}
	/// <summary>
	/// Unity can call this several times per frame, once per GUI event. The single MainGUIStyle is
	/// reconfigured before each control, so each case sets the background, color, font and offset
	/// it needs instead of relying on what an earlier control left.
	/// </summary>
	void OnGUI(){		
		switch (state){
			case STATES.LEVEL_SELECTION :
				MainGUIStyle.normal.background = fondTitle;
			GUI.Box(CustomRect(0,0,480,80),string.Empty,MainGUIStyle);
				
				MainGUIStyle.normal.textColor = grey;
				setFontSize(ref MainGUIStyle,42);
			contentOffset = MainGUIStyle.contentOffset;contentOffset.y = calculateLengthFromDPI(4);MainGUIStyle.contentOffset = contentOffset;
				MainGUIStyle.alignment = TextAnchor.MiddleCenter;
				MainGUIStyle.font = gravityBold;
				GUI.Label(CustomRect(302,40,0,0),"Selection", MainGUIStyle);
				MainGUIStyle.font = gravityLight;
				GUI.Label(CustomRect(145,40,0,0),"Level", MainGUIStyle);
				setFontSize(ref MainGUIStyle,25);

				// The list area is placed in reference coordinates, while the buttons inside use
				// DPI-scaled pixels, so the two scale differently from screen to screen.
				GUILayout.BeginArea(CustomRect(78,156,357,450));
			MainGUIStyle.normal.background = null;
				// GUI.skin is switched to the scrollbar skin and not set back, so later GUI calls
				// in this pass use it too.
				GUI.skin = scrollBarSkin;
				scrollPos = GUILayout.BeginScrollView(scrollPos);
				
				MainGUIStyle.normal.background = play;
				
				MainGUIStyle.normal.textColor = grey;
				MainGUIStyle.normal.background = buttonUnlocked;
				MainGUIStyle.active.background = buttonUnlockedActive;
				// Instantiates the tutorial scene under the Levels object and starts it directly;
				// currentLevel 0 marks the tutorial, which hides Retry on the win screen and skips
				// DestroyLevel in Victoire.
				if (GUILayout.Button("Tutorial",MainGUIStyle,GUILayout.Width(calculateLengthFromDPI(325)), GUILayout.Height(calculateLengthFromDPI(45)))){
					GameObject go = Instantiate(tutorialScene) as GameObject;
					go.transform.parent = Levels.instance.transform;
					startGame();
					Camera.main.backgroundColor = gameBG;
					Levels.instance.currentLevel = 0;
				}	
				GUILayout.Space(calculateLengthFromDPI(9));
				// Levels up to maxLevel get active buttons; the rest are drawn in the locked
				// style, and clicking them does nothing.
				for (int i = 1;i<=maxLevelCount;i++){
					if (i<=maxLevel){
						MainGUIStyle.normal.textColor = grey;
						MainGUIStyle.normal.background = buttonUnlocked;
						MainGUIStyle.active.background = buttonUnlockedActive;
						if (GUILayout.Button("Level "+i.ToString(),MainGUIStyle,GUILayout.Width(calculateLengthFromDPI(325)), GUILayout.Height(calculateLengthFromDPI(45)))){
							// State moves to LOADING_IN_PROGRESS before LoadLevel is called, so
							// this screen is not drawn again after the click.
							state = STATES.LOADING_IN_PROGRESS;
							Levels.instance.LoadLevel(i);
						}
					}else{
						MainGUIStyle.normal.textColor = white;
						MainGUIStyle.normal.background = buttonLocked;
						MainGUIStyle.active.background = null;
						if (GUILayout.Button("Level "+i.ToString(),MainGUIStyle,GUILayout.Width(calculateLengthFromDPI(325)), GUILayout.Height(calculateLengthFromDPI(45)))){
						}
					}
					GUILayout.Space(calculateLengthFromDPI(9));
				}
				MainGUIStyle.normal.textColor = grey;
				// Negative space cancels the gap added after the last row, so the scroll content
				// ends at the last button.
				GUILayout.Space(calculateLengthFromDPI(-9));
				GUILayout.EndScrollView();
				GUILayout.EndArea();
				
				MainGUIStyle.normal.background = buttonReturn;
				MainGUIStyle.active.background = buttonReturnActive;
				if (GUI.Button(CustomRect(77.5f,658.299f,325,45),"Return", MainGUIStyle)){
					state = STATES.MENU;
			}

				break;
		case STATES.MENU:
				MainGUIStyle.normal.background = null;
				MainGUIStyle.normal.textColor = white;
				setFontSize(ref MainGUIStyle,66);
			contentOffset = MainGUIStyle.contentOffset;contentOffset.y = calculateLengthFromDPI(8);MainGUIStyle.contentOffset = contentOffset;
				MainGUIStyle.alignment = TextAnchor.MiddleCenter;
				MainGUIStyle.font = gravityBold;
				GUI.Label(CustomRect(306,159,0,0),"Cube", MainGUIStyle);
				MainGUIStyle.font = gravityLight;
				GUI.Label(CustomRect(173,100,0,0),"Gravity", MainGUIStyle);
			
				setFontSize(ref MainGUIStyle,28);
				
				MainGUIStyle.normal.textColor = grey;
				MainGUIStyle.active.textColor = white;
			contentOffset = MainGUIStyle.contentOffset;contentOffset.y = calculateLengthFromDPI(3);MainGUIStyle.contentOffset = contentOffset;
			
				MainGUIStyle.normal.background = play;
				MainGUIStyle.active.background = playActive;
				if (GUI.Button(CustomRect(65,261,350,60),"Play", MainGUIStyle)){
					state = STATES.LEVEL_SELECTION;
				}
				
				MainGUIStyle.normal.background = score;
				MainGUIStyle.active.background = scoreActive;
				if (GUI.Button(CustomRect(65,346,350,60),"Scores", MainGUIStyle)){
					state = STATES.SCORES;
				}
				
				MainGUIStyle.normal.background = achievements;
				MainGUIStyle.active.background = achievementsActive;
				if (GUI.Button(CustomRect(65,431,350,60),"Achievements", MainGUIStyle)){
				}
				
				MainGUIStyle.normal.background = customize;
				MainGUIStyle.active.background = customizeActive;
				if (GUI.Button(CustomRect(65,516,350,60),"Customize", MainGUIStyle)){
				}
				
				MainGUIStyle.normal.background = settings;
				MainGUIStyle.active.background = settingsActive;
				if (GUI.Button(CustomRect(65,601,350,60),"Settings", MainGUIStyle)){
					state = STATES.OPTIONS;
				}
				
				
				break;	
		case STATES.OPTIONS:
				MainGUIStyle.normal.background = fondTitle;
				GUI.Box(CustomRect(0,0,480,80),string.Empty,MainGUIStyle);
				
				MainGUIStyle.normal.textColor = grey;
				setFontSize(ref MainGUIStyle,42);
			contentOffset = MainGUIStyle.contentOffset;contentOffset.y = calculateLengthFromDPI(5);MainGUIStyle.contentOffset = contentOffset;
				MainGUIStyle.alignment = TextAnchor.MiddleCenter;
				MainGUIStyle.font = gravityBold;
				GUI.Label(CustomRect(280,40,0,0),"Settings", MainGUIStyle);
				MainGUIStyle.font = gravityLight;
				GUI.Label(CustomRect(165,40,0,0),"My", MainGUIStyle);
				setFontSize(ref MainGUIStyle,28);
			MainGUIStyle.onActive.background = fondTitle;
			
				// Each toggle is written at once as "True" or "False", the form Awake reads back
				// on the next start.
				if (GUI.Button(CustomRect(65,250,350,65),(soundActivated?"Sound ON":"Sound OFF"),MainGUIStyle)){
					soundActivated = !soundActivated;
					PlayerPrefs.SetString("soundActivated",soundActivated.ToString());
				}
				if (GUI.Button(CustomRect(65,350,350,65),(musicActivated?"Music ON ":"Music OFF"),MainGUIStyle)){
					musicActivated = !musicActivated;
					PlayerPrefs.SetString("musicActivated",musicActivated.ToString());
					// Music starts or stops the current clip at once, while the sound setting only
					// gates the countdown sound played from the gravity button.
					if (musicActivated){
						audio.Play();
					}else{
						audio.Stop();
					}
				}
				// Deletes every PlayerPrefs key, including the sound and music settings and all
				// saved times, then quits the application.
				if (GUI.Button(CustomRect(65,450,350,65),"Erase progression",MainGUIStyle)){
					PlayerPrefs.DeleteAll();
					Application.Quit();
				}
				
				if (GUI.Button(CustomRect(65,550,350,65),"Return", MainGUIStyle)){
					state = STATES.MENU;
				}
				
				break;	
			case STATES.SCORES :
				MainGUIStyle.normal.background = fondTitle;
				GUI.Box(CustomRect(0,0,480,80),string.Empty,MainGUIStyle);
				
				MainGUIStyle.normal.textColor = grey;
				setFontSize(ref MainGUIStyle,42);
			contentOffset = MainGUIStyle.contentOffset;contentOffset.y = calculateLengthFromDPI(5);MainGUIStyle.contentOffset = contentOffset;
				MainGUIStyle.alignment = TextAnchor.MiddleCenter;
				MainGUIStyle.font = gravityBold;
				GUI.Label(CustomRect(260,40,0,0),"Scores", MainGUIStyle);
				MainGUIStyle.font = gravityLight;
				GUI.Label(CustomRect(150,40,0,0),"My", MainGUIStyle);
				setFontSize(ref MainGUIStyle,28);
			
			
			GUILayout.BeginArea(CustomRect(77.5f,156,357,450));
			MainGUIStyle.normal.background = null;
				GUI.skin = scrollBarSkin;
				scrollPos = GUILayout.BeginScrollView(scrollPos);
				
				MainGUIStyle.normal.background = play;
				
			string tempS = string.Empty;
			// A row shows a time only when one is saved for that level; otherwise it is drawn in
			// the locked style, whether or not the level is open.
			for (int i = 1;i<=maxLevelCount;i++){
				
				MainGUIStyle.normal.textColor = grey;
				MainGUIStyle.normal.background = buttonUnlocked;
				MainGUIStyle.active.background = buttonUnlockedActive;

				tempS = "timeOfLevel"+i.ToString("000");
				if (PlayerPrefs.HasKey(tempS)){
					// Minutes and seconds are both floored, so 119.6 s shows as 01:59.
					GUILayout.Label("Level "+i.ToString()+"                "+Mathf.Floor(PlayerPrefs.GetFloat(tempS)/60).ToString("00")+":"+Mathf.FloorToInt(PlayerPrefs.GetFloat(tempS)%60).ToString("00"),MainGUIStyle, GUILayout.Width(calculateLengthFromDPI(325)), GUILayout.Height(calculateLengthFromDPI(45)));
				}else{
					MainGUIStyle.normal.textColor = white;
					MainGUIStyle.normal.background = buttonLocked;
					MainGUIStyle.active.background = null;
					GUILayout.Label("Level "+i.ToString(),MainGUIStyle, GUILayout.Width(calculateLengthFromDPI(325)), GUILayout.Height(calculateLengthFromDPI(45)));
				}
					GUILayout.Space(calculateLengthFromDPI(9));
				}
				MainGUIStyle.normal.textColor = grey;
				GUILayout.Space(calculateLengthFromDPI(-9));
				GUILayout.EndScrollView();
				GUILayout.EndArea();
				
				MainGUIStyle.normal.background = buttonReturn;
				MainGUIStyle.active.background = buttonReturnActive;
			if (GUI.Button(CustomRect(77,658,325,45),"Return", MainGUIStyle)){
					state = STATES.MENU;
				}
				break;	
			case STATES.PLAY :
				MainGUIStyle.normal.background = chrono;
			MainGUIStyle.active.background = null;
			GUI.Box(CustomRect(20.614f,27.792f,97.791f,33.417f),string.Empty, MainGUIStyle);
			
			timerStyle.normal.textColor = grey;
			setFontSize(ref timerStyle,26);
			timerStyle.alignment = TextAnchor.MiddleCenter;
			contentOffset = timerStyle.contentOffset;contentOffset.y = calculateLengthFromDPI(2);timerStyle.contentOffset = contentOffset;
				// Uses Time.time, which stands still while the game is paused with timeScale set
				// to 0. Paused time is therefore not in the shown time.
				GUI.Label(CustomRect(67.51f,44,0,0),Mathf.Floor((Time.time-timerStart)/60).ToString("00")+":"+Mathf.FloorToInt((Time.time-timerStart)%60).ToString("00"),timerStyle);
				
				MainGUIStyle.normal.background = gravityImage;
			MainGUIStyle.active.background = null;
				// Plays the countdown sound when sound is on, then starts ChangeGravity, which
				// switches to DECOMPTE at once and flips gravity two seconds later.
				if (GUI.Button(CustomRect(377.727f,22.667f,79,79), string.Empty, MainGUIStyle)){
					if (soundActivated){
						robotCount.audio.Play();
					}
				StartCoroutine(ChangeGravity());
				}
				
				MainGUIStyle.normal.background = pause;
				MainGUIStyle.active.background = pauseActive;
				MainGUIStyle.normal.textColor = grey;
				MainGUIStyle.active.textColor = white;
				setFontSize(ref MainGUIStyle,20);
				MainGUIStyle.alignment = TextAnchor.MiddleCenter;
			contentOffset = MainGUIStyle.contentOffset;contentOffset.y = calculateLengthFromDPI(2);MainGUIStyle.contentOffset = contentOffset;
				// With timeScale at 0, physics and Time.time stop until a button on the pause
				// screen sets timeScale back to 1.
				if (GUI.Button(CustomRect(20.614f,71.877f,97.791f,25.164f),"Pause",MainGUIStyle)){
					state = STATES.PAUSE;
					Time.timeScale = 0f;
				}
			
			MainGUIStyle.normal.background = null;
			MainGUIStyle.active.background = null;
				break;
			case STATES.DECOMPTE :
				// The countdown advances only when the GUI runs; Time.time does not change within
				// a frame, so repeated passes in one frame compute the same value.
				Decompte();
			// Format "0" rounds, so 2.6 seconds shows "3"; below 1, and on the first pass when
			// decompte is negative, nothing is shown.
			GUI.Label(CustomRect(210,370,60,60),(decompte>=1)?decompte.ToString("0"):string.Empty,decompteStyle);
				break;
			case STATES.WIN :
				MainGUIStyle.normal.background = fondWin;
				GUI.Box(CustomRect(0,0,480,80),string.Empty,MainGUIStyle);
				
				MainGUIStyle.normal.textColor = white;
				setFontSize(ref MainGUIStyle,42);
			contentOffset = MainGUIStyle.contentOffset;contentOffset.y = calculateLengthFromDPI(5);MainGUIStyle.contentOffset = contentOffset;
				MainGUIStyle.alignment = TextAnchor.MiddleCenter;
				GUI.Label(CustomRect(280,40,0,0),"WIN", MainGUIStyle);
				MainGUIStyle.font = gravityLight;
				GUI.Label(CustomRect(180,40,0,0),"YOU", MainGUIStyle);
				
				MainGUIStyle.normal.background = fondInformations;
				GUI.Label(CustomRect(55,145,370,300),string.Empty, MainGUIStyle);
				
				setFontSize(ref MainGUIStyle,28);
			
				MainGUIStyle.normal.background = null;
				MainGUIStyle.normal.textColor = grey;
				MainGUIStyle.alignment = TextAnchor.MiddleCenter;
				MainGUIStyle.font = gravityBold;
				GUI.Label(CustomRect(240,195,0,0),"Informations", MainGUIStyle);
				
				
				setFontSize(ref MainGUIStyle,20);
				
				MainGUIStyle.normal.textColor = white;
				MainGUIStyle.alignment = TextAnchor.MiddleLeft;
			MainGUIStyle.normal.background = null;
				MainGUIStyle.font = gravityLight;
				GUI.Label(CustomRect(95,240,350,65),"Your current score :", MainGUIStyle);
			MainGUIStyle.font = gravityBold;
				GUI.Label(CustomRect(95,270,350,65),Mathf.Floor((timerStop-timerStart)/60).ToString("00")+":"+Mathf.FloorToInt((timerStop-timerStart)%60).ToString("00"), MainGUIStyle);
			
			// A best score of 0 means no saved time, so these lines are hidden.
			if (BEST_SCORE != 0){
				MainGUIStyle.font = gravityLight;
				GUI.Label(CustomRect(95,330,350,65),"Your best score :", MainGUIStyle);
				MainGUIStyle.font = gravityBold;
				GUI.Label(CustomRect(95,360,350,65),Mathf.Floor(BEST_SCORE/60).ToString("00")+":"+Mathf.FloorToInt(BEST_SCORE%60).ToString("00"), MainGUIStyle);
			}
			contentOffset = MainGUIStyle.contentOffset;contentOffset.y = calculateLengthFromDPI(0);MainGUIStyle.contentOffset = contentOffset;
				MainGUIStyle.normal.textColor = grey;
				MainGUIStyle.font = gravityLight;
				MainGUIStyle.alignment = TextAnchor.MiddleCenter;

			MainGUIStyle.normal.background = buttonNext;
			MainGUIStyle.active.background = buttonNextActive;
			// In the tutorial (currentLevel 0) Retry is not drawn and Next moves down to 590;
			// otherwise Next sits at 520 and Retry takes 590.
			if (GUI.Button(CustomRect(80,((Levels.instance.currentLevel!=0)?520:590),325,45),"Next", MainGUIStyle)){
					Levels.instance.NextLevel();
				// Each way out of this screen sets timeScale back to 1, undoing the freeze from
				// Victoire.
				Time.timeScale = 1.0f;
				}
			
			if (Levels.instance.currentLevel!=0){
				MainGUIStyle.normal.background = buttonRetry;
				MainGUIStyle.active.background = buttonRetryActive;
				if (GUI.Button(CustomRect(80, 590,325,45),"Retry", MainGUIStyle)){
						Levels.instance.LoadLevel(Levels.instance.currentLevel);
					Time.timeScale = 1.0f;
				}
			}
				MainGUIStyle.normal.background = buttonMenu;
				MainGUIStyle.active.background = buttonMenuActive;
				if (GUI.Button(CustomRect(80, 660,325,45),"Menu", MainGUIStyle)){
					state = STATES.MENU;
					Levels.instance.DestroyLevel();
				Time.timeScale = 1.0f;
				}
			
				break;
			case STATES.LOOSE :
				MainGUIStyle.normal.background = fondLoose;
				GUI.Label(CustomRect(0,0,480,800),string.Empty, MainGUIStyle);
				
				MainGUIStyle.normal.background = buttonRetry;
				MainGUIStyle.active.background = buttonRetryActive;
				if (GUI.Button(CustomRect(80,343,325,45),"Retry", MainGUIStyle)){
					Levels.instance.RespawnHero();
				Time.timeScale = 1.0f;
				}
			
				MainGUIStyle.normal.background = buttonMenu;
				MainGUIStyle.active.background = buttonMenuActive;
				// Returns to the menu and removes the level; the camera background stays grey as
				// Defaite set it.
				if (GUI.Button(CustomRect(80,413,325,45),"Menu", MainGUIStyle)){
					state = STATES.MENU;
				Levels.instance.DestroyLevel();
				Time.timeScale = 1.0f;
				}
				break;
		case STATES.PAUSE:
			MainGUIStyle.normal.background = fondLoose;
			GUI.Label(CustomRect(0,0,480,800),string.Empty, MainGUIStyle);
			
			MainGUIStyle.normal.background = buttonNext;
			MainGUIStyle.active.background = buttonNextActive;
			if (GUI.Button(CustomRect(80,283,325,45),"Resume", MainGUIStyle)){
				Time.timeScale = 1.0f;
				state = STATES.PLAY;
				}
			
			MainGUIStyle.normal.background = buttonRetry;
			MainGUIStyle.active.background = buttonRetryActive;
			if (GUI.Button(CustomRect(80,363,325,45),"Retry", MainGUIStyle)){
				state = STATES.PLAY;
				Levels.instance.RespawnHero();
				Time.timeScale = 1.0f;
			}
			
			MainGUIStyle.normal.background = buttonMenu;
			MainGUIStyle.active.background = buttonMenuActive;
			if (GUI.Button(CustomRect(80,443,325,45),"Menu", MainGUIStyle)){
				state = STATES.MENU;
				// Sets the menu background color back, since play uses gameBG.
				Camera.main.backgroundColor = grey;
				Levels.instance.DestroyLevel();
				Time.timeScale = 1.0f;
				}
			break;
			case STATES.CREDITS :
				MainGUIStyle.normal.background = buttonReturn;
				if (GUI.Button(CustomRect(65,550,350,65),"Return", MainGUIStyle)){
					state = STATES.MENU;
				}
				break;
		}		
	}
	/// <summary>
	/// Entering DECOMPTE makes Decompte freeze the hero for three seconds, and gravity flips after
	/// two of them. WaitForSeconds uses scaled time, so it also stops while timeScale is 0.
	/// Inverted gravity points along +X and normal gravity along -Y, both of magnitude GRAVITY.
	/// </summary>
	IEnumerator ChangeGravity(){
		state = STATES.DECOMPTE;
		yield return new WaitForSeconds(2f);
		gravityInversed = !gravityInversed;
		if (gravityInversed){
			Physics.gravity = new Vector3(GRAVITY,0,0);
		}else{
			Physics.gravity = new Vector3(0,-GRAVITY,0);
		}
	}
	/// <summary>
	/// The first call, with decompteTarget 0, sets the end three seconds ahead and freezes the hero
	/// by saving and replacing its constraints. On that call decompte is computed from the old
	/// target 0 and comes out negative, which the label hides. Example: started at 10 s, the target
	/// is 13; at 10.6 decompte is 2.4 and shows "2"; at 12.2 it is 0.8 and shows nothing.
	/// </summary>
	void Decompte(){
		decompte = decompteTarget - Time.time;
		if (decompteTarget == 0){
			decompteTarget = Time.time + 3;
			oldConstraints = Hero.instance.gameObject.rigidbody.constraints;
			Hero.instance.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
		// Once the target has passed, both fields go back to 0 so the next countdown starts fresh,
		// the saved constraints are restored, and play resumes.
		if (Time.time > decompteTarget){
			decompte = 0;
			decompteTarget = 0;
			Hero.instance.gameObject.rigidbody.constraints = oldConstraints;
			state = STATES.PLAY;
		}
	}
	/// <summary>
	/// Ends a won round: destroys the level unless it is the tutorial, freezes time, records
	/// timerStop, saves the time and reads back the stored best. Because GetBestScore runs after
	/// addScore, BEST_SCORE includes this run and is never larger than the current time.
	/// </summary>
	public void Victoire(){
		if (Levels.instance.currentLevel!=0){
			Levels.instance.DestroyLevel();
		}
		Time.timeScale = 0f;
		timerStop = Time.time;
		// Example: with maxLevel 3, winning level 3 opens level 4; winning level 2 changes
		// nothing.
		if (maxLevel == Levels.instance.currentLevel){
			maxLevel ++;
		}
		state = STATES.WIN;
		Camera.main.backgroundColor = grey;
		// Tutorial times are saved under timeOfLevel000, which the scan in Awake does not read
		// because it starts at 1.
		addScore(Levels.instance.currentLevel, timerStop-timerStart);
		if (musicActivated){
			audio.Stop();
			audio.clip = intro;
			audio.Play();
		}
		BEST_SCORE = GetBestScore();
	}
	float GetBestScore(){
		string s = "timeOfLevel"+Levels.instance.currentLevel.ToString("000");
		if (PlayerPrefs.HasKey(s)){
			return PlayerPrefs.GetFloat(s);
		}
		return 0f;
	}
	/// <summary>
	/// Freezes time and shows the loss screen; unlike Victoire, it neither destroys the level nor
	/// saves a time, so Retry can respawn the hero in the same level.
	/// </summary>
	public void Defaite(){
		Time.timeScale = 0f;
		Game.instance.state = STATES.LOOSE;
		Camera.main.backgroundColor = grey;
		if (musicActivated){
			audio.Stop();
			audio.clip = intro;
			audio.Play();
		}
	}
	/// <summary>
	/// Scales x and width by Screen.width/480 and y and height by Screen.height/800; on a 960 by
	/// 1600 screen, (100,200,50,50) becomes (200,400,100,100). Each axis scales on its own, so
	/// proportions follow the screen's aspect ratio.
	/// </summary>
	public static Rect CustomRect(float left, float top, float width, float height){
		return new Rect(left*Screen.width/480, top*Screen.height/800, width*Screen.width/480, height*Screen.height/800);
	}
	/// <summary>
	/// Starts the round timer, sets gravity back to normal if it was inverted, enters PLAY and
	/// switches music to the beat clip when music is on.
	/// </summary>
	public void startGame(){
		timerStart = Time.time;
		if (gravityInversed){
			Physics.gravity = new Vector3(0,-GRAVITY,0);
			gravityInversed = false;
		}
		state = STATES.PLAY;
		if (musicActivated){
			audio.Stop();
			audio.clip = beat;
			audio.Play();
		}
	}
	#endregion
		
	#region UNITY FUNCTIONS
	#endregion
	
	#region EVENTS
	#endregion
	
	/// <summary>
	/// Multiplies a base size by ceil(dpi/14) and then divides by 14 in integer math: at dpi 326,
	/// ceil(23.29) is 24, so 28 becomes 24*28/14 = 48. When Unity reports dpi 0 the base size is
	/// used unchanged.
	/// </summary>
	public static void setFontSize (ref GUIStyle style, int taille) {
	style.fontSize = (Screen.dpi != 0)?(Mathf.CeilToInt(Screen.dpi/14)*taille/14):taille;
	}
	/// <summary>
	/// Uses the same scaling as setFontSize for pixel lengths; at dpi 326, 9 becomes 24*9/14 = 15,
	/// and -9 becomes -15 because integer division truncates toward zero.
	/// </summary>
	public static int calculateLengthFromDPI(int length){
		return (Screen.dpi != 0)?(Mathf.CeilToInt(Screen.dpi/14)*length/14):length;
	}
}
