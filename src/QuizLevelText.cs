/*
 * Runs one quiz level's screen as a small state machine held in state: 0 draws a scrollable list
 * of the level's questions, n>0 shows question n with four answer slots and paid hints, and -1
 * moves on after a Continue. Questions come from questionsArray. Progress, points and hints live
 * on the GameMain component of the GameController-tagged object, which is saved after each change.
 * Update turns touch drags into scrolling and gates taps through canTap, and the Wait coroutines
 * re-enable taps and Escape after a delay. OnGUI calls RunOnce on every pass, so correctPos stays
 * fixed for a question until a Continue clears once.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class QuizLevelText : MonoBehaviour {

	/// <summary>
	/// One question per line, split on ';' into question, correct answer and a comma-separated list
	/// of wrong answers that needs at least three entries, for example "Q?;A;B,C,D".
	/// </summary>
	public string questionsArray;
	public string fakeQuestionsArray;
	public QuizControllerT quizController;
	public bool displayListOfQuestions = true;
	/// <summary>
	/// 0 shows the list, n&gt;0 shows the question at index n-1, and -1 is a one-pass step that
	/// picks what to show after a Continue.
	/// </summary>
	public int state = 0;

	private string[] qA;
	private string[] fQA;

	public ToyStyle titleStyle;
	public ToyStyle titleLevelStyle;
	public ToyStyle titleTotalStyle;
	public ToyStyle titlePointsStyle;
	public ToyStyle txtBtnListStyle;
	public ToyStyle txtCorrectStyle;
	public ToyStyle txtCorrectGreenStyle;
	public ToyStyle txtCorrectRedStyle;
	public ToyStyle txtLockedStyle;
	public ToyStyle correctAnswerStyle;
	public ToyStyle wrongAnswerStyle;
	public ToyStyle pictureAnswerStyle;
	public ToyStyle listPictureStyle;
	public ToyStyle buttonQuestionStyle;
	public ToyStyle hintsButtonStyle;
	public ToyStyle hintsLabelStyle;
	
	public ToyTextureStyle okFlagStyle;

	private Vector2 scrollPosition = Vector2.zero;

	private GameObject G;

	/// <summary>
	/// Static, so once and correctPos are shared by every instance and keep their values across
	/// level loads; once is cleared only by a Continue button or by the end-of-level step.
	/// </summary>
	[System.NonSerialized]
	public static bool once;
	/// <summary>
	/// Slot from 1 to 4 that shows the correct answer; the other shown slots take wrong answers in
	/// order.
	/// </summary>
	[System.NonSerialized]
	public static int correctPos;
	
	/// <summary>
	/// canTap is cleared while a finger drags, so a scroll does not also select a list row;
	/// canEscape keeps one Escape release from being handled by more than one branch.
	/// </summary>
	private bool canTap = true;
	private bool canEscape = true;
	
	/// <summary>
	/// Visibility of the four answer slots and the three hint buttons, cleared by hints and
	/// restored on Escape or at state -1.
	/// </summary>
	public bool display1 =  true;
	public bool display2 =  true;
	public bool display3 =  true;
	public bool display4 =  true;
	public bool displayHintButton1 = true;
	public bool displayHintButton2 = true;
	public bool displayHintButton3 = true;



	public void Start () {
		
		G = GameObject.FindGameObjectWithTag("GameController");

		// The list loops to quizController.quizQuestions rather than qA.Length, so that count must
		// not exceed the number of lines.
		qA = questionsArray.Split("\n"[0]);

		fQA = fakeQuestionsArray.Split("\n"[0]);
		RandomizeBuiltinArray(fQA);
		
	}

	public IEnumerator Wait () {
		 yield return new WaitForSeconds(0.2f);		
		Input.ResetInputAxes();
		canTap = true;
	}
	/// <summary>
	/// Started after Escape leaves a question: OnGUI runs several times per frame while GetKeyUp
	/// stays true, and canEscape stays false for 0.3 seconds so the list's own Escape check does
	/// not also load the main menu.
	/// </summary>
	public IEnumerator Wait2 () {
		 yield return new WaitForSeconds(0.3f);		
		Input.ResetInputAxes();
		canEscape = true;
	}
	
	public void Update(){
			
		if (Input.touchCount > 0) {
			
			Touch touch = Input.touches[0];
		
			if (touch.phase == TouchPhase.Began) {				
				canTap = true;
			}
			
			// Dragging scrolls the list by four times the finger movement and blocks taps until
			// Wait restores them after the touch ends or is cancelled.
			if (touch.phase == TouchPhase.Moved) {
		      	scrollPosition.y += 4*touch.deltaPosition.y;
		      	canTap = false;
		      }
			
			
			if (touch.phase == TouchPhase.Canceled){
				Input.ResetInputAxes();
				StartCoroutine(Wait());				
			}
			
			
			if (touch.phase == TouchPhase.Ended){
				Input.ResetInputAxes();
				StartCoroutine(Wait());				
			}
			
		}
		
	}

	/// <summary>
	/// Shuffles in place by walking from the end and swapping each slot with a random earlier slot;
	/// arrays of length 0 or 1 are left unchanged.
	/// </summary>
	public void RandomizeBuiltinArray(object[] arr) {
		for (var i = arr.Length - 1; i > 0; i--) {
			// The int overload excludes the upper bound, so r runs from 0 to i-1; for length 3,
			// i=2 picks r in {0,1} and i=1 picks r=0.
			var r = UnityEngine.Random.Range(0, i);
			var tmp = arr[i];
			arr[i] = arr[r];
			arr[r] = tmp;
		}
	}

	/// <summary>
	/// OnGUI calls this on every pass, and the once flag limits it to one pick of correctPos per
	/// question; Range(1, 5) yields 1 to 4.
	/// </summary>
	public void RunOnce(){
		if (!once){
			correctPos = UnityEngine.Random.Range(1, 5);
			RandomizeBuiltinArray(fQA);
			once = true;
		}
	}

	public void OnGUI(){

		GUIContent someContent;
	
		int i = 0;
		int j = 0;
		int k;
		
		int loaded = Application.loadedLevel;
	
		RunOnce();
		


		//	Count points
		int sum;
	
		sum = 0;		
		// Progress is stored flat with questionsPerLevel entries per level; with 10 per level,
		// level 3 uses indices 20 to 29. Only entries equal to 1 count.
		for (var ac = 0; ac<G.GetComponent<GameMain>().questionsPerLevel; ac++){
			k = G.GetComponent<GameMain>().questionState[G.GetComponent<GameMain>().questionsPerLevel*(loaded-1)+ac];
			if (k==1)
				sum+=1;
		}
		
		
		GuiLibrary.ToyLabel(new Rect(2, 1, 32, 9), new GUIContent("Level: " + loaded), titleLevelStyle);	
		GuiLibrary.ToyLabel(new Rect(33, 1, 32, 9), new GUIContent("Total: " + G.GetComponent<GameMain>().points), titleTotalStyle);	
		
		
		GuiLibrary.ToyLabel(new Rect(66, 1, 32, 9), new GUIContent(sum + " / " + G.GetComponent<GameMain>().questionsPerLevel + ""), titlePointsStyle);	
		
		// The blocks below test state in turn, so a selection or a Continue made in an earlier
		// block is drawn in the same pass.
		if (state==0) {			

	
			Rect scroll = GuiLibrary.CalculateRect(1,15,98,75);
			int contentheight = quizController.quizQuestions * 11 - 1;
			Rect viewrect = GuiLibrary.CalculateRect(0,0,90,contentheight);
			scrollPosition = GUI.BeginScrollView(scroll, scrollPosition, viewrect);

			
			// RUNNER
			for (i=0;i<quizController.quizQuestions;i++){


				k = G.GetComponent<GameMain>().questionState[(loaded-1)*G.GetComponent<GameMain>().questionsPerLevel+i];

				String[] spl;
				spl = qA[i].Split(";"[0]);

				String question;
				String shortQuestion;
				question = spl[0];
				shortQuestion = question.Length > 20 ? question.Substring(0, 20) + "..." : question;

				// Rows differ only in their marker: 0 (unanswered) shows "Q", 1 (correct) shows
				// "O" in green, and a negative value (a wrong answer's stamp) shows "T" in red;
				// any other value draws no row.
				if (k==0){
					if(GuiLibrary.ToyButton(new Rect( 4 , 0 + i * 11 , 86 , 10), new GUIContent(""), txtBtnListStyle)&&canTap){		
						state = i+1;
					}
					GuiLibrary.ToyLabel(new Rect( 4 , 0 + i * 11 , 66 , 10), new GUIContent(""+ shortQuestion), txtBtnListStyle);
					GuiLibrary.ToyLabel(new Rect( 70 , 0 + i * 11 , 16 , 10), new GUIContent("Q"), txtCorrectStyle);
				}
		
				if (k==1){
					if(GuiLibrary.ToyButton(new Rect( 4 , 0 + i * 11 , 86 , 10), new GUIContent(""), txtBtnListStyle)&&canTap){
						state = i+1;
					}
					GuiLibrary.ToyLabel(new Rect( 4 , 0 + i * 11 , 66 , 10), new GUIContent(""+shortQuestion), txtBtnListStyle);
					GuiLibrary.ToyLabel(new Rect( 70 , 0 + i * 11 , 16 , 10), new GUIContent("O"), txtCorrectGreenStyle);
				}

				if (k<0){
					if(GuiLibrary.ToyButton(new Rect( 4 , 0 + i*11 , 86 , 10), new GUIContent(""), txtBtnListStyle)&&canTap){										
						state = i+1;
					}					
					GuiLibrary.ToyLabel(new Rect( 4 , 0 + i*11 , 66 , 10), new GUIContent(""+shortQuestion), txtBtnListStyle);
					GuiLibrary.ToyLabel(new Rect(70 , 0 + i * 11 , 16 , 10), new GUIContent("T"), txtCorrectRedStyle);
				}

			
			}
			
			
			GUI.EndScrollView();

			
			if (Input.GetKeyUp(KeyCode.Escape)&&canEscape){
				canEscape = false;	
				Input.ResetInputAxes();
					G.GetComponent<GameMain>().SaveToPlayerPrefs();
					G.GetComponent<GameMain>().menu = 2;
					G.GetComponent<GameMain>().world = 0;
					Application.LoadLevel("MainMenu");
			}  
			
		}


		if (state>0){
			
			String[] spl;
			
			int pos = state -1;
			int chosenAnswer = 0;
			int wrongAnswer;
			
			wrongAnswer=0;
			
			// k is read before any answer is handled, so a choice made in this pass shows its
			// result screen only on the next pass.
			k = G.GetComponent<GameMain>().questionState[(loaded-1)*G.GetComponent<GameMain>().questionsPerLevel+pos];
			
			spl = qA[pos].Split(";"[0]);
			
			String question;
			String answer;
			
			question = spl[0];
			answer = spl[1];
			

			String[] wrongAnswers;
			// Each shown wrong slot takes the next entry, so hiding a slot shifts later wrong
			// answers up; with correctPos 1 and slot 2 hidden, slot 3 shows wrongAnswers[0].
			wrongAnswers = spl[2].Split(","[0]);
			
			
			if (k == 0){
	
				
				GuiLibrary.ToyLabel(new Rect( 5 , 18, 90 , 25), new GUIContent("\"" + question + "\""), buttonQuestionStyle);

				// Buttons costing more than the current hints are hidden: below 5 hides 100%,
				// below 2 hides 50%, and 0 hides all three.
				if (G.GetComponent<GameMain>().hints<5){
					displayHintButton3 = false;
				}
				
				if (G.GetComponent<GameMain>().hints<2){
					displayHintButton2 = false;
				}	
				if (G.GetComponent<GameMain>().hints<1){
					displayHintButton1 = false;
				}		
				
				GuiLibrary.ToyLabel(new Rect(5 , 11, 27, 7), new GUIContent("Hints: " + G.GetComponent<GameMain>().hints), hintsLabelStyle);
				
				// HINT BUTTONS			
				if(displayHintButton1){
					if(GuiLibrary.ToyButton(new Rect( 33 , 11, 20 , 7), new GUIContent("25% (1)"), hintsButtonStyle)){																
						int rnd;
						// Range(1, 4) gives 1 to 3 and picks one of the three wrong slots; each
						// correctPos case skips its own slot, so the correct answer stays visible.
						rnd = UnityEngine.Random.Range(1, 4);
						if (correctPos ==  1){								
									if (rnd==1)
										display2 = false;
									if (rnd==2)
										display3 = false;							
									if (rnd==3)
										display4 = false;	
						}
						if (correctPos ==  2){								
									if (rnd==1)
										display1 = false;
									if (rnd==2)
										display3 = false;
									if (rnd==3)
										display4 = false;
						}
						if (correctPos ==  3){
									if (rnd==1)
										display1 = false;
									if (rnd==2)
										display2 = false;
									if (rnd==3)
										display4 = false;
						}
						if (correctPos ==  4){
									if (rnd==1)
										display1 = false;
									if (rnd==2)
										display2 = false;
									if (rnd==3)
										display3 = false;
						}	
							// Any hint hides all hint buttons until the question is left, so one
							// hint can be bought per visit; its cost is deducted and saved at
							// once.
							displayHintButton1 = false;
							displayHintButton2 = false;
							displayHintButton3 = false;
							G.GetComponent<GameMain>().hints = G.GetComponent<GameMain>().hints-1;
							G.GetComponent<GameMain>().SaveToPlayerPrefs();
						
					}
				}
				
				// 50%
				if (displayHintButton2){
					if(GuiLibrary.ToyButton(new Rect( 54 , 11, 20, 7), new GUIContent("50% (2)"), hintsButtonStyle)){
						int rnd;
						// Each outcome hides two slots other than correctPos, leaving the correct
						// answer and one wrong answer.
						rnd = UnityEngine.Random.Range(1, 4);
						if (correctPos ==  1){								
									if (rnd==1){
									     display2 = false;
									     display3 = false;
									}
									if (rnd==2){
									     display3 = false;
									     display4 = false;
									}							
									if (rnd==3){
									     display4 = false;
									     display2 = false;
									}	
						}
						if (correctPos ==  2){							
									if (rnd==1){
									     display1 = false;
									     display3 = false;
									}
									if (rnd==2){
									     display3 = false;
									     display4 = false;
									}
									if (rnd==3){
									     display4 = false;
									     display1 = false;
									}
						}
						if (correctPos ==  3){
									if (rnd==1){
									     display2 = false;
									     display1 = false;
									}
									if (rnd==2){
									     display1 = false;
									     display4 = false;
									}
									if (rnd==3){
									     display4 = false;
									     display2 = false;
									}
						}
						if (correctPos ==  4){
									if (rnd==1){
									     display2 = false;
									     display3 = false;
									}
									if (rnd==2){
									     display3 = false;
									     display1 = false;
									}
									if (rnd==3){
									     display1 = false;
									     display2 = false;
									}
						}
						displayHintButton1 = false;
						displayHintButton2 = false;
						displayHintButton3 = false;
						G.GetComponent<GameMain>().hints = G.GetComponent<GameMain>().hints-2;
						G.GetComponent<GameMain>().SaveToPlayerPrefs();
					}
				}
		
				if (displayHintButton3){
					if(GuiLibrary.ToyButton(new Rect( 75, 11, 20 , 7), new GUIContent("100% (5)"), hintsButtonStyle)){
									// Hides every slot but correctPos, leaving only the correct
									// answer.
									if (correctPos ==  1){
									     display2 = false;
									     display3 = false;
									     display4 = false;
									}
									if (correctPos ==  2){
									     display1 = false;
									     display3 = false;
									     display4 = false;
									}
									if (correctPos ==  3){
									     display2 = false;
									     display1 = false;
									     display4 = false;
									}
									if (correctPos ==  4){
									     display2 = false;
									     display3 = false;
									     display1 = false;
									}
						displayHintButton1 = false;
						displayHintButton2 = false;
						displayHintButton3 = false;
						G.GetComponent<GameMain>().hints = G.GetComponent<GameMain>().hints-5;
						G.GetComponent<GameMain>().SaveToPlayerPrefs();
					}
				}
		
		
				// ANSWERS
				wrongAnswer=0;
				// chosenAnswer stays 0 when nothing is clicked, and since correctPos is 1 to 4, 0
				// never counts as an answer.
				if(display1){
		       		Rect pictureAnswerRect1 = new Rect( 5 , 43 , 90 , 10);
		       		if(correctPos == 1){
		       			someContent = new GUIContent(""+answer);
		       		}else{
		       			someContent = new GUIContent(""+wrongAnswers[wrongAnswer++]);
		       		}
		       		
		       		if(GuiLibrary.ToyButton(pictureAnswerRect1, someContent, pictureAnswerStyle))		
		       		{		
						chosenAnswer = 1;
		       		}
		       	}

	       		if(display2){
		       		Rect pictureAnswerRect2 = new Rect( 5 , 43 + 11 , 90 , 10);
		       		if(correctPos == 2){
		       			someContent = new GUIContent(""+answer);
		       		}else{
		       			someContent = new GUIContent(""+wrongAnswers[wrongAnswer++]);
		       		}
		       		if(GuiLibrary.ToyButton(pictureAnswerRect2, someContent, pictureAnswerStyle))
		       		{		
						chosenAnswer = 2;
		       			
		       		}
		       	}
		       	if(display3){
		       		Rect pictureAnswerRect3 = new Rect( 5 , 43 + 22 , 90 , 10);
		       		if(correctPos == 3){
		       			someContent = new GUIContent(""+answer);
		       		}else{ 
		       			someContent = new GUIContent(""+wrongAnswers[wrongAnswer++]);
		       		}
		       		if(GuiLibrary.ToyButton(pictureAnswerRect3, someContent, pictureAnswerStyle))
		       		{		
						chosenAnswer = 3;
		       		}
		       	}
		       	if(display4){
		       		Rect pictureAnswerRect4 = new Rect( 5 , 43 + 33 , 90 , 10);
		       		if(correctPos == 4){
		       			someContent = new GUIContent(""+answer);
		       		}else{
		       			someContent = new GUIContent(""+wrongAnswers[wrongAnswer++]);
		       		}
		       		if(GuiLibrary.ToyButton(pictureAnswerRect4, someContent, pictureAnswerStyle))
		       		{		
						chosenAnswer = 4;
		       		}
		       	}
	
	
				if (chosenAnswer==correctPos){		
						G.GetComponent<GameMain>().points = G.GetComponent<GameMain>().points +1;
						// Every second point grants a hint: going from 3 to 4 points adds one,
						// going from 4 to 5 does not.
						if ( G.GetComponent<GameMain>().points % 2 == 0){
							G.GetComponent<GameMain>().hints = G.GetComponent<GameMain>().hints +1;					
						}
						G.GetComponent<GameMain>().questionState[(loaded-1)*G.GetComponent<GameMain>().questionsPerLevel+pos] = 1;
						G.GetComponent<GameMain>().SaveToPlayerPrefs();
									
				}else if (chosenAnswer>0){

					
					// A wrong answer stores the negated minute of the day as a stamp; at 14:05
					// that is 60*14+5 = 845, stored as -845.
					System.DateTime dt = System.DateTime.Now;
					int minuteOfDay = 60 * dt.Hour + dt.Minute;	
					G.GetComponent<GameMain>().questionState[(loaded-1)*G.GetComponent<GameMain>().questionsPerLevel+pos] = -minuteOfDay;
					G.GetComponent<GameMain>().SaveToPlayerPrefs();
				
				}
					
					
			}
	
			// RIGHT ANSWER
			if (k == 1){
			
					GuiLibrary.ToyLabel(new Rect(1 , 11, 98 , 15), new GUIContent("Perfect!"), correctAnswerStyle);
					GuiLibrary.ToyLabel(new Rect(1 , 26, 98 , 25), new GUIContent("" + question + " " + answer + "."), buttonQuestionStyle);
					
					// Clearing once lets RunOnce pick a new correctPos, and state -1 chooses the
					// next question.
					if(GuiLibrary.ToyButton(new Rect( 30 , 50 , 40 , 15), new GUIContent("Continue"), txtBtnListStyle)){					
						state = -1;
						once = false;				
					}
	
			}

			// WRONG ANSWER
			if (k<0){
				
					System.DateTime dt = System.DateTime.Now;
					int minuteOfDay = 60 * dt.Hour + dt.Minute;	
					// With questionLockTime 30, stamp -845 and the time now 855, rem is
					// 30-(855-845) = 20. The stored stamp is not changed here.
					int rem = G.GetComponent<GameMain>().questionLockTime - (minuteOfDay-(Mathf.Abs(k)));	
			
					GuiLibrary.ToyLabel(new Rect(1 , 11, 98 , 30), new GUIContent("Wrong!"), wrongAnswerStyle);					
					GuiLibrary.ToyLabel(new Rect(10 , 30, 80 , 20), new GUIContent("You can try again in " + rem + " minutes!"), wrongAnswerStyle);
					
					if(GuiLibrary.ToyButton(new Rect( 30 , 50 , 40 , 15), new GUIContent("Continue"), txtBtnListStyle)){					
						state = -1;
						once = false;			
					}
			}		
			
			// Leaving resets slot and hint visibility but not once, so reopening any question
			// before a Continue keeps the same correctPos.
			if (Input.GetKeyUp(KeyCode.Escape)&&canEscape)
			{

					Input.ResetInputAxes();
					canEscape = false;
						state = 0;
						display1 = true;
						display2 = true;
						display3 = true;
						display4 = true;
						displayHintButton1 = true;
						displayHintButton2 = true;
						displayHintButton3 = true;
						StartCoroutine(Wait2());				
			}
			
		}
		
		// Runs after a Continue: it restores all slot and hint flags, then opens the first
		// unanswered question of the level or returns to the list.
		if (state==-1){
		
			display1 = true;
			display2 = true;
			display3 = true;
			display4 = true;
			displayHintButton1 = true;
			displayHintButton2 = true;
			displayHintButton3 = true;
			
				// END OF LEVEL
		
				// RUNNER
				k = 0;
				// The first entry equal to 0 sets state to i+1 and stops the loop; other entries
				// set state to 0. After it, k holds the last value read, so the check below runs
				// only when no question is unanswered and the last one is correct.
				for (i=0;i<quizController.quizQuestions;i++){
								
					k = G.GetComponent<GameMain>().questionState[(loaded-1)*G.GetComponent<GameMain>().questionsPerLevel+i];
	
					
					// UNFINISHED QUESTIONS FOUND!
					if (k==0){

							state = i+1;
							break;				
					} 
					state = 0;	
				}		


				// COMPLETED ALL QUESTIONS
				if (k > 0)
					if (G.GetComponent<GameMain>().world1completed == 0){ // World1	
				
						// World 1 covers the first questionsPerLevel*levelsPerWorld entries, since
						// from is 0, and each must be 1.
						int amountOfQuestions = G.GetComponent<GameMain>().questionsPerLevel*G.GetComponent<GameMain>().levelsPerWorld;
						int from = 0 * amountOfQuestions;
						bool superDone = true;
						for (j = from;j<(from + amountOfQuestions);j++)						
							if (G.GetComponent<GameMain>().questionState[j] != 1)
								superDone = false;
						
						// State stays -1, so this block reruns on every pass and the message
						// remains until Continue marks the world completed and saves.
						if (superDone){		
									state = -1;

									GuiLibrary.ToyLabel(new Rect(1 , 21, 98 , 30), new GUIContent("Congratulations!"), wrongAnswerStyle);					
									GuiLibrary.ToyLabel(new Rect(10 , 40, 80 , 20), new GUIContent("You cleared all levels!"), titleStyle);
									if(GuiLibrary.ToyButton(new Rect( 30 , 60 , 40 , 15), new GUIContent("Continue"), txtBtnListStyle)){					
										state = 0;
										G.GetComponent<GameMain>().world1completed = 1;
										G.GetComponent<GameMain>().SaveToPlayerPrefs();
									}
						} else {
							// World 1 is not fully correct yet, so return to the list with once
							// cleared.
							state = 0;
							once = false;
						}
					} else
						state = 0;									
			
		
		
		}


		
	}

}
