/*
 * Plays the scene Game through the Play helpers, using commands such as wait, click, drag and key,
 * and checks the text each step returns for textures written as [name] and text written as "words
 * {style}", or reads the scripts' fields. Clicks use top-left pixels on the 320x480 screen, so the
 * same points come back again and again: 40 460 is the sound icon and 160 240 goes on. Some tests
 * set GameScript statics or give saved settings as key=value text before playing. The menu appears
 * after 5 s of logo and fade.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;

// The jobs of the scene "Game", then the rules they rest on.
public class GameTests
{
	[Fact]
	public void IntroShowsTheLogoThenFadesIntoTheMainMenu()
	{
		Start("Game");
		Assert.Contains("[logo]", Do("wait 1"));
		string menu = Do("wait 4");
		// Reaching the menu takes "wait 1" plus "wait 4", which is 150 frames.
		foreach (string item in new[] { "START {styleButton}", "PUNTEGGI {styleButton}", "ESCI {styleButton}", "[helpIcon]", "[soundOn]" })
			Assert.Contains(item, menu);
		Assert.DoesNotContain("[fade]", menu);
	}

	[Fact]
	public void SoundIconStepsAllOnMusicOffAllOff()
	{
		Start("Game");
		GameAudio audio = GameObject.Find("GameAudio").GetComponent<GameAudio>();
		AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
		Do("wait 5");
		// The first click stores state 0 with the music playing and is silent; the second plays
		// sfxOk and mutes only the music; the third mutes the effects too, so the fourth makes no
		// sound.
		Assert.DoesNotContain("sound:", Do("click 40 460"));
		Assert.Equal(0, PlayerPrefs.GetInt("audio", -1));
		Assert.False(music.mute);
		Assert.Contains("sound: sfxOk", Do("click 40 460"));
		Assert.True(music.mute);
		Assert.False(audio.audioMute);
		Do("click 40 460");
		Assert.True(audio.audioMute);
		Assert.DoesNotContain("sound:", Do("click 40 460"));
	}

	[Fact]
	public void SetUpPicksTheModeAndNameThenStartsTheGame()
	{
		Start("Game");
		// START at 160 320 followed by 2.5 s of fade leads to the name and mode page.
		Assert.Contains("Nome {styleMessage}", Do("wait 5", "click 160 320", "wait 2.5"));
		Do("click 150 160");
		Assert.True(GameScript.difficultyHard);
		Do("click 150 100");
		Assert.False(GameScript.difficultyHard);
		// Hard is picked again, a click at x 54 steps the first letter once, giving BAAAA, and 150
		// 395 starts the game.
		Do("click 150 160", "click 54 318", "click 150 395");
		Assert.Equal("BAAAA", GameScript.lastPlayerName);
		Assert.Equal(1, GameScript.iLevel);
		Assert.Contains("Livello: 01/05", Do("wait 4"));
		// In hard mode every word is masked.
		Assert.All(GameScript.stringsDraw, word => Assert.StartsWith("_", word));
		// Any line of the quiz can come first in a new game.
		Assert.Equal(GameScript.nQuiz, Enumerable.Range(0, 200).Select(game => { GameScript.StartGame(); return GameScript.quizOrder[0]; }).Distinct().Count());
	}

	[Fact]
	public void LevelRevealsLettersAndCountsErrors()
	{
		Game game = Level(false, "chi dorme non piglia pesci");
		// In easy mode the first and last words show, and each hidden letter of the middle words
		// is drawn as "_ ", so "dorme" becomes five of them.
		Assert.Equal(new[] { "chi", "_ _ _ _ _ ", "_ _ _ ", "_ _ _ _ _ _ ", "pesci" }, game.stringsDraw);
		// One key reveals every match, in "non" and "dorme" alike, and earns scoreLetter, which is
		// 100.
		Assert.Contains("_ o _ {styleText}", Keys("o"));
		Assert.Equal("_ o _ _ _ ", game.stringsDraw[1]);
		Assert.Equal(100, game.iScore);
		Assert.Contains("[hangman1]", Keys("z"));
		// Letters already tried change neither the score nor the error count.
		Keys("oz");
		Assert.Equal(100, game.iScore);
		Assert.Equal(1, game.quizErrors);
		Do("click 40 460");
		Assert.Equal(0, PlayerPrefs.GetInt("audio", -1));
	}

	[Fact]
	public void SixthErrorIsGameOverAndSavesTheScore()
	{
		// Setting the last easy slot to 0 lets the final score of 0 enter the table; b, f, q, t, u
		// and v are all absent from the phrase.
		Game game = Level(false, "chi dorme non piglia pesci", "scoreEasyScore9=0");
		Keys("bfqtu");
		Assert.Equal(5, game.quizErrors);
		string over = Keys("v") + Do("wait 1.5");
		Assert.Contains("GAME OVER {styleMessage}", over);
		Assert.Contains("Punteggio: 00000000", over);
		Assert.True(GameObject.Find("Game").GetComponent<GameScore>().easyScoreList[9].EndTime > 0);
		Assert.Contains("START {styleButton}", Do("click 160 240"));
	}

	[Fact]
	public void SolvedPhraseShowsTheBonusesAndTheNextPhraseFollows()
	{
		Game game = Level(false, "chi cerca trova");
		string end = Keys("cera") + Do("wait 2");
		Assert.Contains("Livello Completo!", end);
		Assert.Contains("Bonus Tempo: +1000", end);
		Assert.Contains("Bonus Perfetto: +1000", end);
		// c, e, r and a earn 100, 100, 100 and then 300 as the streak grows, 600 in all; the click
		// adds 1000 + 1000, giving 2600.
		Assert.Equal(600, game.iScore);
		// The solved phrase slides out before the next one comes in.
		Assert.Contains("c e r c a {styleText}", Do("click 160 240"));
		Assert.Equal(2600, game.iScore);
		Assert.Contains("Livello: 02/05", Do("wait 4"));
		Assert.Equal(2, game.iLevel);
		Assert.Equal("_ _ _ _ _ ", game.stringsDraw[1]);
	}

	[Fact]
	public void LastLevelIsWonAndANewHighscoreSaved()
	{
		// audio=0 keeps effects on so the applause is heard, and a top slot of 0 makes any winning
		// score a new highscore.
		Game game = Level(false, "chi cerca trova", "audio=0", "scoreEasyScore0=0");
		for (int level = 1; level < 5; level++)
			Do(Key('c'), Key('e'), Key('r'), Key('a'), "wait 1", "click 160 240", "wait 4");
		Assert.Equal(5, game.iLevel);
		string win = Keys("cera") + Do("wait 1", "click 160 240", "wait 3.5");
		Assert.Contains("sound: sfxApplause", win);
		Assert.Contains("HAI VINTO! {styleMessage}", win);
		Assert.Contains("Hai un nuovo highscore!", win);
		Assert.Equal(game.iScore, GameObject.Find("Game").GetComponent<GameScore>().easyScoreList[0].Score);
		Assert.Contains("START {styleButton}", Do("click 160 240", "wait 1"));
	}

	[Fact]
	public void ScoresListBothTablesAndScrollsToIndietro()
	{
		Start("Game");
		string scores = Do("wait 5", "click 160 390", "wait 2.5");
		Assert.Contains("Punti: Facile {styleMessage}", scores);
		Assert.Contains("Punti: Difficile {styleMessage}", scores);
		Assert.Contains("00100000    000.00 {styleTextBar}", scores);
		// Before scrolling, a click at 160 400 does nothing; a 400-pixel drag upward brings the
		// Indietro button under that point.
		Assert.DoesNotContain("[fade]", Do("click 160 400"));
		Do("drag 160 450 160 50");
		Assert.Contains("START {styleButton}", Do("click 160 400", "wait 2.5"));
	}

	[Fact]
	public void HelpShowsAndAnyClickReturns()
	{
		Start("Game");
		Assert.Contains("[help]", Do("wait 5", "click 295 20", "wait 2.5"));
		Assert.Contains("START {styleButton}", Do("click 160 240", "wait 2.5"));
	}

	[Fact]
	public void MoreQuizzesOpensTheEmailAndOtherClicksReturn()
	{
		Start("Game");
		Assert.Contains("[messageMoreQuiz]", Do("wait 5", "click 20 20", "wait 2.5"));
		// A click at 150 450 on this page opens a mail link.
		Assert.Contains("open: mailto:support@quizgame.example", Do("click 150 450"));
		Assert.Contains("START {styleButton}", Do("click 160 240", "wait 2.5"));
	}

	[Fact]
	public void PauseButtonBackgroundAndBackKeyPause()
	{
		Level(false, "chi dorme non piglia pesci");
		Assert.DoesNotContain("{styleText}", Do("click 250 460"));
		Assert.Contains("[fade]", Do("wait 1"));
		Assert.Contains("{styleText}", Do("click 160 240"));
		Assert.DoesNotContain("{styleText}", Do("pause"));
		Assert.Contains("{styleText}", Do("click 160 240"));
		Application.platform = RuntimePlatform.Android;
		try
		{
			Assert.DoesNotContain("{styleText}", Do("key Escape"));
		}
		finally
		{
			// The platform is restored even when the assert fails, so later tests do not run as
			// Android.
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
	}

	[Fact]
	public void QuitKeepsTheNameAndScoresForTheNextStart()
	{
		Level(false, "chi dorme non piglia pesci");
		GameObject.Find("Game").GetComponent<GameScore>().easyScoreList[9].Score = 0;
		// The debug key Q loses at once; the name is set before the menu's quit button at 160 450
		// is clicked.
		Do("key Q", "wait 1.5", "click 160 240", "wait 1");
		GameScript.lastPlayerName = "LAZIO";
		Do("click 160 450");
		Assert.True(Program.quit);
		Program.Quit();

		// The next start loses at once: its score of 0 ranks only above the saved 0 of the last slot.
		Process player = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
		player.StandardInput.Write("wait 5\nclick 160 320\nwait 2.5\nclick 150 395\nwait 4\nkey Q\nwait 1.5\nclick 160 240\nwait 1\nclick 160 390\nwait 2.5\nquit\n");
		player.StandardInput.Close();
		string scores = player.StandardOutput.ReadToEnd();
		player.WaitForExit();
		Assert.Contains("LAZIO {styleTextBar}", scores);
	}

	[Fact]
	public void DebugKeysEndTheLevelLoseWinAndClearSettings()
	{
		Level(false, "chi dorme non piglia pesci", "audio=0");
		// E completes the level, Q loses, F wins and R clears the saved settings, so audio reads
		// its default of -1.
		Assert.Contains("Livello Completo!", Do("key E", "wait 2"));
		Assert.Contains("GAME OVER", Do("key Q", "wait 1.5"));
		Assert.Contains("HAI VINTO!", Do("key F", "wait 1.5"));
		Do("key R");
		Assert.Equal(-1, PlayerPrefs.GetInt("audio", -1));
	}

	[Fact]
	public void StreakMultipliesTheLetterScoreAndAnErrorResetsIt()
	{
		Game game = Level(true, "abcdefghil mnop");
		Keys("abcdefghil");
		// The streak pays 100 for letters 1 to 3, 300 for 4 and 5, 500 for 6 to 8 and 800 for 9
		// and 10, 4000 in all.
		Assert.Equal(100 + 100 + 100 + 300 + 300 + 500 + 500 + 500 + 800 + 800, game.iScore);
		Keys("zmno");
		// The error z resets the streak, so m, n and o pay 100 each.
		Assert.Equal(4000 + 100 + 100 + 100, game.iScore);
	}

	[Fact]
	public void HardModeMasksEveryWord()
	{
		Start("Game");
		GameScript.lines = new[] { "chi cerca trova" };
		GameScript.difficultyHard = true;
		GameScript.StartGame();
		Assert.Equal(new[] { "_ _ _ ", "_ _ _ _ _ ", "_ _ _ _ _ " }, GameScript.stringsDraw);
	}

	[Theory]
	[InlineData(10, false)]
	[InlineData(30, true)]
	[InlineData(60, false)]
	public void TimeBonusFallsFrom15To60SecondsAndPerfectNeedsNoError(int wait, bool error)
	{
		Game game = Level(false, "chi cerca trova");
		Keys(error ? "z" : "");
		string end = Do("wait " + wait) + Keys("cera") + Do("wait 2");
		float time = float.Parse(Regex.Match(end, @"\nTempo: ([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
		int bonus = int.Parse(Regex.Match(end, @"Bonus Tempo: \+(\d+)").Groups[1].Value);
		// Under 15 s the bonus is 1000; it then falls by 22 a second, so 30 s gives 1000 - 15 * 22
		// = 670, and 60 s or more gives 0; ±1 covers rounding of the time shown.
		int expected = time < 15 ? 1000 : time < 60 ? (int)(1000 - (time - 15) * 22) : 0;
		Assert.InRange(bonus, expected - 1, expected + 1);
		Assert.Equal(!error, end.Contains("Bonus Perfetto"));
		int score = game.iScore;
		Do("click 160 240");
		Assert.Equal(score + bonus + (error ? 0 : 1000), game.iScore);
	}

	[Fact]
	public void NameLettersStepThroughTheKeyboardAndABlank()
	{
		Start("Game");
		Do("wait 5", "click 160 320", "wait 2.5");
		GameScript.lastPlayerName = "IVZ A";
		Do("click 54 318", "click 104 318", "click 154 318", "click 204 318", "click 254 318");
		Assert.Equal("LZ AB", GameScript.lastPlayerName);
	}

	[Fact]
	public void SavedAudioOutsideTheThreeStatesLeavesEffectsOn()
	{
		Start("Game", "audio=5");
		// A saved value outside 0 to 2 behaves as state 0, and the click sounds sfxOk.
		Assert.Contains("sound: sfxOk", Do("wait 5", "click 40 460"));
		Assert.Equal(0, GameObject.Find("GameAudio").GetComponent<GameAudio>().audioState);
	}

	[Fact]
	public void ScoresListStopsAtItsTop()
	{
		Start("Game");
		// The downward drag starts at the top; the test passes only if the list ends where 160 400
		// still reaches Indietro.
		Do("wait 5", "click 160 390", "wait 2.5", "drag 160 100 160 400", "drag 160 400 160 200");
		Assert.Contains("START {styleButton}", Do("click 160 400", "wait 2.5"));
	}
}
