/*
 * Runs a hangman-style word quiz as one Unity behaviour that draws everything with immediate-mode
 * GUI on a 320x480 reference layout scaled to the screen width. Update applies requested state
 * changes and advances timers. It also turns mouse presses and held movement into NotifyClick and
 * NotifyDrag calls. OnGUI draws the current state and stores the hit rectangles those handlers
 * test on the next click. A run shuffles the lines of the quiz text, masks words of each line, and
 * lets the player pick letters on an on-screen keyboard until the line is revealed or six misses
 * occur, adding letter, streak, time and perfect bonuses to the score. The final score is saved
 * through the GameScore component, and the five-letter player name is stored in PlayerPrefs on
 * quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class Game : MonoBehaviour {
	/// <summary>
	/// Seconds a pressed key wobbles; SelectChar sets a key's anim to this, and OnGUIKeys counts it
	/// down and uses anim / KEY_ANIM_TIME to fade the wobble.
	/// </summary>
	protected const float		KEY_ANIM_TIME		= 3f;

	public	Texture				logo;
	public	Texture				background;

	public	Texture				menuStart;

	public	Texture				nuvolette;
	public	Texture				fade;

	public	Texture				barra;
	public	Texture				barraText;
	public	Texture				help;
	public	Texture				helpIcon;
	public	Texture				alertIcon;
	public	Texture				pausa;
	public	Texture				soundOn;
	public	Texture				soundOff;
	public	Texture				message;
	public	Texture				messageLarge;
	public Texture messageMoreQuiz;
	public Texture messageGlow;

	/// <summary>
	/// Indexed by quizErrors, which runs from 0 to 6, and the main menu draws entry 6, so the list
	/// needs at least seven textures.
	/// </summary>
	public	List<Texture>		hangmanSteps;
	/// <summary>
	/// Keyboard atlases indexed by TextureIndexByState: 0 for untouched keys, 1 for found letters
	/// and 2 for missed ones.
	/// </summary>
	public	List<Texture>		keyboards;

	public	Texture				letterSpace;

	public	TextAsset			quiz;
	public	GUIStyle			styleMessage;
	public	GUIStyle			styleText;
	public	GUIStyle			styleTextBar;
	
	public	Texture				imageButton;
	public	Texture				imageButtonPressed;
	
	public GUIStyle			styleButton;
	
	/// <summary>
	/// Each line of the quiz asset is one phrase; Start fills this by splitting on '\n', and
	/// quizOrder holds indices into it.
	/// </summary>
	public	string[]			lines;

	/// <summary>
	/// Width multipliers for the 256-unit top bar and for the per-word bars respectively.
	/// </summary>
	public	float				scaleBarra1;
	public	float				scaleBarra2;

	/// <summary>
	/// Positions in the 320x480 reference space; each is multiplied by scale, and y values are
	/// offset by gap before drawing or hit testing.
	/// </summary>
	protected	float			hangmanX			= 180;
	protected	float			hangmanY			= 32;
	protected	float			soundX				= 8;
	protected	float			soundY				= 437;
	protected	float			pauseX				= 190;
	protected	float			pauseY				= 435;
	protected	float			scoreX				= 8;
	protected	float			scoreY				= 10;
	protected	float			startX				= 62;
	protected	float			startY				= 273;
	protected	float			mscoreX				= 62;
	protected	float			mscoreY				= 338;
	protected	float			quitX				= 62;
	protected	float			quitY				= 403;

	public	float				debugX				= 0;
	public	float				debugY;
	public	float				debugDX;
	public	float				debugDY;

	/// <summary>
	/// Words of the current phrase split on spaces. stringsDraw holds the same words with masked
	/// ones rewritten as '_ ' pairs, so letter n of a word sits at index 2n of its drawn form.
	/// </summary>
	public	string[]			strings;
	public	string[]			stringsDraw;
	
	//Current quizzes info
	public	int					nQuiz;
	public	string				lastPlayerName;
	/// <summary>
	/// NotifyClick ends the run when currentQuiz equals currentTotalQuiz - 1. currentQuiz indexes
	/// quizOrder and is set to -1 by StartGame, so the first NextMatch lands on 0.
	/// </summary>
	public	int					currentTotalQuiz;
	public	int					currentQuiz;
	/// <summary>
	/// Misses in the current phrase, 0 to 6; it also selects the hangman texture.
	/// </summary>
	public	int					quizErrors;
	public	bool				quizEndGame;
	public	bool				difficultyHard;

	//Player info
	public	int					iLevel;
	public	int					iScore;
	/// <summary>
	/// Points per found key before the streak multiplier; perfectBonus is added at GAME_END when
	/// quizErrors is 0.
	/// </summary>
	public	int					scoreLetter;
	public	int					perfectBonus;


	//Buttons
	protected bool press;
	/// <summary>
	/// Update calls NotifyClick only when press is true this frame and pressLast was false.
	/// </summary>
	protected bool pressLast;
	/// <summary>
	/// Pixel hit rectangles written by the OnGUI drawing code and read by NotifyClick, so each one
	/// reflects the last time its screen was drawn.
	/// </summary>
	protected Rect				startRect;
	protected Rect				startNameRect;
	protected Rect				gameEasyRect;
	protected Rect				gameDifficultRect;			
	protected Rect				scoreRect;
	protected Rect				quitRect;
	protected Rect				helpRect;
	protected Rect				alertRect;
	protected Rect				pauseRect;
	protected Rect				soundRect;
	protected Rect				backRect;
	protected Rect				emailRect;
	protected Rect				nameRect1;
	protected Rect				nameRect2;
	protected Rect				nameRect3;
	protected Rect				nameRect4;
	protected Rect				nameRect5;
	
	protected GameAudio			gameAudio;


	/// <summary>
	/// Shuffled permutation of line indices built by StartGame; it holds boxed ints, hence the
	/// casts when read.
	/// </summary>
	public ArrayList quizOrder = new ArrayList();
	
	protected enum GameState
	{
		NONE,
		INTRO,
		MENU_MAIN,
		MENU_GAME_MODE,
		MENU_GAME_SCORES,
		MENU_GAME_NAME,
		MENU_HELP,
		MENU_MORE_QUIZ,
		GAME_INTRO,
		GAME_OUTRO,
		GAME,
		GAME_END,
		GAME_OVER,
		GAME_FINISH,
	};
	
	/// <summary>
	/// Handlers only write stateNext. Update copies it into stateCurr, resets timer and runs the
	/// entry actions, so a request takes effect on the next Update that is neither paused nor
	/// fading.
	/// </summary>
	protected GameState 		stateCurr;
	protected GameState			stateNext;

	protected bool				pause				= false;

	/// <summary>
	/// Seconds since the last state change, reset on each transition; GAME_INTRO and GAME_OUTRO add
	/// frame time twice per frame.
	/// </summary>
	protected float				timer				= 0f;
	
	/// <summary>
	/// Half-open range [quizMin, quizMax) of word indices that are masked and searched. Easy mode
	/// leaves the first and last word visible, while hard mode covers every word.
	/// </summary>
	protected int				quizMin;
	protected int				quizMax;

	/// <summary>
	/// gameTimer covers the current phrase and gameFullTimer the whole run; both advance only in
	/// the GAME state.
	/// </summary>
	protected float				gameTimer;
	protected float				gameFullTimer;
	/// <summary>
	/// rightCount counts consecutive hit keys, rightCountMul is the streak length that raises the
	/// multiplier, and rightCountMulScore is the current multiplier.
	/// </summary>
	protected int				rightCount;
	protected int				rightCountMul;
	protected int				rightCountMulScore;

	//Responsive design

	protected float				scale;
	/// <summary>
	/// scale is screen width / 320. gap is the vertical offset that centres the 480-unit layout,
	/// and it is negative when the screen is shorter than 1.5 times its width.
	/// </summary>
	protected float				gap;

	/// <summary>
	/// Pixel size of the full layout: screen width by 1.5 times that width. lastW starts at 0 so
	/// the first ScreenResize always rebuilds.
	/// </summary>
	protected float				fNW;
	protected float				fNH;
	private int lastW = 0;

	/// <summary>
	/// Vertical scroll of the score screen in reference units, kept between -200 and 0 by
	/// NotifyDrag.
	/// </summary>
	protected float				virtualScoreY;
	/// <summary>
	/// Result of the last SaveScore call, read by the end screens to show the high score line.
	/// </summary>
	private bool				gotHighScore;
	
	/// <summary>
	/// While the fader reports fading, Update ignores input and transitions, and OnGUI draws the
	/// fade texture at its alpha.
	/// </summary>
	private Fader fader = new Fader(0.0f);

	//Keyboard
	protected List<Key>			keys					= new List<Key>();
	/// <summary>
	/// A key in NONE can be pressed. Once pressed it stays FOUND or NOT_FOUND until NextMatch
	/// resets it, so each letter is tried once per phrase.
	/// </summary>
	protected enum KeySelectState
	{
		NONE,
		SEARCH_FOUND,
		SEARCH_NOT_FOUND,
	};
	/// <summary>
	/// baseRect is the on-screen pixel rectangle, textRect is the letter's UV region in the
	/// keyboard atlas, and anim is the wobble time left.
	/// </summary>
	protected class Key
	{
		public Rect baseRect;
		public Rect textRect;
		public KeySelectState state;
		public float anim;
		public char key;
	};

	//Drag
	protected float				dragLastX				= -1f;
	/// <summary>
	/// Previous pointer position in GUI pixels; Update sets it on press, so a drag starts with zero
	/// movement.
	/// </summary>
	protected float				dragLastY				= -1f;

	//Keboard management
	protected Key GetKey(char c)
	{
		//Find letter to get buttons associated

		foreach(Key k in keys)
		{
			// Linear search returning the first key with this exact character, or null; the match
			// is case sensitive, and all keys are lowercase.
			if (k.key == c)
				return k;
		}

		return null;
	}
	
	/// <summary>
	/// Builds a key for column j (0 to 6) and row i (0 to 2) on a 45-unit grid with 36-unit tiles.
	/// For example, column 2, row 1 at scale 2 sits at x = (8 + 90) * 2 = 196 and y = gap + 355 * 2
	/// = gap + 710.
	/// </summary>
	private void AddKey(char c, int j, int i)
	{
		Key key = new Key();	    
		
		float originalW = 36;
		float originalH = 36;
		
		float x = (8 + j * 45) * scale;
		float y = gap + (310 + i * 45) * scale;
		
		key.baseRect	= new Rect(x, y, originalW * scale, originalH * scale);
		// Atlas cells are 36/256 wide and 72/256 tall. UV y grows upwards, so the top row i = 0
		// uses cell 2 - i, and 20/128 shifts the whole grid up. For i = 0, j = 0 this gives x 0
		// and y 0.5625 + 0.15625 = 0.71875.
		key.textRect	= new Rect(j * 36 / 256.0f, (2-i) * 72 / 256.0f + (1.0f / 128.0f * 20.0f), 36.0f / 256.0f, 72.0f / 256.0f);
		key.state		= KeySelectState.NONE;
		key.anim		= 0f;
		key.key			= c;
		
		keys.Add(key);
	}

	/// <summary>
	/// Recomputes the layout only when the screen width changes, rebuilding the keyboard and the
	/// sound button at the same time.
	/// </summary>
	private void ScreenResize()
	{
		if (Screen.width != lastW)
		{
			lastW = Screen.width;
			
			//Change mask to show as much as possible
			scale = 1f;
			
			//Original 320x480
			float w = Screen.width;
			float h = Screen.height;

			//w / h
			float ratio = 320f / 480f;

			fNW = w;
			// Keeps the 320x480 aspect: width fills the screen and height is width * 1.5.
			fNH = w / ratio;
			
			scale = fNW / 320f;
			Debug.Log("scale : " + scale);

			gap = 480f * scale;
			// Centring example: a 640x1136 screen gives scale 2, a layout height of 960 and gap
			// (1136 - 960) / 2 = 88.
			gap = h - gap;
			gap *= 0.5f;

			// Clearing and re-adding discards each key's found, missed and animation state. The
			// order of the calls below defines the keys[index] positions used by the pause
			// overlay.
			keys.Clear();

			// Seven columns by three rows give 21 letters. j, k, w, x and y have no key, which
			// matches the skips in ChangeNameCharacter.
			AddKey('a', 0, 0);
			AddKey('b', 1, 0);
			AddKey('c', 2, 0);
			AddKey('d', 3, 0);
			AddKey('e', 4, 0);
			AddKey('f', 5, 0);
			AddKey('g', 6, 0);
			
			AddKey('h', 0, 1);
			AddKey('i', 1, 1);
			AddKey('l', 2, 1);
			AddKey('m', 3, 1);
			AddKey('n', 4, 1);
			AddKey('o', 5, 1);
			AddKey('p', 6, 1);
			
			AddKey('q', 0, 2);
			AddKey('r', 1, 2);
			AddKey('s', 2, 2);
			AddKey('t', 3, 2);
			AddKey('u', 4, 2);
			AddKey('v', 5, 2);
			AddKey('z', 6, 2);

			// Both OnGUI and NotifyClick use this rectangle, and it changes only with the screen
			// width.
			soundRect = new Rect(soundX * scale, gap + soundY * scale, 64 * scale, 64 * scale);
		}
	}
	
	/// <summary>
	/// Starts from NONE with INTRO requested, so the first Update performs a normal transition and
	/// resets timer.
	/// </summary>
	private void Start()
	{
		// ChangeNameCharacter and OnGUI_Name index characters 0 to 4, so the stored name needs at
		// least five characters.
		lastPlayerName = PlayerPrefs.GetString ("playername", "AAAAA");
		
		// Needs a scene object named GameAudio that carries a GameAudio component; every sound and
		// mute toggle goes through it.
		gameAudio = GameObject.Find( "GameAudio" ).GetComponent<GameAudio>();

		pause = false;
		
		stateCurr	= GameState.NONE;
		stateNext	= GameState.INTRO;

		timer		= 0f;
		
		// One phrase per line; nQuiz only records the count.
		lines		= quiz.text.Split('\n');
		nQuiz		= lines.Length;

		// Builds the keys before the first OnGUI draws them.
		ScreenResize();
	}

	/// <summary>
	/// Resets the run and loads the first phrase; the name screen calls it before requesting
	/// GAME_INTRO.
	/// </summary>
	public void StartGame()
	{
		currentQuiz = -1;

		//Load order
		quizOrder.Clear();
		for (int i = 0; i < lines.Length; i++)
		{
			quizOrder.Add (i);
		}

		//Ordina
		for (var i = quizOrder.Count - 1; i >= 1; i--)
		{
			// Swaps each position with itself or an earlier random one, so quizOrder becomes a
			// permutation of all line indices.
			var r = UnityEngine.Random.Range(0, i + 1);
			var tmp = (int)quizOrder[r];
			quizOrder[r] = quizOrder[i];
			quizOrder[i] = tmp;
		}

		// iLevel starts at 0 because NextMatch increments it, so the first phrase is level 1.
		iLevel		= 0;
		iScore		= 0;
		gameFullTimer = 0f;

		NextMatch();
	}

	/// <summary>
	/// Advances to the next phrase in quizOrder and resets per-phrase state. Reading
	/// quizOrder[currentQuiz] requires currentQuiz to stay below the number of lines.
	/// </summary>
	public void NextMatch()
	{
		iLevel++;
		currentQuiz++;
		
		rightCount = 0;
		// The streak restarts with multiplier 1 and a first threshold of 3 hits.
		rightCountMul = 3;
		rightCountMulScore = 1;
		quizErrors = 0;
		quizEndGame = false;
		
		//Init keyboard
		foreach (Key k in keys)	
		{
			// Every key becomes pressable again.
			k.state	= KeySelectState.NONE;
			k.anim	= 0f;
		}

		//Load quiz
		strings			= lines[(int)quizOrder[currentQuiz]].Split (' ');
		stringsDraw		= lines[(int)quizOrder[currentQuiz]].Split (' ');

		quizMin = 1;
		// Example: a four-word line masks words 1 and 2 in easy mode and words 0 to 3 in hard
		// mode. With two words in easy mode the range is empty, so the first key press completes
		// the phrase.
		quizMax = stringsDraw.Length - 1;
		
		if (difficultyHard)
		{
			quizMin = quizMin - 1;
			quizMax = quizMax + 1;
		}

		//Prepare initial quiz
		for (int i = quizMin; i < quizMax; i++)
		{
			//Mascheramento
			StringBuilder x = new StringBuilder (new string('_', strings[i].Length));
			// Each '_' becomes '_ ', so a four-letter word is drawn as '_ _ _ _ ' and letter n
			// lives at index 2n.
			x.Replace("_", "_ ");
			stringsDraw[i] = x.ToString();
		}

		Debug.Log (lines[(int)quizOrder[currentQuiz]]);
		// GetScoreBonus works from this per-phrase timer.
		gameTimer = 0f;
	}
	
	//Select key and search in strings
	private void SelectChar(Key k)
	{
		// Marks the key as used and starts its wobble; the state is raised to SEARCH_FOUND below
		// if any masked word contains the letter.
		k.anim	= KEY_ANIM_TIME;
		k.state = KeySelectState.SEARCH_NOT_FOUND;

		for (int i = quizMin; i < quizMax; i++)
		{
			string s = strings[i];
			
			int start	= 0;
			// Finds every occurrence in the answer word and reveals each one at twice its index in
			// the drawn word.
			int index	= s.IndexOf(k.key, start);
			
			while (index != -1)
			{
				k.state = KeySelectState.SEARCH_FOUND;
				
				//Replace
				string o = stringsDraw[i];
				char[] a = o.ToCharArray();
				a[index * 2] = k.key;
				stringsDraw[i] = new string(a);
				
				//Next search

				start	= index + 1; //skip current letter position
				// Searching from index + 1 finds repeated letters. For example, 'a' in "casa" is
				// found at 1 and 3 and written at 2 and 6.
				index	= s.IndexOf(k.key, start);
			}
		}

		//Check if end game
		//Riconosce la fine solo se non ci sono piu lettere
		//Var che tiene conto delle lettere da trovare

		quizEndGame = true;
		// The phrase is complete only when no masked word still contains an underscore.
		for (int i = quizMin; i < quizMax; i++)
		{
			string s = stringsDraw[i];
			int index = s.IndexOf('_');

			if (index != -1)
			{
				quizEndGame = false;
				break;
			}
		}

		GameAudio.Sfx sfx = GameAudio.Sfx.SFX_NONE;

		if (k.state == KeySelectState.SEARCH_NOT_FOUND)
		{
			// A miss ends the streak.
			rightCount = 0;
			rightCountMul = 3;
			rightCountMulScore = 1;
			
			// Errors stop at 6, which is the last hangman frame and the game-over trigger.
			if (quizErrors <= 5) quizErrors++;
			
			if (quizErrors == 6)
			{
				sfx = GameAudio.Sfx.SFX_LOSE;
				stateNext = GameState.GAME_OVER;
			}
			else
			{
				sfx = GameAudio.Sfx.SFX_ERROR;
			}
		}
		else
		{	
			rightCount++;
			
			// Streak trace: hits 1 to 3 score scoreLetter each. The third hit reaches the
			// threshold, so hits 4 and 5 score 3 * scoreLetter, and the fifth raises the
			// multiplier to 5 and the next threshold to 8. The hit that reaches a threshold is
			// still scored at the old multiplier.
			int scoreMul = scoreLetter * rightCountMulScore;
			iScore += scoreMul;
			
			if (rightCount >= rightCountMul)
			{
				rightCountMulScore = rightCountMul;
				rightCountMul += rightCountMul / 2 + 1;
			}

			sfx = GameAudio.Sfx.SFX_OK;
	    }

		// Completion overrides the hit or miss sound and requests GAME_END.
		if (quizEndGame)
		{
			sfx = GameAudio.Sfx.SFX_WIN;
			stateNext = GameState.GAME_END;
		}

		gameAudio.Play (sfx);
	}
	
	/// <summary>
	/// Returns true when the click was used for pausing and must not reach the state handling.
	/// Pausing is possible only in GAME through pauseRect; while paused, any click unpauses.
	/// </summary>
	private bool CheckPause(Vector3 click)
	{
		if (pause == false)
		{
			if ((stateCurr == GameState.GAME) && (pauseRect.Contains(click)))
			{
				
				gameAudio.Play (GameAudio.Sfx.SFX_OK);

				pause = !pause;
				
				return true;	
			}
		}
		else
		{
			//Qualunque click toglie la pausa
			pause = false;

			return true;
		}    
		
		return false;
	}
	
	private void ChangeNameCharacter(int i)
	{
		gameAudio.Play (GameAudio.Sfx.SFX_OK);
		
		char[] arg = lastPlayerName.ToCharArray();
		
		if (arg[i] == 'Z')
			arg[i] = ' ';
		else if (arg[i] == 'I')
			arg[i] = 'L';
		else if (arg[i] == 'V')
			arg[i] = 'Z';
		else if (arg[i] == ' ')
			arg[i] = 'A';
		else
			arg[i] = (char)(arg[i] + 1);
		
		//Concat string
		lastPlayerName = new string(arg);
	}
	
	/// <summary>
	/// Scrolls the score screen by the pointer's vertical movement in reference units, clamped to
	/// [-200, 0]. For example, dragging up 40 pixels at scale 2 lowers virtualScoreY by 20. The
	/// last position is updated in every state.
	/// </summary>
	private void NotifyDrag(float x, float y)
	{
		if (stateCurr == GameState.MENU_GAME_SCORES)
		{
			float dY = (dragLastY - y) / scale;
			
			virtualScoreY -= dY;
			if (virtualScoreY >= 0) virtualScoreY = 0;
			if (virtualScoreY <= -200) virtualScoreY = -200;
		}
		
		dragLastX = x;
		dragLastY = y;
	}
	
	
	/// <summary>
	/// Handles one click in top-left-origin GUI pixels using the rectangles from the last OnGUI
	/// pass. The checks within a state are independent ifs, so overlapping rectangles would all
	/// fire.
	/// </summary>
	private void NotifyClick(float x, float y)
	{
		Vector3 click = new Vector3(x, y, 0);

		//pause management
		if (CheckPause(click))
			return;
		
		switch (stateCurr)
		{
		case GameState.MENU_MAIN:
			if (startRect.Contains(click))
			{
				gameAudio.Play (GameAudio.Sfx.SFX_OK);
				
				//setting before game start
				stateNext = GameState.MENU_GAME_NAME;
				// Update ignores input while the fader reports fading, and on the state change it
				// calls FadeOut once the fade value is 1.
				fader.FadeIn();
			}
			
			if (scoreRect.Contains(click))
			{
				gameAudio.Play (GameAudio.Sfx.SFX_OK);
				
				//setting before game start
				stateNext = GameState.MENU_GAME_SCORES;
				fader.FadeIn();
			}

			if (quitRect.Contains(click))
			{
				// The return skips the remaining checks after the quit request.
				Application.Quit();

				return;
			}
			
			if (helpRect.Contains(click))
			{
				gameAudio.Play (GameAudio.Sfx.SFX_OK);
				fader.FadeIn();
				stateNext = GameState.MENU_HELP;
			}
			
			if (alertRect.Contains(click))
			{
				gameAudio.Play (GameAudio.Sfx.SFX_OK);
				fader.FadeIn();
				stateNext = GameState.MENU_MORE_QUIZ;
			}
			
			if (soundRect.Contains(click))
			{
				gameAudio.Play (GameAudio.Sfx.SFX_OK);
				
				gameAudio.Toggle();
			}
			
			break;

		case GameState.MENU_GAME_MODE:
			break;
		
		case GameState.MENU_GAME_SCORES:
			if (backRect.Contains(click))
			{
				gameAudio.Play (GameAudio.Sfx.SFX_OK);
				stateNext = GameState.MENU_MAIN;
				fader.FadeIn();
			}
			break;	
		
		case GameState.MENU_GAME_NAME:
			if (gameEasyRect.Contains(click))
			{
				gameAudio.Play (GameAudio.Sfx.SFX_OK);
				difficultyHard = false;
			}

			if (gameDifficultRect.Contains(click))
			{
				gameAudio.Play (GameAudio.Sfx.SFX_OK);
				difficultyHard = true;
			}

			// StartGame runs before the transition, so the shuffled first phrase is ready when
			// GAME_INTRO is entered.
			if (startNameRect.Contains(click))
			{
				gameAudio.Play (GameAudio.Sfx.SFX_OK);
				
				//setting before game start
				StartGame();
				
				stateNext = GameState.GAME_INTRO;
				fader.FadeIn();
			}
			
			// Slot rectangles come from OnGUI_Name's last draw.
			if (nameRect1.Contains(click)) ChangeNameCharacter(0);
			if (nameRect2.Contains(click)) ChangeNameCharacter(1);
			if (nameRect3.Contains(click)) ChangeNameCharacter(2);
			if (nameRect4.Contains(click)) ChangeNameCharacter(3);
			if (nameRect5.Contains(click)) ChangeNameCharacter(4);
			break;
		
		// Any click on the help screen returns to the main menu.
		case GameState.MENU_HELP:
			gameAudio.Play (GameAudio.Sfx.SFX_OK);
			stateNext = GameState.MENU_MAIN;
			fader.FadeIn();
			break;

		// The email button opens a mail link and stays on this screen; any other click returns to
		// the menu.
		case GameState.MENU_MORE_QUIZ:
			if (emailRect.Contains(click))
			{
				gameAudio.Play (GameAudio.Sfx.SFX_OK);
				Application.OpenURL("mailto:support@quizgame.example");
			}
			else
			{
				gameAudio.Play (GameAudio.Sfx.SFX_OK);
				stateNext = GameState.MENU_MAIN;
				fader.FadeIn();
			}
			break;
			
	    case GameState.GAME:
			// Only untouched keys react, so a letter is never charged twice in one phrase.
			if (pause == false)
			{
				foreach (Key k in keys)
				{
					if ((k.state == KeySelectState.NONE) && (k.baseRect.Contains(click)))
					{
						SelectChar(k);
					}
				}
				
				if (soundRect.Contains(click))
				{
					gameAudio.Play (GameAudio.Sfx.SFX_OK);
					
					gameAudio.Toggle();
				}
	        }
	        break;
	    
	    case GameState.GAME_END:
	    {
			// Bonuses are added when the completion screen is clicked. For example, gameTimer 30
			// adds 670, and a phrase with no misses also adds perfectBonus.
			int scoreBonus = GetScoreBonus (gameTimer);

			//Bonus tempo
			iScore += scoreBonus; 
			//Bonus perfetto
			if (quizErrors == 0) iScore += perfectBonus; 

			//End game -> Totalscore
			if ((currentTotalQuiz - 1) == currentQuiz)
			{
				// With currentTotalQuiz 10, the click after the tenth phrase (currentQuiz 9)
				// finishes the run; otherwise GAME_OUTRO plays and then loads the next phrase.
				stateNext = GameState.GAME_FINISH;
				fader.FadeIn();
			}
			else
			{
				stateNext = GameState.GAME_OUTRO;
			}
		}
		break;

	    case GameState.GAME_OVER:
			stateNext = GameState.MENU_MAIN;
			break;
	    
	    // Game over returns straight to the menu; finishing also calls FadeOut.
	    case GameState.GAME_FINISH:
			stateNext = GameState.MENU_MAIN;
			fader.FadeOut();
			break;
	    }
	    
	}


	/// <summary>
	/// Coroutine that plays one word sound after delay seconds; Update starts one per word when
	/// GAME_INTRO begins.
	/// </summary>
	IEnumerator PlaySfx(float delay)
	{
	    yield return new WaitForSeconds(delay);
	    gameAudio.Play (GameAudio.Sfx.SFX_WORD_WIND);
	}

	/// <summary>
	/// Keyboard shortcuts that force the end, game-over or finish state, or delete every
	/// PlayerPrefs key including the saved player name. They are checked every frame in any state.
	/// </summary>
	private void DebugKeys()
	{
		if (Input.GetKeyDown (KeyCode.E))
		{
			stateNext = GameState.GAME_END;
		}

		if (Input.GetKeyDown (KeyCode.Q))
		{
			stateNext = GameState.GAME_OVER;
		}

		if (Input.GetKeyDown (KeyCode.F))
		{
			stateNext = GameState.GAME_FINISH;
		}

		if (Input.GetKeyDown (KeyCode.R))
		{
			PlayerPrefs.DeleteAll();
		}
	}

	/// <summary>
	/// Per-frame driver. Layout is refreshed first, a fade blocks input, clicks are dispatched
	/// before drags, and pause blocks timers and transitions. A pending stateNext is then applied
	/// with its entry actions before the per-state timers run.
	/// </summary>
	private void Update()
	{	
		DebugKeys ();
		ScreenResize();

		//Update fader
		fader.Update();		
		if (fader.IsFading())
		{
			return;
		}

		pressLast = press;
		press = Input.GetMouseButtonDown(0);

		if (press && !pressLast)
		{
			// Mouse y is measured from the bottom, so it is flipped to match the top-left origin
			// of GUI rectangles.
			NotifyClick(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		}

		// A click that started a fade ends the frame here, so drags and the transition wait until
		// the fade is over.
		if (fader.IsFading())
		{
			return;
		}

		//Drag notification
		if (Input.GetMouseButtonDown(0))
		{
			// The press resets the drag origin, so the first NotifyDrag of a press moves nothing.
			dragLastX = Input.mousePosition.x;
			dragLastY = Screen.height - Input.mousePosition.y;
		}
		
		if (Input.GetMouseButton(0))
		{
			NotifyDrag (Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		}
		
		if (pause == true)
		{
			return;
		}

		//Global timer
		timer	+= Time.deltaTime; 
		
		if (stateCurr != stateNext)
		{
			timer = 0;
			stateCurr = stateNext;
			
			//Initial intro SFX
			if (stateCurr == GameState.GAME_INTRO)
			{
				// One whoosh per word, staggered: four words play at 0.10, 0.15, 0.20 and 0.25
				// seconds.
				for(int i = 0; i < strings.Length; i++)
				{
					StartCoroutine(PlaySfx (0.1f + (i * 0.05f)));
				}
			}

			//Game end sfx
			if (stateCurr == GameState.GAME_OVER)
			{
				// Saves to the table for the chosen difficulty; SaveScore's result decides whether
				// the end screen shows the high score line.
				gotHighScore = false;
				if (difficultyHard)
					gotHighScore = gameObject.GetComponent<GameScore>().SaveScore("scoreHard", lastPlayerName, iScore, gameFullTimer);
				else
					gotHighScore = gameObject.GetComponent<GameScore>().SaveScore("scoreEasy", lastPlayerName, iScore, gameFullTimer);

			}

			if (stateCurr == GameState.GAME_FINISH)
			{
				gameAudio.Play (GameAudio.Sfx.SFX_APPLAUSE);
				gotHighScore = false;
				if (difficultyHard)
					gotHighScore = gameObject.GetComponent<GameScore>().SaveScore("scoreHard", lastPlayerName, iScore, gameFullTimer);
				else
					gotHighScore = gameObject.GetComponent<GameScore>().SaveScore("scoreEasy", lastPlayerName, iScore, gameFullTimer);
			}

			// A transition reached through a completed fade starts fading back out.
			if (fader.GetFade() == 1.0f) fader.FadeOut();
		}
		
		switch (stateCurr)
		{
		case GameState.INTRO:
			// The logo stays for two seconds.
			if (timer >= 2)
			{
				stateNext = GameState.MENU_MAIN;
				fader.FadeIn();
			}
			break;
		
		case GameState.MENU_MAIN:
			break;
		
		case GameState.MENU_HELP:
			break;
		
		case GameState.GAME_INTRO:
		{
			// Adds frame time a second time, so the timer runs at double speed here. The 3-unit
			// wait takes about 1.5 seconds, and the Tween slides in OnGUI follow this faster
			// timer.
			timer += Time.deltaTime;
			if (timer >= 3f)
			{
				stateNext = GameState.GAME;
			}
		}
		break;
			
		case GameState.GAME_OUTRO:
		{
			timer += Time.deltaTime;
			if (timer >= 3f)
			{
				// The next phrase is loaded before GAME_INTRO, so its words slide in.
				NextMatch();
				stateNext = GameState.GAME_INTRO;
			}
		}
		break;

		case GameState.GAME:
		{
			// Pause returns earlier in Update, so paused time is not counted.
			gameTimer += Time.deltaTime;
			gameFullTimer += Time.deltaTime;
		}
		break;
		
		case GameState.GAME_END:
			break;
		}	
		
		// The Android back key pauses without changing state.
		if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKey(KeyCode.Escape))
			{
				pause = true;
				return;
			}
		}
	}
	
	/// <summary>
	/// The returned values equal the enum's underlying ints, which is why other code casts
	/// SEARCH_FOUND directly to pick atlas 1.
	/// </summary>
	private int TextureIndexByState(KeySelectState s)
	{
		if (s == KeySelectState.SEARCH_FOUND) return 1;
		if (s == KeySelectState.SEARCH_NOT_FOUND) return 2;
		return 0;
	}

	/// <summary>
	/// Draws all keys; a key with animation time left is drawn with a decaying circular wobble of
	/// its edges.
	/// </summary>
	private void OnGUIKeys(float scale, float gap)
	{
		foreach (Key k in keys)
		{
			if (k.anim != 0)
			{
				// OnGUI runs for several events per frame, so counting down only on Repaint keeps
				// the animation in real time, and pausing freezes it.
				if (pause == false && Event.current.type == EventType.Repaint)
				{
					k.anim	-= Time.deltaTime;
					
				}

				if (k.anim < 0) k.anim = 0;
				
				// Offsets reach at most 4 * scale pixels and shrink with the remaining fraction:
				// at anim 1.5 of 3 the offset is 2 * scale.
				float dx = Mathf.Sin (k.anim * 12) * scale * 4f;
				float dy = Mathf.Cos (k.anim * 12) * scale * 4f;
				dx *= k.anim / KEY_ANIM_TIME;
				dy *= k.anim / KEY_ANIM_TIME;
				
				Rect r2 = new Rect(k.baseRect);
				r2.xMin -= dx;
				r2.xMax += dx;
				r2.yMin -= dy;
				r2.yMax += dy;

				GUI.DrawTextureWithTexCoords(r2, keyboards[TextureIndexByState(k.state)], k.textRect);
			}
			else
			{
				GUI.DrawTextureWithTexCoords(k.baseRect, keyboards[TextureIndexByState(k.state)], k.textRect);
			}
		}
	}

	/// <summary>
	/// Draws the shared in-game backdrop: background, the hangman frame for quizErrors, top bar,
	/// pause and sound buttons and the keyboard. pauseRect is assigned here, so CheckPause tests
	/// the last drawn position.
	/// </summary>
	private void OnGUI_Base()
	{
		pauseRect = new Rect(pauseX * scale, gap + pauseY * scale, 128 * scale, 64 * scale);

		GUI.DrawTexture(new Rect(0, gap, fNW, fNH), background);
		GUI.DrawTexture(new Rect(hangmanX * scale, gap + hangmanY * scale, 256 * scale, 256 * scale), hangmanSteps[quizErrors]);

		GUI.DrawTexture(new Rect(0, gap, 256 * scale * scaleBarra1, 64 * scale), barra);

		GUI.DrawTexture(pauseRect, pausa);

		GUI.DrawTexture(soundRect, gameAudio.audioMute == true ? soundOn : soundOff);

		OnGUIKeys(scale, gap);
	}

	/// <summary>
	/// Polynomial ease from b to b + c over duration d.
	/// </summary>
	private float Tween(float t, float b, float c, float d)
	{
		//t current time
		//b begin value
		//c change in value
	    //d duration

		if (t <= 0) t = 0.0f;

		// t is clamped to [0, d] and normalised. The coefficients sum to 1, so 0 gives b and 1
		// gives b + c. In between the curve overshoots: at 0.3 the factor is about 1.09.
		t = t / d;
		if (t >= 1) t = 1.0f;

		float t2 = t * t;
		float t3 = t2 * t;
	    return b + c * ((33f * t3 * t2) + (-106f * t2 * t2) + (126f * t3) + (-67f * t2) + (15f * t));
	}

	/// <summary>
	/// Wobbles a rectangle for jellyTime with an amplitude of 5 * scale fading linearly to 0;
	/// outside [0, jellyTime) the input comes back unchanged. The min edge moves by one offset and
	/// the max edge by two, so the rectangle grows by three offsets and shifts. At time 0 only the
	/// height changes, growing by 15 * scale.
	/// </summary>
	private Rect JellyRect(Rect rectIn, float time, float jellyTime)
	{
		if (time < 0) return rectIn;
		if (time >= jellyTime) return rectIn;

		float coefTime = 1f - (time / jellyTime);

		float dx1 = Mathf.Sin (time * 8) * 5f * scale * coefTime;
		float dy1 = Mathf.Cos (time * 8) * 5f * scale * (coefTime);

		rectIn.xMin	= rectIn.xMin - dx1;
		rectIn.xMax	= rectIn.xMax + (dx1 * 2f);
		rectIn.yMin	= rectIn.yMin - dy1;
		rectIn.yMax	= rectIn.yMax + (dy1 * 2f);

		return rectIn;
	}

	/// <summary>
	/// The argument is not read, so both suspend and resume calls set pause, and play continues
	/// only after a click.
	/// </summary>
	private void OnApplicationPause(bool _pause)
	{
		pause = true;
	}

	/// <summary>
	/// The edited name reaches PlayerPrefs only here.
	/// </summary>
	private void OnApplicationQuit()
	{
		PlayerPrefs.SetString("playername", lastPlayerName);
	}

	/// <summary>
	/// Draws a string at the score position at 0.35 of the layout scale by moving GUI.matrix, then
	/// restores the identity matrix for later draws.
	/// </summary>
	private void OnGUIScore(string s)
	{
		float fScale = 0.35f * scale;
		float xPos = scoreX * scale;
		float yPos = gap + scoreY * scale;
		GUI.matrix = Matrix4x4.TRS(new Vector3(xPos, yPos, 0), Quaternion.identity, new Vector3(fScale, fScale, 1));
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), s, styleTextBar);
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
	}

	/// <summary>
	/// Linear falloff of 22 points per second after 15 s: 30 s gives 1000 - 15 * 22 = 670, 59 s
	/// gives 32, and 60 s or more gives 0.
	/// </summary>
	private int GetScoreBonus(float time)
	{
		//Score from 1000 to 0, time from 15 to 60 seconds
		//15 * 1000 / 45
		if (time < 15) return 1000;

		if (time < 60)
		{
			return (int)(1000f - (time - 15) * 22);
		}

		return 0;
	}
	
	/// <summary>
	/// Draws two copies of the glow texture about the screen centre, rotating in opposite
	/// directions at 15 and 13.5 degrees per second, at 0.7 times alpha with alpha capped at 1.
	/// Each matrix chain moves to the centre, rotates and scales, then offsets by -256 so the
	/// 512-unit texture's middle sits on the pivot. Matrix and colour are restored at the end.
	/// </summary>
	private void OnGUI_StripesEffect(float alpha, bool gameWin)
	{
		if (alpha > 1f) alpha = 1f;
		
		GUI.color = new Color(1f, 1f, 1f, 0.7f * alpha);

		//DRAW BACKGROUND 
		float s = 1.2f * scale;

		float h = 256f;
		float xP = Screen.width * 0.5f;
		float yP = Screen.height * 0.5f;
		
		GUI.matrix = Matrix4x4.TRS(new Vector3(xP, yP, 0), Quaternion.identity, new Vector3(1, 1, 1));
		GUI.matrix *= Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.AngleAxis(Time.timeSinceLevelLoad * 15f, Vector3.forward), new Vector3(s, s, 1));
		GUI.matrix *= Matrix4x4.TRS(new Vector3(-h, -h, 0), Quaternion.identity, new Vector3(1, 1, 1));
		GUI.DrawTexture(new Rect(0, 0, 512, 512), messageGlow);
		
		GUI.matrix = Matrix4x4.TRS(new Vector3(xP, yP, 0), Quaternion.identity, new Vector3(1, 1, 1));
		GUI.matrix *= Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.AngleAxis(-Time.timeSinceLevelLoad * 13.5f, Vector3.forward), new Vector3(s, s, 1));
		GUI.matrix *= Matrix4x4.TRS(new Vector3(-h, -h, 0), Quaternion.identity, new Vector3(1, 1, 1));
		GUI.DrawTexture(new Rect(0, 0, 512, 512), messageGlow);
		
		//Reset
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		GUI.color = Color.white;
	}
	
	/// <summary>
	/// Completion panel. It shows nothing during the first timer unit, then a glow whose alpha
	/// rises with t and a panel that wobbles for 0.5 units, then the text. The time bonus shown
	/// uses the same GetScoreBonus call that the next click adds.
	/// </summary>
	private void OnGUI_Next()
	{
		if (timer < 1) return;

		float t = timer - 1f;

		string sInfo = "Livello Completo!\n";
		
		OnGUI_StripesEffect(t, true);
		
		Rect r = new Rect(0 * scale, gap + 80 * scale, 320 * scale, 320 * scale);
		Rect r2 = JellyRect (r, t, 0.5f);
		GUI.DrawTexture(r2, message);
		
		if (t > 0.5f)
		{
			float fScale = 0.6f * scale;
			float xMes = 40f * scale;
			float yMes = gap + 145 * scale;
			GUI.matrix = Matrix4x4.TRS(new Vector3(xMes, yMes, 0), Quaternion.identity, new Vector3(fScale, fScale, 1));
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), sInfo, styleMessage);
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
			
			//Fill text
			fScale		= 0.4f * scale;
			
			string sPerfectBonus = string.Empty;
			
			if (quizErrors == 0)
			{
				sPerfectBonus = "\nBonus Perfetto: +" + perfectBonus.ToString();
			}

			int scoreBonus = GetScoreBonus (gameTimer);

			string info	= string.Format("Livello: {0}\nPunteggio: {1}\nBonus Tempo: +{2}{5}\n\nTempo: {3}\nTempo totale: {4}", iLevel.ToString("00"), iScore.ToString("00000000"), scoreBonus.ToString(), gameTimer.ToString("000.00"), gameFullTimer.ToString("000.00"), sPerfectBonus);
			GUI.matrix = Matrix4x4.TRS(new Vector3(xMes, yMes + 40 * scale, 0), Quaternion.identity, new Vector3(fScale, fScale, 1));
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), info, styleTextBar);
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		}
	}

	/// <summary>
	/// The panel wobbles during the first timer unit, then the title and stats appear, with the
	/// high score line only if the last SaveScore reported one.
	/// </summary>
	private void OnGUI_GameOver()
	{
		string sInfo = "GAME OVER\n";
		
		Rect r = new Rect(0 * scale, gap + 80 * scale, 320 * scale, 320 * scale);
		Rect r2 = JellyRect (r, timer, 1.0f);
		GUI.DrawTexture(r2, message);
		
		if (timer > 1)
		{
			float fScale = 1 * scale;
			float xMes = 40f * scale;
			float yMes = gap + 145 * scale;
			GUI.matrix = Matrix4x4.TRS(new Vector3(xMes, yMes, 0), Quaternion.identity, new Vector3(fScale, fScale, 1));
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), sInfo, styleMessage);
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
			
			//Fill text
			fScale		= 0.5f * scale;
			
			string sHighScore = string.Empty;
			
			if (gotHighScore)
			{
				sHighScore = "\nHai un nuovo highscore!";
			}
			
			string info	= string.Format("Livello: {0}\nPunteggio: {1}\n\nTempo totale: {2}{3}", iLevel.ToString("00"), iScore.ToString("00000000"), gameFullTimer.ToString("000.00"), sHighScore);
			GUI.matrix = Matrix4x4.TRS(new Vector3(xMes, yMes + 50 * scale, 0), Quaternion.identity, new Vector3(fScale, fScale, 1));
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), info, styleTextBar);
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
			
		}	
	}
	
	/// <summary>
	/// Works like OnGUI_GameOver, with the glow at full alpha and no level line.
	/// </summary>
	private void OnGUI_GameWin()
	{
		string sInfo = "HAI VINTO!\n";
		
		OnGUI_StripesEffect(1f, true);
		
		Rect r = new Rect(0 * scale, gap + 80 * scale, 320 * scale, 320 * scale);
		Rect r2 = JellyRect (r, timer, 1.0f);
		GUI.DrawTexture(r2, message);
		
		if (timer > 1)
		{
			float fScale = 1 * scale;
			float xMes = 40f * scale;
			float yMes = gap + 145 * scale;
			GUI.matrix = Matrix4x4.TRS(new Vector3(xMes, yMes, 0), Quaternion.identity, new Vector3(fScale, fScale, 1));
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), sInfo, styleMessage);
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
			
			//Fill text
			fScale		= 0.5f * scale;
			
			string sHighScore = string.Empty;
			
			if (gotHighScore)
			{
				sHighScore = "\n\nHai un nuovo highscore!";
			}
			
			string info	= string.Format("Punteggio: {0}\n\nTempo totale: {1}{2}", iScore.ToString("00000000"), gameFullTimer.ToString("000.00"), sHighScore);
			GUI.matrix = Matrix4x4.TRS(new Vector3(xMes, yMes + 50 * scale, 0), Quaternion.identity, new Vector3(fScale, fScale, 1));
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), info, styleTextBar);
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
			
		}	
	}

	/// <summary>
	/// The selected difficulty is drawn with imageButton and the other with imageButtonPressed;
	/// both rectangles are stored for NotifyClick.
	/// </summary>
	private void OnGUI_GameMode()
	{
		Rect r = new Rect(0 * scale, gap - 40 * scale, 320 * scale, 320 * scale);
		GUI.DrawTexture(r, message);
		
		GUI.matrix = Matrix4x4.TRS(new Vector3(105 * scale, gap + 20 * scale, 0), Quaternion.identity, new Vector3(scale, scale, 1));
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "Gioco", styleMessage);
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);

		if (!difficultyHard)
		{
			gameEasyRect = OnGUIButton(50 * scale, gap + 50 * scale, "Facile");
			gameDifficultRect = OnGUIButtonUnpressed(50 * scale, gap + 110 * scale, "Difficile");
		}
		else
		{
			gameEasyRect = OnGUIButtonUnpressed(50 * scale, gap + 50 * scale, "Facile");
			gameDifficultRect = OnGUIButton(50 * scale, gap + 110 * scale, "Difficile");
		}
	}

	/// <summary>
	/// Draws the difficulty choice plus five name slots 50 units apart. Each slot reuses the atlas
	/// cell of its lowercased letter, or letterSpace when no key matches, such as for a space.
	/// </summary>
	private void OnGUI_Name()
	{
		OnGUI_GameMode();

		Rect r = new Rect(0 * scale, gap + 180 * scale, 320 * scale, 320 * scale);
		GUI.DrawTexture(r, message);
		
		GUI.matrix = Matrix4x4.TRS(new Vector3(105 * scale, gap + 240 * scale, 0), Quaternion.identity, new Vector3(scale, scale, 1));
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "Nome", styleMessage);
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		
		float xMes = 36 * scale;
		float yMes = gap + 300 * scale;
		
		// The name is kept uppercase for ChangeNameCharacter and lowercased here because keys are
		// lowercase; it needs at least five characters.
		char[] chars = lastPlayerName.ToLower().ToCharArray();
		float originalW = 36;
		float originalH = 36;
		
		Key k;
		
		k = GetKey(chars[0]);
		if (k != null)
		{
			nameRect1 = k.baseRect;
			nameRect1.x = xMes;
			nameRect1.y = yMes;
			// Only the key's size and atlas cell are reused; the position is moved to the slot.
			GUI.DrawTextureWithTexCoords(nameRect1, keyboards[(int)(KeySelectState.SEARCH_FOUND)], k.textRect);
		}
		else
		{
			nameRect1 = new Rect(xMes, yMes, originalW * scale, originalH * scale);
			GUI.DrawTextureWithTexCoords(nameRect1, letterSpace, new Rect(0, 28.0f / 64.0f, 36.0f / 64.0f, 36.0f / 64.0f));
		}
		
		xMes += 50 * scale;
		k = GetKey(chars[1]);
		if (k != null)
		{
			nameRect2 = k.baseRect;
			nameRect2.x = xMes;
			nameRect2.y = yMes;
			GUI.DrawTextureWithTexCoords(nameRect2, keyboards[(int)(KeySelectState.SEARCH_FOUND)], k.textRect);
		}
		else
		{
			nameRect2 = new Rect(xMes, yMes, originalW * scale, originalH * scale);
			GUI.DrawTextureWithTexCoords(nameRect2, letterSpace, new Rect(0, 28.0f / 64.0f, 36.0f / 64.0f, 36.0f / 64.0f));
		}
		
		xMes += 50 * scale;
		k = GetKey(chars[2]);
		if (k != null)
		{
			nameRect3 = k.baseRect;
			nameRect3.x = xMes;
			nameRect3.y = yMes;
			GUI.DrawTextureWithTexCoords(nameRect3, keyboards[(int)(KeySelectState.SEARCH_FOUND)], k.textRect);
		}
		else
		{
			nameRect3 = new Rect(xMes, yMes, originalW * scale, originalH * scale);
			GUI.DrawTextureWithTexCoords(nameRect3, letterSpace, new Rect(0, 28.0f / 64.0f, 36.0f / 64.0f, 36.0f / 64.0f));
		}
		
		xMes += 50 * scale;
		k = GetKey(chars[3]);
		if (k != null)
		{
			nameRect4 = k.baseRect;
			nameRect4.x = xMes;
			nameRect4.y = yMes;
			GUI.DrawTextureWithTexCoords(nameRect4, keyboards[(int)(KeySelectState.SEARCH_FOUND)], k.textRect);
		}
		else
		{
			nameRect4 = new Rect(xMes, yMes, originalW * scale, originalH * scale);
			GUI.DrawTextureWithTexCoords(nameRect4, letterSpace, new Rect(0, 28.0f / 64.0f, 36.0f / 64.0f, 36.0f / 64.0f));
		}

		xMes += 50 * scale;
		k = GetKey(chars[4]);
		if (k != null)
		{
			nameRect5 = k.baseRect;
			nameRect5.x = xMes;
			nameRect5.y = yMes;
			GUI.DrawTextureWithTexCoords(nameRect5, keyboards[(int)(KeySelectState.SEARCH_FOUND)], k.textRect);
		}
		else
		{
			nameRect5 = new Rect(xMes, yMes, originalW * scale, originalH * scale);
			GUI.DrawTextureWithTexCoords(nameRect5, letterSpace, new Rect(0, 28.0f / 64.0f, 36.0f / 64.0f, 36.0f / 64.0f));
		}
		
		
		// PLAY TXT
		
		startNameRect = OnGUIButton(50 * scale, gap + 345 * scale, "CONTINUA");
	}
	
	/// <summary>
	/// Two panels of ten rows 22 units apart, with easy at virtualScoreY and hard 300 units lower,
	/// scrolling together; the back button sits 556 units down. Both GameScore lists need at least
	/// ten entries.
	/// </summary>
	private void OnGUI_Scores()
	{
		GameScore gameScore = gameObject.GetComponent<GameScore>();

		Rect r = new Rect(0 * scale, gap + virtualScoreY * scale, 320 * scale, 320 * scale);
		GUI.DrawTexture(r, messageLarge);
		
		GUI.matrix = Matrix4x4.TRS(new Vector3(55 * scale, gap + (virtualScoreY + 15) * scale, 0), Quaternion.identity, new Vector3(scale * 0.7f, scale * 0.7f, 1));
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "Punti: Facile", styleMessage);
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);

		string s;
		//Easy
		for(int i = 0; i < 10; i++)
		{
			s = string.Format("{0}", gameScore.easyScoreList[i].Name);
			GUI.matrix = Matrix4x4.TRS(new Vector3(40 * scale, gap + (virtualScoreY + 60 + (22 * i)) * scale, 0), Quaternion.identity, new Vector3(scale * 0.4f, scale * 0.4f, 1));
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), s, styleTextBar);
			
			s = string.Format("{0}    {1}", gameScore.easyScoreList[i].Score.ToString("00000000"), gameScore.easyScoreList[i].EndTime.ToString("000.00"));
			GUI.matrix = Matrix4x4.TRS(new Vector3(140 * scale, gap + (virtualScoreY + 60 + (22 * i)) * scale, 0), Quaternion.identity, new Vector3(scale * 0.4f, scale * 0.4f, 1));
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), s, styleTextBar);
		}
		
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		
		// Hard
		r = new Rect(0 * scale, gap + (virtualScoreY + 300) * scale, 320 * scale, 320 * scale);
		GUI.DrawTexture(r, messageLarge);
		
		GUI.matrix = Matrix4x4.TRS(new Vector3(55 * scale, gap + (virtualScoreY + 315) * scale, 0), Quaternion.identity, new Vector3(scale * 0.7f, scale * 0.7f, 1));
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "Punti: Difficile", styleMessage);
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		
		for(int i = 0; i < 10; i++)
		{
			s = string.Format("{0}", gameScore.hardScoreList[i].Name);
			GUI.matrix = Matrix4x4.TRS(new Vector3(40 * scale, gap + (virtualScoreY + 360 + (22 * i)) * scale, 0), Quaternion.identity, new Vector3(scale * 0.4f, scale * 0.4f, 1));
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), s, styleTextBar);
			
			s = string.Format("{0}    {1}", gameScore.hardScoreList[i].Score.ToString("00000000"), gameScore.hardScoreList[i].EndTime.ToString("000.00"));
			GUI.matrix = Matrix4x4.TRS(new Vector3(140 * scale, gap + (virtualScoreY + 360 + (22 * i)) * scale, 0), Quaternion.identity, new Vector3(scale * 0.4f, scale * 0.4f, 1));
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), s, styleTextBar);
		}
		
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		
		backRect = OnGUIButton(50 * scale, gap + (virtualScoreY + 556) * scale, "INDIETRO");
	}

	/// <summary>
	/// Draws a 256x128 button in local units scaled by 0.8 * scale and returns its pixel hit
	/// rectangle with 24 * scale cut from the top and bottom. At scale 2 that is 409.6 by 204.8,
	/// trimmed to a height of 108.8.
	/// </summary>
	private Rect OnGUIButton(float x, float y, String s)
	{
		Rect r = new Rect(0, 0, 256, 128);
		GUI.matrix = Matrix4x4.TRS(new Vector3(x, y, 0), Quaternion.identity, new Vector3(scale * 0.8f, scale * 0.8f, 1));
		GUI.DrawTexture(r, imageButton);

		GUI.Label(r, s, styleButton);
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		
		Rect returnRect = new Rect(x, y, 256 * scale * 0.8f, 128 * scale * 0.8f);
		returnRect.yMin += scale * 24;
		returnRect.yMax -= scale * 24;
		
		return returnRect;
	}
	
	/// <summary>
	/// Same layout and hit rectangle as OnGUIButton, drawn with imageButtonPressed.
	/// </summary>
	private Rect OnGUIButtonUnpressed(float x, float y, String s)
	{
		Rect r = new Rect(0, 0, 256, 128);
		GUI.matrix = Matrix4x4.TRS(new Vector3(x, y, 0), Quaternion.identity, new Vector3(scale * 0.8f, scale * 0.8f, 1));
		GUI.DrawTexture(r, imageButtonPressed);
		
		GUI.Label(r, s, styleButton);
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		
		Rect returnRect = new Rect(x, y, 256 * scale * 0.8f, 128 * scale * 0.8f);
		returnRect.yMin += scale * 24;
		returnRect.yMax -= scale * 24;
		
		return returnRect;
	}
	
	/// <summary>
	/// Draws the current state and refreshes the hit rectangles NotifyClick tests, then overlays
	/// the pause screen or the fade.
	/// </summary>
	private void OnGUI()
	{
		switch (stateCurr)
		{
		case GameState.INTRO:
			GUI.DrawTexture(new Rect(0, gap, fNW, fNH), logo);
			break;
		
		case GameState.MENU_MAIN:
			GUI.DrawTexture(new Rect(0, gap, fNW, fNH), background);
			
			startRect	= OnGUIButton(startX * scale, gap + startY * scale, "START");
			scoreRect	= OnGUIButton(mscoreX * scale, gap + mscoreY * scale, "PUNTEGGI");
			quitRect	= OnGUIButton(quitX * scale, gap + quitY * scale, "ESCI");
			
			// The menu always shows the last hangman frame.
			GUI.DrawTexture(new Rect(hangmanX * scale, gap + hangmanY * scale, 256 * scale, 256 * scale), hangmanSteps[6]);
		
			helpRect	= new Rect(280 * scale, gap + 6 * scale, 32 * scale, 32 * scale);
			alertRect	= new Rect(8 * scale, gap + 6 * scale, 32 * scale, 32 * scale);
		
			GUI.DrawTexture(helpRect, helpIcon);
			// blink
			if (Mathf.Sin(Time.timeSinceLevelLoad * 4f) < 0)
				GUI.DrawTexture(alertRect, alertIcon);
			
			// The clouds bob by 5 pixels on real time since startup.
			GUI.DrawTexture(new Rect(40 * scale, gap + 156 * scale + Mathf.Sin(Time.realtimeSinceStartup * 2f) * 5, 256 * scale, 128 * scale), nuvolette);
			
			GUI.DrawTexture(soundRect, gameAudio.audioMute == true ? soundOn : soundOff);
			break;
		
		case GameState.MENU_GAME_SCORES:
			GUI.DrawTexture(new Rect(0, gap, fNW, fNH), background);
			OnGUI_Scores();
			break;
		
		case GameState.MENU_GAME_NAME:
			GUI.DrawTexture(new Rect(0, gap, fNW, fNH), background);
			OnGUI_Name();
			break;
		
		case GameState.MENU_HELP:
			GUI.DrawTexture(new Rect(0, gap, fNW, fNH), help);
			break;

		case GameState.MENU_MORE_QUIZ:
			GUI.DrawTexture(new Rect(0, gap, fNW, fNH), background);

			Rect r = new Rect(0 * scale, gap + 80 * scale, 320 * scale, 320 * scale);
			GUI.DrawTexture(r, messageMoreQuiz);

			emailRect = OnGUIButton(50 * scale, gap + 400 * scale, "Email");
			break;

		case GameState.GAME_INTRO:
		{
			// Slide distance is 1000 * scale / 1.9, about 526 reference units, so the bars start
			// far to the left.
			float sI = scale / 1.9f;
			
			OnGUI_Base();
			
			for(int i = 0; i < strings.Length; i++)
			{
				// Each row lags 0.1 timer units behind the previous one, and the slide lasts 2
				// units.
				float sO = Tween (timer - (i * 0.1f), 1 * sI * 1000, 1 * sI * -1000, 2);

				Rect r3 = new Rect(12 * scale - sO, gap + (100 + i * 40) * scale, 256 * scale * scaleBarra2, 64 * scale);
				GUI.DrawTexture(r3, barraText);
			}

			if (!pause)
			{
				for(int i = 0; i < stringsDraw.Length; i++)
				{
					float s = Tween (timer - (i * 0.1f), 1 * sI * 1000, 1 * sI * -1000, 2);
				
					float fScale = 0.5f * scale;
					float x = 20f * scale - s;
					float y = gap + (108 + i * 40) * scale;
					
					GUI.matrix = Matrix4x4.TRS(new Vector3(x, y, 0), Quaternion.identity, new Vector3(fScale, fScale, 1));
					GUI.Label(new Rect(0, 0, Screen.width, Screen.height), stringsDraw[i], styleText);
				}
			}
		
			// While paused, the status line blinks by being skipped whenever the sine is positive.
			if (pause && Mathf.Sin(Time.timeSinceLevelLoad * 10) > 0)
			{
			}
			else
			{
				string info = string.Format("Livello: {0}/{1} Tempo: {2}s  Punti: {3}", iLevel.ToString("00"), currentTotalQuiz.ToString("00"), gameTimer.ToString("000.00"), iScore.ToString("00000000"));
				float fScale = 0.35f * scale;
				float xPos = scoreX * scale;
				float yPos = gap + scoreY * scale;
				GUI.matrix = Matrix4x4.TRS(new Vector3(xPos, yPos,  0), Quaternion.identity, new Vector3(fScale, fScale, 1));
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height), info, styleTextBar);
				GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
			}
		}
		break;

		case GameState.GAME_OUTRO:
		{
			float sI = scale / 1.9f;
			
			OnGUI_Base();
			
			for(int i = 0; i < strings.Length; i++)
			{
				// The outro reverses the slide: the offset grows from 0 to the full distance,
				// moving rows out to the left.
				float sO = Tween (timer - (i * 0.1f), 0 * sI * 1000, 1 * sI * 1000, 2);
				
				Rect r3 = new Rect(12 * scale - sO, gap + (100 + i * 40) * scale, 256 * scale * scaleBarra2, 64 * scale);
				GUI.DrawTexture(r3, barraText);
			}
		
			if (!pause)
			{
				for(int i = 0; i < stringsDraw.Length; i++)
				{
					float s = Tween (timer - (i * 0.1f), 0 * sI * 1000, 1 * sI * 1000, 2);
				
					float fScale = 0.5f * scale;
					float x = 20f * scale - s;
					float y = gap + (108 + i * 40) * scale;
					
					GUI.matrix = Matrix4x4.TRS(new Vector3(x, y, 0), Quaternion.identity, new Vector3(fScale, fScale, 1));
					GUI.Label(new Rect(0, 0, Screen.width, Screen.height), stringsDraw[i], styleText);
				}
			}
			
			if (pause && Mathf.Sin(Time.timeSinceLevelLoad * 10) > 0)
			{
			}
			else
			{
				string info = string.Format("Livello: {0}/{1} Tempo: {2}s  Punti: {3}", iLevel.ToString("00"), currentTotalQuiz.ToString("00"), gameTimer.ToString("000.00"), iScore.ToString("00000000"));
				float fScale = 0.35f * scale;
				float xPos = scoreX * scale;
				float yPos = gap + scoreY * scale;
				GUI.matrix = Matrix4x4.TRS(new Vector3(xPos, yPos,  0), Quaternion.identity, new Vector3(fScale, fScale, 1));
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height), info, styleTextBar);
				GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
			}
		}
		break;

		case GameState.GAME:
		case GameState.GAME_END:
		{
			// Bars and words stay still while playing; GAME_END draws the same board with the
			// completion panel on top.
			OnGUI_Base();

			for(int i = 0 ; i < strings.Length; i ++)
			{
				Rect r2 = new Rect(12 * scale, gap + (100 + i * 40) * scale, 256 * scale * scaleBarra2, 64 * scale);
				GUI.DrawTexture(r2, barraText);
			}

			if (pause == false)
			{
				for(int i = 0; i < stringsDraw.Length; i++)
				{
					float fScale = 0.5f * scale;
					float x = 20f * scale;
					float y = gap + (108 + i * 40) * scale;
					
					GUI.matrix = Matrix4x4.TRS(new Vector3(x, y, 0), Quaternion.identity, new Vector3(fScale, fScale, 1));
					GUI.Label(new Rect(0, 0, Screen.width, Screen.height), stringsDraw[i], styleText);
				}
			}
			
			if (pause && Mathf.Sin(Time.timeSinceLevelLoad * 10) > 0)
			{
			}
			else
			{
				string info = string.Format("Livello: {0}/{1} Tempo: {2}s  Punti: {3}", iLevel.ToString("00"), currentTotalQuiz.ToString("00"), gameTimer.ToString("000.00"), iScore.ToString("00000000"));
				float fScale = 0.35f * scale;
				float xPos = scoreX * scale;
				float yPos = gap + scoreY * scale;
				GUI.matrix = Matrix4x4.TRS(new Vector3(xPos, yPos,  0), Quaternion.identity, new Vector3(fScale, fScale, 1));
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height), info, styleTextBar);
				GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
			}
			
			//End mex
			if (stateCurr == GameState.GAME_END)
			{
				OnGUI_Next();  
			}
		}
		break;
		
		case GameState.GAME_OVER:
		case GameState.GAME_FINISH:
		{
			//Draw stage result with all letters
			
			//DRAW BACKGROUND 
			GUI.DrawTexture(new Rect(0, gap, fNW, fNH), background);
			
			//error/step hangman
			GUI.DrawTexture(new Rect(hangmanX * scale, gap + hangmanY * scale, 256 * scale, 256 * scale), hangmanSteps[quizErrors]);
				
			//draw sequenza parole
			GUI.DrawTexture(new Rect(0, gap, 256 * scale * scaleBarra1, 64 * scale), barra);

			//DRAW KEYBOARD
			OnGUIKeys(scale, gap);
			
			//DRAW TEXT
			for(int i = 0 ; i < strings.Length; i ++)
			{
				Rect r2 = new Rect(12 * scale, gap + (100 + i * 40) * scale, 256 * scale * scaleBarra2, 64 * scale);
				GUI.DrawTexture(r2, barraText);
			}
			
			for(int i = 0; i < stringsDraw.Length; i++)
			{
				float fScale = 0.5f * scale;
				float x = 20f * scale;
				float y = gap + (108 + i * 40) * scale;
				
				GUI.matrix = Matrix4x4.TRS(new Vector3(x, y, 0), Quaternion.identity, new Vector3(fScale, fScale, 1));
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height), stringsDraw[i], styleText);
			}
			
			string info = string.Format("Livello: {0}/{1} Tempo: {2}s  Punti: {3}", iLevel.ToString("00"), currentTotalQuiz.ToString("00"), gameTimer.ToString("000.00"), iScore.ToString("00000000"));
			float fScale2 = 0.35f * scale;
			float xPos2 = scoreX * scale;
			float yPos2 = gap + scoreY * scale;
			GUI.matrix = Matrix4x4.TRS(new Vector3(xPos2, yPos2,  0), Quaternion.identity, new Vector3(fScale2, fScale2, 1));
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), info, styleTextBar);
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
			
			// Darkens the finished board before the end panel is drawn.
			GUI.color = new Color(1f, 1f, 1f, 0.8f);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fade);
			GUI.color = new Color(1f, 1f, 1f, 1f);
			
			if (stateCurr == GameState.GAME_OVER)
			{
				OnGUI_GameOver();
			}
			
			if (stateCurr == GameState.GAME_FINISH)
			{
				OnGUI_GameWin();
			}
		}
		break;
	}
	
	if (pause == true)
	{
		GUI.color = new Color(1f, 1f, 1f, 0.8f);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fade);
		
		// draw text
		// "pausa"
		
		Key k;
		Rect kR;
		// Indices follow the AddKey order (row 0 is 0 to 6, row 1 is 7 to 13, row 2 is 14 to 20),
		// so 13, 0, 18, 16, 0 pick p, a, u, s, a. Each tile sits a fifth of the screen further
		// right and bobs on a sine of its x and the time.
		k = keys[13];
		kR = k.baseRect;
		kR.x = (Screen.width / 20f) + Screen.width / 5f * 0;
		kR.y = Screen.height * 0.5f + Mathf.Sin((kR.x + Time.timeSinceLevelLoad) * 7) * scale * 4;
		GUI.DrawTextureWithTexCoords(kR, keyboards[(int)(KeySelectState.SEARCH_FOUND)], k.textRect);
		
		k = keys[0];
		kR = k.baseRect;
		kR.x = (Screen.width / 20f) + Screen.width / 5f * 1;
		kR.y = Screen.height * 0.5f + Mathf.Sin((kR.x + Time.timeSinceLevelLoad) * 7) * scale * 4;
		GUI.DrawTextureWithTexCoords(kR, keyboards[(int)(KeySelectState.SEARCH_FOUND)], k.textRect);
		
		k = keys[18];
		kR = k.baseRect;
		kR.x = (Screen.width / 20f) + Screen.width / 5f * 2;
		kR.y = Screen.height * 0.5f + Mathf.Sin((kR.x + Time.timeSinceLevelLoad) * 7) * scale * 4;
		GUI.DrawTextureWithTexCoords(kR, keyboards[(int)(KeySelectState.SEARCH_FOUND)], k.textRect);
		
		k = keys[16];
		kR = k.baseRect;
		kR.x = (Screen.width / 20f) + Screen.width / 5f * 3;
		kR.y = Screen.height * 0.5f + Mathf.Sin((kR.x + Time.timeSinceLevelLoad) * 7) * scale * 4;
		GUI.DrawTextureWithTexCoords(kR, keyboards[(int)(KeySelectState.SEARCH_FOUND)], k.textRect);

		k = keys[0];
		kR = k.baseRect;
		kR.x = (Screen.width / 20f) + Screen.width / 5f * 4;
		kR.y = Screen.height * 0.5f + Mathf.Sin((kR.x + Time.timeSinceLevelLoad) * 7) * scale * 4;
		GUI.DrawTextureWithTexCoords(kR, keyboards[(int)(KeySelectState.SEARCH_FOUND)], k.textRect);

		GUI.color = new Color(1f, 1f, 1f, 1f);
	}
	else
	{
		// The fade overlay is drawn only when not paused.
		if (fader.IsFading())
		{
			GUI.color = new Color(1f, 1f, 1f, fader.GetFade());
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fade);
			GUI.color = new Color(1f, 1f, 1f, 1f);
		}
	}
	
	}
}
