// Does the engine's part for the quiz: makes the game's scenes with their inspector values,
// runs the frames, and lets a person play from a terminal with tap TEXT, back, swipe DY and quit.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Player {
	const int FramesPerCommand = 20;
	const float FrameSeconds = 0.05f;

	public static void Main() {
		Start("playerprefs.txt");
		Show();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit") {
			Do(line.Trim());
			Show();
		}
		Console.WriteLine("The game has ended.");
	}

	// Scene 0 is the main menu; scene N is level N, with its questions from Levels.txt.
	public static void Start(string prefsFile) {
		PlayerPrefs.FilePath = prefsFile;
		string[][] levels = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Levels.txt")).Trim()
			.Split("\n\n").Select(level => level.Split('\n')).ToArray();
		Engine.AddScene(0, "MainMenu", () => {
			GameObject controller = new GameObject("GameMain") { tag = "GameController" };
			GameMain main = controller.AddComponent<GameMain>();
			main.gameName = "Winter Olympics Quiz";
			main.questionLockTime = 15;
			main.levels = main.levelsPerWorld = levels.Length;
			main.questionsPerLevel = levels[0].Length;
			main.levelUnlockThreshold = Enumerable.Range(0, levels.Length).Select(level => 4 * level).ToArray();
			new GameObject("MainMenu").AddComponent<MainMenu>();
			new GameObject("AdmobBanner").AddComponent<AdmobBanner>();
		});
		for (int i = 0; i < levels.Length; i++) {
			string[] questions = levels[i];
			Engine.AddScene(i + 1, "Level" + (i + 1), () => {
				QuizLevelText quiz = new GameObject("QuizLevel").AddComponent<QuizLevelText>();
				quiz.questionsArray = string.Join("\n", questions);
				quiz.quizController.quizQuestions = questions.Length;
			});
		}
		Application.LoadLevel(0);
		Run();
	}

	public static void Do(string command) {
		string[] words = command.Split(' ', 2);
		if (words[0] == "tap" && words.Length > 1) {
			Drawn item = Find(words[1]);
			if (item != null)
				Tap(item);
			else
				Console.WriteLine("Nothing on the screen shows \"" + words[1] + "\".");
		} else if (words[0] == "back")
			Run(back: true);
		else if (words[0] == "swipe" && words.Length > 1 && float.TryParse(words[1], out float dy))
			Run(swipe: dy);
		else
			Console.WriteLine("Commands: tap TEXT, back, swipe DY (a finger moving up by DY), quit.");
	}

	// The item whose text is TEXT, else the first whose text holds it.
	public static Drawn Find(string text) {
		return Engine.Drawn.FirstOrDefault(d => d.Text == text) ?? Engine.Drawn.FirstOrDefault(d => d.Text.Contains(text));
	}

	public static void Tap(Drawn item) {
		Run(tap: new Vector2(item.Box.x + item.Box.width / 2, item.Box.y + item.Box.height / 2));
	}

	// About a second of frames; the command's input comes in the first (a swipe's over three).
	static void Run(Vector2? tap = null, bool back = false, float swipe = 0) {
		TouchPhase[] phases = swipe == 0 ? new TouchPhase[0] : new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended };
		for (int frame = 0; frame < FramesPerCommand && !Engine.quit; frame++) {
			Touch[] touches = frame < phases.Length
				? new[] { new Touch { phase = phases[frame], deltaPosition = new Vector2(0, phases[frame] == TouchPhase.Moved ? swipe : 0) } }
				: null;
			Engine.Frame(FrameSeconds, touches, back && frame == 0, frame == 0 ? tap : null);
		}
	}

	public static void Show() {
		foreach (string message in Engine.Messages)
			Console.WriteLine(message);
		Engine.Messages.Clear();
		Console.WriteLine("--- screen " + Screen.width + "x" + Screen.height + ", scene " + Application.loadedLevel);
		foreach (Drawn d in Engine.Drawn)
			Console.WriteLine(d.Kind + " \"" + d.Text.Replace("\n", " | ") + "\" at " + d.Box.x + "," + d.Box.y + " size " + d.Box.width + "x" + d.Box.height + " font " + d.FontSize);
	}
}
