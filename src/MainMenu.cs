/*
 * Draws the front-end menus through GuiLibrary as a state machine keyed on an int: 1 main, 2 level
 * list, 3 options, 4 credits and 5 help. It reads settings and progress from the GameMain on the
 * object tagged GameController. Escape acts as back, and on the main screen it quits. Update turns
 * touch drags into scrolling of the level list and blocks level taps during a drag. Two coroutines
 * re-enable tapping and the back key after short delays, so one touch or key press isn't handled
 * twice.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class QuizQuestionT {
	public Texture picture;
	public String text;
	public int points;
}
[System.Serializable]
public class FakeQuizAnswerPictureT {
	public Texture picture;
}

[System.Serializable]
public class FakeQuizAnswerTextT {
	public String text;
}

[System.Serializable]
public class QuizControllerT {
	
	public string title;
	public int currentQuestion;
	
	public int quizQuestions;

}
[System.Serializable]
public class MainMenu : MonoBehaviour {
	
	public ToyStyle labelStyle;
	
	public ToyStyle menuButtonStyle;
	public ToyStyle menuButtonRateMeStyle;
	public ToyStyle levelsButtonStyle;
	public ToyStyle levelsInactiveButtonStyle;
	public ToyStyle labelScoreStyle;
	public ToyStyle labelCreditsStyle;
	
	public ToyTextureStyle olympicWheelsStyle;
	public Texture olympicWheels;
	
	/// <summary>
	/// The current screen and world are copied from GameMain on Start, and changes here are not
	/// written back.
	/// </summary>
	private int menu;
	private int world;
	
	/// <summary>
	/// The level list's scroll offset is changed both by touch drags in Update and by
	/// GUI.BeginScrollView in OnGUI.
	/// </summary>
	private Vector2 scrollPosition = Vector2.zero;
	private GameObject G;
	
	private bool canTap = true; //dumb way of checking touch ended
	private bool canEscape = true; //dumb way of checking touch ended

	public void Start () {
		
		// Needs an object tagged GameController that carries a GameMain; each GetComponent call
		// below reads from that object.
		G = GameObject.FindGameObjectWithTag("GameController");
		menu = G.GetComponent<GameMain>().menu;
		world = G.GetComponent<GameMain>().world;
		
		Input.ResetInputAxes();

	}


	
	/// <summary>
	/// Re-enables tapping 0.2 s after a touch ends or is cancelled, so releasing a drag can't count
	/// as a tap on a level button.
	/// </summary>
	public IEnumerator Wait () {
	
	yield return new WaitForSeconds(0.2f);
	Input.ResetInputAxes();
	canTap = true;
	
	}
	
	/// <summary>
	/// Re-enables the back key 0.3 s after it was handled, so one Escape press moves back just one
	/// screen even though OnGUI runs several times per frame.
	/// </summary>
	public IEnumerator Wait2 () {
	
	yield return new WaitForSeconds(0.3f);
	Input.ResetInputAxes();
	canEscape = true;
	
	}
	
	public void Update () {
	// Only the first touch is read.
	if(Input.touchCount > 0){
			Touch myTouch = Input.touches[0];
			if(myTouch.phase == TouchPhase.Began)
			canTap = true;
			if(myTouch.phase == TouchPhase.Moved)
			{
			// A drag scrolls the level list by three times the finger movement and blocks level
			// taps until Wait runs.
			scrollPosition.y += 3 * myTouch.deltaPosition.y;
			canTap = false;
			}
			if(myTouch.phase == TouchPhase.Canceled)
			{
			Input.ResetInputAxes();
			StartCoroutine(Wait());
			}
			if(myTouch.phase == TouchPhase.Ended)
			{
			Input.ResetInputAxes();
			StartCoroutine(Wait());
			}
	}
	}
	
	
	
	public void OnGUI () {
	
	// The screens are checked by separate ifs, so a screen switched to in an earlier block is
	// drawn later in the same OnGUI pass.
	if(menu==1){
		GuiLibrary.ToyLabel(new Rect(1,1,98,10), new GUIContent(G.GetComponent<GameMain>().gameName), labelStyle);
		if(GuiLibrary.ToyButton(new Rect(20,33,60,10), new GUIContent("Play"), menuButtonStyle)) {
			world = 0;
			menu = 2;
		}
		if(GuiLibrary.ToyButton(new Rect(20,44,60,10), new GUIContent("Options"), menuButtonStyle)) {
			menu = 3;
		}
		
		if(GuiLibrary.ToyButton(new Rect(20,64,60,10), new GUIContent("More games"), menuButtonRateMeStyle)) {
			Application.OpenURL("market://search?q=pub:Brisania+Media+Ltd.");
		}
		GuiLibrary.ToyLabel(new Rect(1,15,98,15), new GUIContent("Total score: "+G.GetComponent<GameMain>().points), labelStyle);
		
		// On the main screen Escape quits the application instead of changing screens.
		if(Input.GetKeyUp(KeyCode.Escape) && canEscape) {
			Input.ResetInputAxes();
			Application.Quit();
		}
	}
	
	if(menu==2) {
		GuiLibrary.ToyLabel(new Rect(1,1,98,10), new GUIContent(G.GetComponent<GameMain>().gameName), labelStyle);
		
		GuiLibrary.ToyLabel(new Rect(5,15,32,9), new GUIContent("Total: "+G.GetComponent<GameMain>().points), labelScoreStyle);
		
		int points = 0;
		
		// Only world 0 has a points source; any other world compares every level against 0 points.
		if(world==0)
			points=G.GetComponent<GameMain>().pointsworld1;
		
		Rect byLevel = GuiLibrary.CalculateRect(1,24,98,70);
		// Height of the scrollable content in percent of screen height, 12 per level less one: 20
		// levels give 239, more than twice the screen.
		int viewHeight = G.GetComponent<GameMain>().levelsPerWorld*12-1;
		
		scrollPosition = GUI.BeginScrollView(byLevel, scrollPosition, GuiLibrary.CalculateRect(0,0,90,viewHeight));
		int gameLevel;
		int level=0;
		int solved=0;
		bool levelClamp=false;
		// A world's levels are a contiguous block of game level numbers: with 20 levels per world,
		// world 1 starts at game level 20.
		int firstLevel = G.GetComponent<GameMain>().levelsPerWorld*world;
			
		for(gameLevel=firstLevel;gameLevel<firstLevel+G.GetComponent<GameMain>().levelsPerWorld;gameLevel++) {
			// level counts from 0 within the world, so levelUnlockThreshold needs levelsPerWorld
			// entries.
			if(points>=G.GetComponent<GameMain>().levelUnlockThreshold[level]) {
				// Each level's questions occupy one slice of questionState: with 10 questions per
				// level, game level 2 covers entries 20 to 29.
				int loopStart = G.GetComponent<GameMain>().questionsPerLevel*gameLevel;
				
				for(int i=0;i<G.GetComponent<GameMain>().questionsPerLevel;i++) {
					int cq = loopStart+i;
					int state = G.GetComponent<GameMain>().questionState[cq];
					if(state==1)
						solved++;
				}
				// canTap stops a drag release from opening a level. The build scene loaded is
				// gameLevel+1, so game level 0 opens scene 1.
				if(GuiLibrary.ToyButton(new Rect(4,(level*12),86,10), new GUIContent("Level: "+(level+1)+" - "+solved+"/"+G.GetComponent<GameMain>().questionsPerLevel), levelsButtonStyle) && canTap) {
					Application.LoadLevel(gameLevel+1);
				}
			} else {
				// Only the first locked level shows how many points are still missing; once
				// levelClamp is set, the rest just read LOCKED.
				if(levelClamp==false) {
					if(GuiLibrary.ToyButton(new Rect(4,(level*12),86,10), new GUIContent("Level: "+(level+1)+" - "+(G.GetComponent<GameMain>().levelUnlockThreshold[level]-points)+" more to unlock"), levelsInactiveButtonStyle)) {
					}
					levelClamp=true;
				}
				else
					if(GuiLibrary.ToyButton(new Rect(4,(level*12),86,10), new GUIContent("Level: "+(level+1)+" - LOCKED!"), levelsInactiveButtonStyle)) {
					}	
			}
			// solved is reset so each level counts only its own questions.
			level=level+1;
			solved=0;
		}
		
		GUI.EndScrollView();
		
		// Escape returns to the main screen. canEscape stays false until Wait2 ends, so the same
		// key-up isn't caught by the main screen's quit check in a later OnGUI call of this frame.
		if(Input.GetKeyUp(KeyCode.Escape) && canEscape) {
			Input.ResetInputAxes();
			canEscape=false;
			menu = 1;
			StartCoroutine(Wait2());
		}
	}
	if(menu==3) {
		GuiLibrary.ToyLabel(new Rect(1,1,98,10), new GUIContent(G.GetComponent<GameMain>().gameName), labelStyle);
		
		if(GuiLibrary.ToyButton(new Rect(20,20,60,10), new GUIContent("Reset Game"), menuButtonStyle)) {
			// Deleting every key and then reloading sets GameMain's points, hints, world progress
			// and all question states back to 0.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			G.GetComponent<GameMain>().LoadFromPlayerPrefs();
		}
		if(GuiLibrary.ToyButton(new Rect(20,35,60,10), new GUIContent("Help"), menuButtonStyle)) {
			menu = 5;
		}
		if(GuiLibrary.ToyButton(new Rect(20,50,60,10), new GUIContent("Credits"), menuButtonStyle)) {
			menu = 4;
		}
		if(GuiLibrary.ToyButton(new Rect(20,65,60,10), new GUIContent("Rate this App"), menuButtonRateMeStyle)) {
			Application.OpenURL("market://details?id=com.BrisaniaMediaLtd.woq");
		}
		
		
		
		if(Input.GetKeyUp(KeyCode.Escape) && canEscape) {
			Input.ResetInputAxes();
			canEscape = false;
			menu = 1;
			StartCoroutine(Wait2());
		}
	}
	if(menu==4) {
	GuiLibrary.ToyLabel(new Rect(1,1,98,10), new GUIContent(G.GetComponent<GameMain>().gameName), labelStyle);
		GuiLibrary.ToyLabel(new Rect(1,20,98,60), new GUIContent("Winter Olympics Quiz\n\nGame by: Fennotix ,ValtaLia\n\nImages: Wikipedia\n\nBackground image: sxc.hu\n\nGreetingz to Example Crew"), labelCreditsStyle);
		
		// Credits and help both go back to options, not to the main screen.
		if(Input.GetKeyUp(KeyCode.Escape) && canEscape) {
			Input.ResetInputAxes();
			canEscape = false;
			menu = 3;
			StartCoroutine(Wait2());
		}
	}
	if(menu==5) {
	GuiLibrary.ToyLabel(new Rect(1,1,98,10), new GUIContent(G.GetComponent<GameMain>().gameName), labelStyle);
	GuiLibrary.ToyLabel(new Rect(1,20,98,65), new GUIContent("Winter Olympics Quiz\n\nThe game contains 5 levels.\n\nEach level contains 18 questions.\n\nThe goal is to find correct answer\nfrom four available options.\n\nEach correct answer gives you 1 point.\n\nPoints are needed to unlock next levels.\n\nWrong answer blocks question for 15 min.,\nyou can try again after that time.\n\nUse hints to answer.\nEarn hints for good answers.\nEach hint option costs 1,2 or 5 hints.\nHints: 25%(delete 1 bad answer), 50% (2 bad answers),\n100% (3 bad answers)\n\nHave fun!"), labelCreditsStyle);
		if(Input.GetKeyUp(KeyCode.Escape) && canEscape) {
			Input.ResetInputAxes();
			canEscape = false;
			menu = 3;
			StartCoroutine(Wait2());
		}
	}
	
	}
	
	public void Main () {
		
	}
	
}
