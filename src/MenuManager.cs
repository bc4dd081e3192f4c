/*
 * Drives a menu built from inspector-configured pages: Update reads the mouse, hit-tests the
 * current page's active buttons, plays hover and click sounds, and starts loading the "Game" scene
 * when either action button is clicked. Page changes always go through menuPageNext; with no fade
 * running they apply at the end of the same Update, while SetNextPage starts a fade to black whose
 * midpoint swaps the page before clearing. OnGUI draws backgrounds and buttons and recomputes each
 * button's hit rectangle while drawing, so Update tests against the rectangles from the last GUI
 * pass. Once a scene load starts, Update does nothing further.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuManager : MonoBehaviour
{
	public enum MenuPage
	{
		GARRITO_LOGO,
		MAIN_MENU,
		NONE
	}
	/// <summary>
	/// menuPageCurr is the page drawn and hit-tested; menuPageNext is the requested page, copied
	/// into menuPageCurr by UpdateMenu.
	/// </summary>
	public MenuPage				menuPageCurr = MenuPage.GARRITO_LOGO;
	protected MenuPage			menuPageNext = MenuPage.GARRITO_LOGO;
	
	public float 				crossfadeDelay = 5.0f;
	public float				crossfadeTime = 2.0f;

	/// <summary>
	/// Comparing against the previous hovered button plays the hover sound once per change rather
	/// than every frame.
	/// </summary>
	protected MenuManagerItem	lastHover = null;

	public List<Texture> 		backgrounds;
	public Texture fadingTexture;

	public Texture GarritoLogo;
	public GUIStyle menuItem;
	public GUIStyle menuItemSelected;
	public GUIStyle menuItemDisabled;
	public GUIStyle menuItemTitle;

	public enum ItemId
	{
		LOGO,
		BUTTON_CLASSIFIC,
		BUTTON_NEW_GAME
	}
	/////////////////////
	[System.Serializable]
	public class MenuManagerItem
	{
		/// <summary>
		/// Fractions of the screen size; RenderButtons multiplies them by Screen.width and
		/// Screen.height, so x 0.5 on a 1920-wide screen puts the left edge at 960 pixels.
		/// </summary>
		public Rect virtualPosition;
		
		[HideInInspector]
		public Rect position;
		public bool isButton;
		public bool isButtonActive;
		[HideInInspector]
		public bool onHover;
		[HideInInspector]
		public float onHoverTime;

		public ItemId buttonId;
		public Texture resource;
		public Texture resourceBack;
		public string text;
		public float textoffsetX;
		public float textoffsetY;
		[HideInInspector]
			public MenuPage menuPage;
		
		/// <summary>
		/// Stays at its default until the first GUI pass draws the button, so nothing can be
		/// hovered before then.
		/// </summary>
		[HideInInspector]
		public Rect hitTesting;
	};
	
	[System.Serializable]
	public class MenuManagerPage
	{
		public MenuPage menuPage = MenuPage.GARRITO_LOGO;
		public Texture BackGround;
		public List<MenuManagerItem> buttons;
	};

	public List<MenuManagerPage> pages;
	/////////////////////
	protected bool 	fade = false;
	/// <summary>
	/// Overlay alpha from 0 to 1 while fade is true; fadeDir +1 darkens and -1 clears at one unit
	/// per second, so each half of a fade lasts one second.
	/// </summary>
	protected float 	fadeTime = 0.0f;
	protected float	fadeDir = 0.0f;

	protected bool changeLevelRequested = false;
	/// <summary>
	/// Set by LoadLevel; nothing here clears it, so input and page handling stop for the rest of
	/// the load.
	/// </summary>
	protected bool changeLevelStreaming = false;
	protected float changeLevelProgress = 0.0f;

	protected Vector2 	pointer = new Vector2 (0,0);
	/// <summary>
	/// Mouse-down state from the previous and current FillInputData calls; a click fires only on
	/// the false-to-true edge.
	/// </summary>
	protected bool		clickOld = false;
	protected bool		clickNew = false;

	public AudioClip audioMenuMusic;
	public AudioClip audioMenuMusicWin;
	public AudioClip audioMenuMusicLose;
	public AudioClip audioMenuMusicWinner;
	public AudioClip audioMenuMusicCredits;
	public AudioClip audioScore;

	public GameObject soundClick;
	public GameObject soundOnHover;
	
	public List<string> loadingTips;
	
	public bool		forceMenuPage = false;
	
	public bool	testingMenu = false;
	public bool	testingFastGame = false;
	public bool	testingPlacer = false;
	public bool	testingHits = false;
	public ItemId		placerPageItem = ItemId.LOGO;
	
	///REAL LAYOUT AND TIMINGS/////////////////
	protected float menuTimer = 0.0f;
	
	protected float crossfadeTimer = 0.0f;
	protected int crossfadeId0 = 0;
	protected int crossfadeId1 = 0;
	
	protected int	scoreStep = 0;
	protected float scoreTime = 0.0f;
	
	protected int menuItemFontSize;
	protected int menuItemSelectedFontSize;
	protected int menuItemDisabledFontSize;
	protected int menuItemTitleFontSize;
	
	protected int winReportItemFontSize;
	protected int winTotalReportItemFontSize;
	/////////////////////////////
	
	public static bool HasSkipped()
	{
		// True while either mouse button is held or on the frame any key goes down.
		if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.anyKeyDown)
		{
			return true;
		}
		return false;
	}
	
	public static string FormatTime(float time)
	{
		// Example: 125.7 seconds gives minutes 2 and seconds 5, which the zero padding turns into
		// "2:05".
		int minutes = (int)(time / 60.0f);
		int seconds = (int)(time - minutes * 60.0f);
		string tm = minutes.ToString();
		if (seconds < 10)
			tm = tm + ":0" + seconds;
		else
			tm = tm + ":" + seconds;
		return tm;
	}
	
	public void LoadLevel(string name)
	{
		changeLevelStreaming = true;
		changeLevelProgress = 0.0f;
		AsyncOperation async = Application.LoadLevelAsync(name);
		StartCoroutine(LoadLevelAsync (async));
	}
	
	public void SetNextPage(MenuPage next)
	{
		menuPageNext = next;
		Fade ();
	}
	
	IEnumerator LoadLevelAsync(AsyncOperation async)
	{
		while (!async.isDone)
		{
			changeLevelProgress = async.progress;
			yield return null;
		}
	}
	
	private void GetNewSlide ()
	{
		if (backgrounds == null || backgrounds.Count < 2)
			return;
		
		// Draws random indices until one differs from crossfadeId0; the early return for fewer
		// than two backgrounds keeps this loop from running forever.
		while (crossfadeId0 == crossfadeId1)
		{
			crossfadeId1 = Random.Range (0, backgrounds.Count);
		}
	}
	
	private void AddLevelButtons (float x, string text, ItemId id, ItemId idLock, Texture tex)
	{

	}

	private void Start ()
	{
		foreach (var page in pages)
		{
			foreach (var but in page.buttons)
			{
				but.menuPage = page.menuPage;
			}
		}
		
		// Without this, a start page other than GARRITO_LOGO set in the inspector would be
		// replaced by menuPageNext's initial value on the first Update.
		menuPageNext = menuPageCurr;

		lastHover = null;

		menuItemFontSize = menuItem.fontSize;
		menuItemSelectedFontSize = menuItemSelected.fontSize;
		menuItemDisabledFontSize = menuItemDisabled.fontSize;
		menuItemTitleFontSize = menuItemTitle.fontSize;
	}

	private void Fade ()
	{
		// fadeTime is not reset, so starting while a fade is clearing reverses it from the current
		// alpha.
		fade = true;
		fadeDir = 1.0f;
	}
	
	private void PageChanged ()
	{
	}
	
	private void SaveStatus ()
	{

	}
	
	private void UpdateMenu ()
	{
		if (menuPageCurr != menuPageNext)
		{
			PageChanged ();
			// Resets menuTimer so it measures time spent on the new page.
			menuTimer = 0.0f;
			menuPageCurr = menuPageNext;
		}
	}
	
	private void Update ()
	{
		if (changeLevelStreaming)
			return;
		
		Vector3 mop = Input.mousePosition;
		// The request still flows through menuPageNext, so the swap happens in UpdateMenu later in
		// this Update unless a fade is running.
		if ((menuPageCurr == MenuPage.GARRITO_LOGO) && (Input.GetMouseButtonDown(0)))
		{
			menuPageNext = MenuPage.MAIN_MENU;
		}			
		
		// Flips Input's bottom-left origin to the GUI's top-left origin used by the hit
		// rectangles; mouse y 100 on a 1080-high screen becomes 980.
		FillInputData(mop.x, Screen.height - mop.y, Input.GetMouseButtonDown(0));
		CheckButtons();

		menuTimer += Time.deltaTime;
		crossfadeTimer += Time.deltaTime;
		
		if (fade == true)
		{
			fadeTime += fadeDir * Time.deltaTime;
			if (fadeDir < 0.0f)
			{
				// Once fully clear the fade ends, and the else branch applies page changes
				// directly again.
				if (fadeTime <= 0.0f)
				{
					fade = false;
					fadeTime = 0.0f;
				}
			}
			else
			{
				// At full black the page swaps hidden under the overlay, then the direction
				// reverses to clear it.
				if (fadeTime >= 1.0f)
				{
					UpdateMenu ();
					fadeDir = -1.0f;
					fadeTime = 1.0f;
				}
			}
		}
		else
		{
			UpdateMenu ();
		}
	}
	
	
	private bool GuiButton(float x, ref float y, string s)
	{
		// Each call stacks a 200x50 button 60 pixels below the last, the first drawn 20 pixels
		// below the starting y.
		y += 60;
		return GUI.Button(new Rect(x, y-40, 200, 50), s);
	}

	private void DoAction (MenuManagerItem i)
	{
		if (soundClick != null)
			Instantiate (soundClick);
		
		// Both action buttons load the same scene; any other id only plays the click sound.
		if (i.buttonId == ItemId.BUTTON_NEW_GAME || i.buttonId == ItemId.BUTTON_CLASSIFIC)
			LoadLevel ("Game");
	}
	
	/// <summary>
	/// Searches every page, not only the current one, and returns the first match in list order or
	/// null.
	/// </summary>
	public MenuManagerItem GetItemById (ItemId id)
	{
		foreach (var page in pages)
		{
			foreach (var but in page.buttons)
			{
				if (but.buttonId == id)
					return but;
			}
		}
		return null;
	}
	
	public void FillInputData (float x, float y, bool click)
	{
		pointer.x = x;
		pointer.y = y;
		
		clickOld = clickNew;
		clickNew = click;
		
		Debug.Log ("x " + x + ",y " + y);
	}
	
	private MenuManagerItem GetItemBelowPointer ()
	{
		foreach (var page in pages)
		{
			if (page.menuPage != menuPageCurr)
				continue;
			
			foreach (var but in page.buttons)
			{
				if (but.menuPage != menuPageCurr)
					continue;
				
				if (but.isButton == false)
					continue;
				
				if (but.isButtonActive == false)
					continue;
								
				if (but.hitTesting.Contains (pointer) == true)
				{
					return but;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Like GetItemBelowPointer but also matches items that are not buttons or are inactive.
	/// </summary>
	private MenuManagerItem GetAnyItemBelowPointer ()
	{
		foreach (var page in pages)
		{
			if (page.menuPage != menuPageCurr)
				continue;
			
			foreach (var but in page.buttons)
			{
				if (but.menuPage != menuPageCurr)
					continue;
				
				if (but.hitTesting.Contains (pointer) == true)
				{
					return but;
				}
			}
		}
		
		return null;
	}
	
	private void CheckButtons ()
	{
		MenuManagerItem hover = null;
		
		foreach (var page in pages)
		{
			if (page.menuPage != menuPageCurr)
				continue;
			
			foreach (var but in page.buttons)
			{
				if (but.menuPage != menuPageCurr)
					continue;
				
				if (but.isButton == false)
					continue;
				
				if (but.isButtonActive == false)
					continue;
				
				// Cleared on each eligible button every frame so only the one under the pointer
				// stays highlighted; skipped items keep their flag untouched.
				but.onHover = false;
				
				if (but.hitTesting.Contains (pointer) == true)
				{
					hover = but;
					but.onHover = true;
					// Nothing here resets it, so it keeps accumulating across separate hovers.
					but.onHoverTime += Time.deltaTime;
					// Only the frame the mouse goes down fires the action, so holding does not
					// repeat it; overlapping buttons can each fire in the same frame.
					if (clickOld == false && clickNew == true)
					{
						DoAction (but);
					}
				}
			}
		}

		if (hover != lastHover)
		{
			// Moving off every button updates lastHover without a sound; only entering a different
			// button plays one.
			if (hover != null && soundOnHover != null)
				Instantiate (soundOnHover);
			
			lastHover = hover;
		}
	}

	private void RenderBackGrounds ()
	{
		foreach (var page in pages)
		{
			if (page.menuPage != menuPageCurr)
				continue;
			
			float w = Screen.width;
			float h = Screen.height;
			// Width of a 16:9 image at full screen height, centred; on 1440x1080 mw is 1920 and x
			// is -240, cropping both sides.
			float mw = (h / 9.0f) * 16.0f;
			GUI.DrawTexture( new Rect((w - mw) * 0.5f, 0.0f, mw, h), page.BackGround);
		}
	}
	
	public float GetMenuScale()
	{
		// Scale relative to a 320-pixel-wide layout, so a 1280-wide screen gives 4.
		return Screen.width / 320.0f;
	}
	
	private void RenderButtons ()
	{
		float scaleXp = GetMenuScale();
		
		foreach (var page in pages)
		{
			if (page.menuPage != menuPageCurr)
				continue;
			
			foreach (var but in page.buttons)
			{
				if (but.menuPage != menuPageCurr)
					continue;
				
				but.position.x = but.virtualPosition.x * Screen.width;
				but.position.y = but.virtualPosition.y * Screen.height;
				
				but.position.width = but.virtualPosition.width * Screen.width;
				but.position.height = but.virtualPosition.height * Screen.height;
				
				GUI.DrawTexture( new Rect(but.position.x, but.position.y, but.position.width, but.position.height), but.resource);
				
				// Hit testing reuses the drawn rectangle, so clicks match what was last drawn.
				but.hitTesting = but.position;
				
				if (but.text != string.Empty)
				{
					// Active buttons switch to the selected style while hovered; inactive ones
					// always use the disabled style.
					GUIStyle st = menuItem;
					if (but.isButtonActive == true)
					{
						if (but.onHover == true)
						{
							st = menuItemSelected;
						}
					}
					else
					{
						st = menuItemDisabled;
					}
					
					// Offsets are in 320-wide layout units; at scale 4 an offset of 10 moves the
					// text 40 pixels.
					float x1 = (but.textoffsetX * scaleXp);
					float y1 = (but.textoffsetY * scaleXp);
					
					Matrix4x4 matrix = GUI.matrix;
					// Moves the origin to the text position and scales by scaleXp so the label's
					// font grows with screen width; the saved matrix is restored after drawing.
					GUI.matrix = Matrix4x4.TRS (new Vector3 (but.position.x + x1, but.position.y + y1, 0), 
					                            Quaternion.identity, 
					                            new Vector3 (scaleXp, scaleXp, 1.0f));
					
					GUI.Label ( new Rect(0.0f, 0.0f,but.position.width, but.position.height), but.text, st);
					GUI.matrix = matrix;
				}
			}
		}
	}

	private void OnGUI ()
	{
		RenderBackGrounds();
		RenderButtons();
		
		if (fade == true)
		{
			// Drawn after the buttons so it covers them, black with alpha fadeTime; white is
			// restored so later GUI calls are not tinted.
			GUI.color = new Color (0.0f, 0.0f, 0.0f, fadeTime);
			GUI.DrawTexture( new Rect(0.0f, 0.0f, Screen.width, Screen.height), fadingTexture);
			GUI.color = Color.white;
		}
		
		if (testingMenu == true)
			GUI.Label (new Rect (0.0f, 0.0f, Screen.width, 80.0f), "TESTING MODE", menuItemSelected);
	}
}
