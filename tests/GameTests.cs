/*
 * Plays the game through the player's commands and checks what is drawn, the values on the
 * `GameMain` controller and the lines saved to each test's own PlayerPrefs file. Parallel runs are
 * turned off because the engine, the screen and the game's flags are static and shared by every
 * test. `Start` must come first in a test: it clears the engine and those flags, then loads the
 * main menu as a fresh launch would. `Dispose` removes the file and puts back the screen height
 * that one test changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game through the player's scenes with a PlayerPrefs file of its own
// and plays it with the player's commands.
public class GameTests : IDisposable {
	/// <summary>
	/// `GetTempFileName` creates the file empty, so a test whose `Start` is given no saved lines
	/// begins on an empty file, which gives no keys.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();

	public void Dispose() {
		File.Delete(prefs);
		// `Screen.height` is static, so the 1080 set by the layout test would otherwise carry over
		// to the tests after it.
		Screen.height = 800;
	}

	/// <summary>
	/// Minutes since midnight, 0 to 1439. The tests save the negative of this as a question's state
	/// to lock it at the current minute, as in "questionState1=" + -Now.
	/// </summary>
	static int Now => 60 * DateTime.Now.Hour + DateTime.Now.Minute;

	static GameMain Main => GameObject.FindGameObjectWithTag("GameController").GetComponent<GameMain>();

	// A new start of the program, on the saved game ("key=value" lines) when one is given.
	GameMain Start(params string[] saved) {
		// With nothing given, the file is left as it is. A second `Start` in the same test
		// therefore reads what the first one saved, which is what `ProgressIsThereAtTheNextStart`
		// relies on.
		if (saved.Length > 0)
			File.WriteAllLines(prefs, saved);
		// The engine is cleared before the player adds its scenes. `Player.Start` calls
		// `AddScene`, and `Reset` would wipe those scenes again.
		Engine.Reset();
		// These flags are static and survive `Engine.Reset`, so without clearing them a later
		// start would begin with the values an earlier one left.
		GameMain.created = false;
		QuizLevelText.once = false;
		Player.Start(prefs);
		return Main;
	}

	static void Do(params string[] commands) {
		foreach (string command in commands)
			Player.Do(command);
	}

	static bool Shows(string text) {
		return Player.Find(text) != null;
	}

	static List<Drawn> Answers() {
		// Only buttons whose top is at or below the rect `GuiLibrary` gives for (5, 43, 90, 10)
		// count as answers, kept in drawn order. Index pos - 1 then matches the answer positions 1
		// to 4.
		return Engine.Drawn.Where(d => d.Kind == "button" && d.Box.y >= GuiLibrary.CalculateRect(5, 43, 90, 10).y).ToList();
	}

	// Taps the right answer, or the one after it, of the four shown.
	static void Answer(bool right) {
		// A wrong pick maps 1→2, 2→3, 3→4 and 4→1, so it is never `correctPos` itself.
		int pos = right ? QuizLevelText.correctPos : QuizLevelText.correctPos % 4 + 1;
		Player.Tap(Answers()[pos - 1]);
	}

	[Fact]
	public void StartMakesOneLastingControllerAndShowsNameAndScore() {
		GameMain main = Start("points=3");
		Assert.True(Shows("Winter Olympics Quiz"));
		Assert.True(Shows("Total score: 3"));
		// Going to a level and back makes the menu scene build a second controller. The checks
		// below show that the second one is destroyed and the first one is the one that remains.
		Do("tap Play", "tap Level: 1", "back");
		Assert.Same(main, Main);
		Assert.Contains("GameMain.js: Duplicate Destroyed!", Engine.Messages);
		Assert.True(Shows("Level: 1 - 0/8"));
	}

	[Fact]
	public void MainMenuOpensOptionsAndStoreAndBackQuits() {
		Start();
		Do("tap More games");
		Assert.Contains("OpenURL: market://search?q=pub:Brisania+Media+Ltd.", Engine.Messages);
		Do("tap Options");
		Assert.True(Shows("Reset Game"));
		Do("back", "back");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void LevelListOpensLevelsByThresholdAndLoadsTheTappedOne() {
		// The thresholds are 4 × level index. Questions 0 to 2 are right in level 1 (3/8) and
		// question 8 in level 2 (1/8), which gives 4 right in all. Level 2 needs 4 and opens.
		// Level 3 needs 8, so it shows "4 more to unlock", and tapping it leaves scene 0 loaded.
		Start("questionState0=1", "questionState1=1", "questionState2=1", "questionState8=1");
		Do("tap Play");
		Assert.True(Shows("Level: 1 - 3/8"));
		Assert.True(Shows("Level: 2 - 1/8"));
		Assert.True(Shows("Level: 3 - 4 more to unlock"));
		Assert.True(Shows("Level: 4 - LOCKED!"));
		Do("tap Level: 3");
		Assert.Equal(0, Application.loadedLevel);
		Do("tap Level: 2");
		Assert.Equal(2, Application.loadedLevel);
		Do("back", "back");
		Assert.True(Shows("Play"));
		Assert.False(Engine.quit);
	}

	[Fact]
	public void OptionsResetWipesProgressAndRateOpensStore() {
		// Question 1 is locked at the current minute. After the reset, the file is checked to have
		// no lines left.
		Start("points=4", "hints=2", "questionState0=1", "questionState1=" + -Now);
		Do("tap Options", "tap Rate this App");
		Assert.Contains("OpenURL: market://details?id=com.BrisaniaMediaLtd.woq", Engine.Messages);
		Do("tap Reset Game");
		Assert.Equal(0, Main.points);
		Assert.Equal(0, Main.hints);
		Assert.All(Main.questionState, state => Assert.Equal(0, state));
		Assert.Empty(File.ReadAllLines(prefs));
		Do("back");
		Assert.True(Shows("Total score: 0"));
	}

	[Fact]
	public void HelpAndCreditsReturnToOptions() {
		Start();
		Do("tap Options", "tap Help");
		Assert.True(Shows("Each level contains"));
		Do("back", "tap Credits");
		Assert.True(Shows("Game by: Fennotix"));
		Do("back");
		Assert.True(Shows("Reset Game"));
	}

	[Fact]
	public void QuestionListMarksStatesOpensQuestionsAndSavesOnBack() {
		Start("questionState1=1", "questionState2=" + -Now);
		Do("tap Play", "tap Level: 1");
		Assert.True(Shows("Total: 0"));
		Assert.True(Shows("1 / 8"));
		// The marks follow the states: question 0 unanswered is Q, question 1 right is O, question
		// 2 locked is T, and question 3 unanswered is Q.
		Assert.Equal(new[] { "Q", "O", "T", "Q" }, Engine.Drawn.Where(d => d.Text is "Q" or "O" or "T").Take(4).Select(d => d.Text));
		Do("tap Chamonix");
		Assert.True(Shows("\"Chamonix hosted the first Winter Games in\""));
		Do("back");
		Assert.True(Shows("Chamonix hosted the ..."));
		Do("back");
		Assert.True(Shows("Level: 1 - 1/8"));
		// Going back writes even the unanswered question 0, as "questionState0=0".
		Assert.Contains("questionState0=0", File.ReadAllLines(prefs));
	}

	[Fact]
	public void AnswersScoreEarnHintsEveryTwoPointsAndLockWrongOnes() {
		Start();
		Do("tap Play", "tap Level: 1", "tap Chamonix");
		List<Drawn> answers = Answers();
		Assert.Equal("1924", answers[QuizLevelText.correctPos - 1].Text);
		Assert.Equal(new[] { "1920", "1928", "1936" }, answers.Where((a, i) => i != QuizLevelText.correctPos - 1).Select(a => a.Text));
		Answer(true);
		Assert.True(Shows("Perfect!"));
		Assert.True(Shows("Chamonix hosted the first Winter Games in 1924."));
		Assert.Equal((1, 0), (Main.points, Main.hints));
		Do("tap Continue");
		Assert.True(Shows("\"Sochi hosted the Winter Games in\""));
		Answer(true);
		// The second right answer gives the first hint, so two points give one hint.
		Assert.Equal((2, 1), (Main.points, Main.hints));
		Do("tap Continue");
		Answer(false);
		Assert.True(Shows("Wrong!"));
		// A wrong answer stores a negative state and is saved at once, before Continue is tapped.
		Assert.True(Main.questionState[2] < 0);
		Assert.Contains("questionState2=" + Main.questionState[2], File.ReadAllLines(prefs));
		Assert.Contains("points=2", File.ReadAllLines(prefs));
		Do("tap Continue");
		Assert.True(Shows("\"Pyeongchang hosted the Winter Games in\""));
		Do("back");
		Assert.True(Shows("T"));
	}

	[Fact]
	public void HintsRemoveWrongAnswersCostHintsAndHideWhenTooFew() {
		// Starting from 8 hints: 100% costs 5 and leaves 3; 50% costs 2 and leaves 1. On Vancouver
		// one hint hides the 50% and 100% buttons, and 25% costs the last hint. With 0 left, 25%
		// is hidden on Pyeongchang too.
		Start("hints=8");
		Do("tap Play", "tap Level: 1", "tap Chamonix");
		string right = Answers()[QuizLevelText.correctPos - 1].Text;
		Do("tap 100% (5)");
		Assert.Equal(new[] { right }, Answers().Select(a => a.Text));
		Assert.Equal(3, Main.hints);
		Assert.False(Shows("25% (1)"));
		Do("back", "tap Sochi");
		right = Answers()[QuizLevelText.correctPos - 1].Text;
		Do("tap 50% (2)");
		Assert.Equal(2, Answers().Count);
		Assert.Contains(right, Answers().Select(a => a.Text));
		Do("back", "tap Vancouver");
		Assert.False(Shows("50% (2)"));
		Assert.False(Shows("100% (5)"));
		right = Answers()[QuizLevelText.correctPos - 1].Text;
		Do("tap 25% (1)");
		Assert.Equal(3, Answers().Count);
		Assert.Contains(right, Answers().Select(a => a.Text));
		Assert.Contains("hints=0", File.ReadAllLines(prefs));
		Do("back", "tap Pyeongchang");
		Assert.False(Shows("25% (1)"));
	}

	[Fact]
	public void LockIsFreedOnceItsMinutesAreOver() {
		int now = Now;
		// Question 0 was locked 15 minutes ago. The +1440 %1440 keeps that in 0 to 1439 just after
		// midnight: at 00:05, now is 5 and the state is -1430. That lock is freed to 0, while
		// question 1, locked this minute, stays locked. Sochi, its question, still shows Wrong!.
		Start("questionState0=" + -((now - 15 + 1440) % 1440), "questionState1=" + -now, "questionState2=1");
		Do("tap Play");
		Assert.Equal(0, Main.questionState[0]);
		Assert.Equal(-now, Main.questionState[1]);
		// Only question 2 is right, so the world score is 1.
		Assert.Equal(1, Main.pointsworld1);
		Do("tap Level: 1", "tap Sochi");
		Assert.True(Shows("Wrong!"));
	}

	[Fact]
	public void CongratulationsComeOnlyWhenEveryQuestionIsRight() {
		// Every question from 1 to 55 is right except 48. With eight questions a level, 48 is the
		// first of level 7, so answering it still leaves question 0 open. The congratulations come
		// only after Chamonix.
		Start(Enumerable.Range(1, 55).Where(q => q != 48).Select(q => "questionState" + q + "=1").ToArray());
		Do("tap Play", "swipe 40", "tap Level: 7", "tap Snowboarding");
		Answer(true);
		Do("tap Continue");
		Assert.False(Shows("Congratulations!"));
		Assert.True(Shows("Snowboarding joined"));
		Do("back", "tap Level: 1", "tap Chamonix");
		Answer(true);
		Do("tap Continue");
		Assert.True(Shows("Congratulations!"));
		Assert.True(Shows("You cleared all levels!"));
		Do("tap Continue");
		Assert.Equal(1, Main.world1completed);
		Assert.Contains("world1completed=1", File.ReadAllLines(prefs));
	}

	[Fact]
	public void SwipesScrollTheListsWhileTapsAndRepeatedBacksAreIgnored() {
		Start();
		Do("tap Play");
		Assert.False(Shows("Level: 7"));
		Do("swipe 40");
		Assert.True(Shows("Level: 7"));
		Do("swipe -40", "tap Level: 1");
		Assert.False(Shows("Beijing"));
		Do("swipe 30");
		Assert.True(Shows("Beijing"));
		Drawn row = Player.Find("Sochi");
		// The tap arrives during a finger's move, and the question stays closed. After 0.3 s more,
		// a plain tap opens it.
		Engine.Frame(0.05f, new[] { new Touch { phase = TouchPhase.Began } });
		Engine.Frame(0.05f, new[] { new Touch { phase = TouchPhase.Moved } }, tap: new Vector2(row.Box.x + 1, row.Box.y + 1));
		Engine.Frame(0.05f, new[] { new Touch { phase = TouchPhase.Ended } });
		Assert.False(Shows("\"Sochi"));
		Engine.Frame(0.3f);
		Do("tap Sochi");
		Assert.True(Shows("\"Sochi"));
		// Back in two frames in a row leaves the question only once: scene 1 stays loaded and the
		// list shows.
		Engine.Frame(0.05f, back: true);
		Engine.Frame(0.05f, back: true);
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Shows("Sochi hosted the Win..."));
	}

	[Fact]
	public void ProgressIsThereAtTheNextStart() {
		Start();
		Do("tap Play", "tap Level: 1", "tap Chamonix");
		Answer(true);
		Start();
		Assert.Equal(1, Main.points);
		Assert.Equal(1, Main.questionState[0]);
		Assert.True(Shows("Total score: 1"));
	}

	[Fact]
	public void GuiLibraryLaysOutInPercentAndFitsTheLargestFont() {
		Start();
		// On 480x800, Play is 20%, 33%, 60% and 10% of the screen, which gives (96, 264, 288, 80).
		// At a height of 1080 the same percentages give y 356.4, shown as 356, and height 108.
		Assert.Equal(new Rect(96, 264, 288, 80), Player.Find("Play").Box);
		Do("tap Options", "tap Help");
		Drawn help = Player.Find("The game contains");
		Assert.True(help.FontSize < Player.Find("Winter Olympics Quiz").FontSize);
		Assert.True(Fits(help, help.FontSize));
		Assert.False(Fits(help, help.FontSize + 2));
		Screen.height = 1080;
		Do("back", "back");
		Assert.Equal(new Rect(96, 356, 288, 108), Player.Find("Play").Box);
	}

	/// <summary>
	/// Text fits when its one-line width and its height wrapped to the box width, each with a
	/// 10-pixel margin, stay below the box's sizes.
	/// </summary>
	static bool Fits(Drawn item, int fontSize) {
		GUIStyle style = new GUIStyle("label") { fontSize = fontSize };
		GUIContent content = new GUIContent(item.Text);
		return style.CalcSize(content).x < item.Box.width - 10 && style.CalcHeight(content, item.Box.width - 10) < item.Box.height - 10;
	}

	[Fact]
	public void AdBannerHandsItsSettingsToTheAdService() {
		Start();
		// The banner passes its settings to `AdBannerObserver.Initialize`, and the stub logs them
		// as a message.
		Assert.Contains(Engine.Messages, m => m.Contains("publisher YOUR_PUBLISHER_ID, test device test_device_code_here, refresh every 60 s"));
	}
}
