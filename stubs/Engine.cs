// Stand-in for the Unity engine (UnityEngine): game objects and components, the frame loop with its
// coroutines and repeating invokes, scenes, PlayerPrefs and the helpers that the game's scripts call.
// Only what the scripts use, plus Engine, through which the player program drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public class Component {
	public GameObject gameObject;
}

public class MonoBehaviour : Component {
	internal bool started;

	public void StartCoroutine(IEnumerator routine) {
		Engine.Resume(this, routine);
	}

	public void InvokeRepeating(string methodName, float time, float repeatRate) {
		Engine.invokes.Add(new Engine.Repeat { owner = this, method = methodName, at = Engine.time + time, rate = repeatRate });
	}

	public static void DontDestroyOnLoad(GameObject target) {
		target.kept = true;
	}

	/// <summary>
	/// Unlike Unity, where `Destroy` takes effect at the end of the frame, this stub marks the
	/// object and removes it from the scene list at once.
	/// </summary>
	public static void Destroy(GameObject obj) {
		obj.destroyed = true;
		Engine.objects.Remove(obj);
	}
}

public class GameObject {
	public string name;
	public string tag = "Untagged";
	internal bool kept, destroyed;
	internal readonly List<Component> components = new List<Component>();

	public GameObject(string name) {
		this.name = name;
		Engine.objects.Add(this);
	}

	// Fills null fields as the engine's serializer does for a scene object, then wakes the component
	// (for a scene that is loading, once all its objects are made).
	public T AddComponent<T>() where T : Component, new() {
		T component = new T { gameObject = this };
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type type = field.FieldType;
			if (field.GetValue(component) != null)
				continue;
			if (type == typeof(string))
				field.SetValue(component, "");
			else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Component).IsAssignableFrom(type))
				field.SetValue(component, Activator.CreateInstance(type));
		}
		components.Add(component);
		if (component is MonoBehaviour behaviour) {
			if (Engine.waking != null)
				Engine.waking.Add(behaviour);
			else
				Engine.Call(behaviour, "Awake");
		}
		return component;
	}

	public T GetComponent<T>() where T : Component {
		return components.OfType<T>().FirstOrDefault();
	}

	/// <summary>
	/// An unknown tag gives null in this stub, unlike Unity, which throws for a tag that is not
	/// defined.
	/// </summary>
	public static GameObject FindGameObjectWithTag(string tag) {
		return Engine.objects.FirstOrDefault(o => o.tag == tag);
	}
}

public class WaitForSeconds {
	internal readonly float seconds;

	public WaitForSeconds(float seconds) {
		this.seconds = seconds;
	}
}

// What one frame drew: "label", "button" or "texture", its text, its box on the screen and its font size.
public record Drawn(string Kind, string Text, Rect Box, int FontSize);

public static class Engine {
	internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float at; }
	internal class Repeat { public MonoBehaviour owner; public string method; public float at, rate; }

	internal static List<GameObject> objects = new List<GameObject>();
	internal static List<Routine> routines = new List<Routine>();
	internal static List<Repeat> invokes = new List<Repeat>();
	internal static List<MonoBehaviour> waking;
	static Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
	internal static int? nextLevel;
	internal static int loadedLevel;

	public static float time;
	public static bool quit;
	public static readonly List<Drawn> Drawn = new List<Drawn>();
	public static readonly List<string> Messages = new List<string>();

	// Forgets every object, scene, clock and input, as a new start of the program.
	public static void Reset() {
		objects.Clear();
		routines.Clear();
		invokes.Clear();
		scenes.Clear();
		Drawn.Clear();
		Messages.Clear();
		nextLevel = null;
		loadedLevel = 0;
		time = 0;
		quit = false;
		Input.Clear();
	}

	public static void AddScene(int index, string name, Action build) {
		scenes[index] = (name, build);
	}

	internal static int SceneIndex(string name) {
		return scenes.First(s => s.Value.name == name).Key;
	}

	public static void Log(string message) {
		Messages.Add(message);
	}

	// One frame: Start, Update, due coroutines and invokes, OnGUI; then a pending scene is loaded.
	public static void Frame(float seconds, Touch[] touches = null, bool back = false, Vector2? tap = null) {
		time += seconds;
		Input.Set(touches, back, tap);
		List<MonoBehaviour> live = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
		foreach (MonoBehaviour b in live.Where(b => !b.started)) {
			b.started = true;
			Call(b, "Start");
		}
		foreach (MonoBehaviour b in live)
			Call(b, "Update");
		routines.RemoveAll(r => r.owner.gameObject.destroyed);
		foreach (Routine r in routines.Where(r => r.at <= time).ToList()) {
			routines.Remove(r);
			Resume(r.owner, r.body);
		}
		invokes.RemoveAll(i => i.owner.gameObject.destroyed);
		foreach (Repeat i in invokes.Where(i => i.at <= time).ToList()) {
			i.at += i.rate;
			Call(i.owner, i.method);
		}
		Drawn.Clear();
		foreach (MonoBehaviour b in live)
			Call(b, "OnGUI");
		Input.Clear();
		if (nextLevel is int level) {
			nextLevel = null;
			Load(level);
		}
	}

	static void Load(int level) {
		foreach (GameObject o in objects.Where(o => !o.kept).ToList())
			MonoBehaviour.Destroy(o);
		loadedLevel = level;
		waking = new List<MonoBehaviour>();
		scenes[level].build();
		List<MonoBehaviour> woken = waking;
		waking = null;
		foreach (MonoBehaviour b in woken)
			Call(b, "Awake");
	}

	internal static void Resume(MonoBehaviour owner, IEnumerator body) {
		if (body.MoveNext())
			routines.Add(new Routine { owner = owner, body = body, at = time + ((body.Current as WaitForSeconds)?.seconds ?? 0) });
	}

	internal static void Call(MonoBehaviour b, string method) {
		if (!b.gameObject.destroyed)
			b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
	}
}

public static class Application {
	public static int loadedLevel => Engine.loadedLevel;

	public static void LoadLevel(int index) {
		Engine.nextLevel = index;
	}

	public static void LoadLevel(string name) {
		Engine.nextLevel = Engine.SceneIndex(name);
	}

	// There is no store app here: the address is shown.
	public static void OpenURL(string url) {
		Engine.Log("OpenURL: " + url);
	}

	public static void Quit() {
		Engine.quit = true;
	}
}

public static class Screen {
	/// <summary>
	/// Unlike Unity, which reports the real display, the width here is fixed at 480 and the height
	/// can be set, so tests can change the screen size.
	/// </summary>
	public static int width => 480;
	public static int height { get; set; } = 800;
}

public static class Debug {
	public static void Log(object message) {
		Engine.Log("" + message);
	}
}

public static class Mathf {
	public static int Abs(int value) {
		return Math.Abs(value);
	}
}

public static class Random {
	static readonly System.Random random = new System.Random();

	public static int Range(int min, int max) {
		return random.Next(min, max);
	}
}

// Whole numbers kept in a text file, one "key=value" a line.
public static class PlayerPrefs {
	static string path = "playerprefs.txt";
	static Dictionary<string, int> values;

	public static string FilePath {
		get { return path; }
		set { path = value; values = null; }
	}

	static Dictionary<string, int> Values => values ??= File.Exists(path)
		? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
		: new Dictionary<string, int>();

	public static int GetInt(string key) {
		return Values.GetValueOrDefault(key);
	}

	public static void SetInt(string key, int value) {
		Values[key] = value;
	}

	public static void DeleteAll() {
		values = new Dictionary<string, int>();
	}

	/// <summary>
	/// Changes reach the file only through `Save` in this stub, unlike Unity, which also writes
	/// preferences when the application quits.
	/// </summary>
	public static void Save() {
		File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
	}
}

}
