/*
 * Holds game settings and player progress in one object that survives scene loads, with a static
 * flag keeping only the first instance. Progress is one int per question in questionState. That
 * array is loaded from PlayerPrefs in Awake and written by SaveToPlayerPrefs. It is rechecked
 * every second to expire timed locks and to count solved questions into pointsworld1. MainMenu
 * finds this component by tag and reads or changes its fields directly.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GameMain : MonoBehaviour {
	public int minorVersion;
	public int majorVersion;
	
	public string gameName;
	public bool developmentVersion;
	
	public int levels;
	/// <summary>
	/// Indexed by a level's position within its world; a level opens once the world's points reach
	/// its entry.
	/// </summary>
	public int[] levelUnlockThreshold;
	
	/// <summary>
	/// Lock length in minutes, compared in RecalculateLocked against the minutes elapsed since
	/// midnight.
	/// </summary>
	public int questionLockTime;
	[NonSerialized()]
	public static bool created = false;
	
	public int questionsPerLevel;
	
	public int gameWorlds;
	public int levelsPerWorld = 20;
	
	public int points;
	public int hints;
	
	public int world1completed;
	public int world2completed;
	
	public int stars;
	public bool washighscore;
	/// <summary>
	/// Starting screen and world, which MainMenu copies on Start.
	/// </summary>
	public int menu = 1;
	public int world;
	public int pointsworld1;
	public int pointsworld2;
	/// <summary>
	/// One entry per question, levels*questionsPerLevel long. A value of 1 counts as solved. A
	/// negative value is a lock whose magnitude is the minute of the day it began. Zero is what
	/// expired locks and unsaved keys become.
	/// </summary>
	public int[] questionState;

	public void Awake () {
		if (!created) {
			DontDestroyOnLoad(gameObject);
			created = true;
			Debug.Log("GameMain.js: Created!");
			Debug.Log("Hello! Follow us on twitter: https://twitter.com/BrisaniaMediaGames ;)");
		} else {
			Debug.Log("GameMain.js: Duplicate Destroyed!");
			Destroy(gameObject);
		}
		
		// Destroy is deferred to the end of the frame, so a duplicate still runs these lines. The
		// array must exist before LoadFromPlayerPrefs fills it.
		questionState = new int[levels*questionsPerLevel];
		LoadFromPlayerPrefs();
	}
	
	public void Start () {
	
		// Runs RecalculateLocked once a second, starting one second in, after Awake has sized
		// questionState.
		InvokeRepeating("RecalculateLocked", 1.0F, 1.0F);
	
	}
	
	public void Update () {
	
	}
	
	public void RecalculateLocked () {
			
			int x = 0;
			int y = 0;
			int z = 0;
			
			for (x=0;x < questionsPerLevel*levels; x = x + 1) {
				if(questionState[x] < 0) {
					var system_time = System.DateTime.Now;
					var local_time = 60 * system_time.Hour + system_time.Minute;
					
					// Gives the minutes of lock left. With questionLockTime 15 and a lock set at
					// minute 600, this is 10 at minute 605, so the lock stays; at 615 it is 0, so
					// the entry is cleared. Past midnight the difference turns negative, the
					// result exceeds questionLockTime, and that clears the lock too.
					int questionLockedUntil = questionLockTime-(local_time-Mathf.Abs(questionState[x]));
					
					if(questionLockedUntil < 1 || questionLockedUntil > questionLockTime) {
						questionState[x] = 0;
					}
				}
				if(questionState[x] == 1) {
					y = y + 1;
				}
			}
			// The solved count across every question of every level becomes pointsworld1.
			pointsworld1 = y;
			pointsworld2 = z;
	}
	
	public void SaveToPlayerPrefs () {
	
		PlayerPrefs.SetInt("points",points);
		PlayerPrefs.SetInt("hints",hints);
		
		PlayerPrefs.SetInt("world1completed",world1completed);
		PlayerPrefs.SetInt("world2completed",world2completed);
	
		// Saves each question under its own key (questionState0, questionState1 and so on); the
		// loop bound must match the array length set in Awake.
		for (var i = 0;i<levels*questionsPerLevel;i++) {
			PlayerPrefs.SetInt("questionState"+i,questionState[i]);
		}

		PlayerPrefs.Save();
	
	}
	
	public void LoadFromPlayerPrefs () {
	
		// Keys that were never saved read as 0, so an empty store gives zero points, zero hints
		// and all question states 0.
		points = PlayerPrefs.GetInt("points");
		hints = PlayerPrefs.GetInt("hints");
		
		world1completed = PlayerPrefs.GetInt("world1completed");
		world2completed = PlayerPrefs.GetInt("world2completed");
		
		
		for (var i = 0;i<levels*questionsPerLevel;i++) {
			questionState[i] = PlayerPrefs.GetInt("questionState"+i);
		}
	
	}


	public void Main () {
		
	}
	
}
