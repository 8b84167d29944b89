// The start: plays the engine's part for the game's scripts (scenes, frames in real time, typed commands, the screen as text).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player
{
	public const float FrameTime = 1f / 60f;
	readonly List<(Vector2 screen, float release, int state, int id)> touches = new List<(Vector2, float, int, int)>();
	readonly Dictionary<KeyCode, float> keys = new Dictionary<KeyCode, float>();
	Vector3 mouse;
	float mouseRelease = -1, clock;
	List<IPointerUpHandler> pressed = new List<IPointerUpHandler>();
	public bool Paused { get; private set; }
	public float BusyUntil { get; private set; }
	public float Clock { get { return clock; } }

	IEnumerable<KeyCode> HeldKeys() => keys.Where(k => clock < k.Value).Select(k => k.Key);

	/// <summary>Runs one frame with the input held at this moment.</summary>
	public void Step(float deltaTime)
	{
		if (Paused) { clock += deltaTime; return; }
		var frameTouches = new List<Touch>();
		for (int i = 0; i < touches.Count; i++)
		{
			var t = touches[i];
			TouchPhase phase = t.state == 0 ? TouchPhase.Began : clock >= t.release ? TouchPhase.Ended : TouchPhase.Stationary;
			frameTouches.Add(new Touch { fingerId = t.id, position = t.screen, phase = phase });
			touches[i] = (t.screen, t.release, phase == TouchPhase.Ended ? 2 : 1, t.id);
		}
		bool down = frameTouches.Any(t => t.phase != TouchPhase.Ended) || clock < mouseRelease;
		if (frameTouches.Count > 0) mouse = frameTouches[0].position;
		Engine.SetInput(frameTouches.ToArray(), mouse, down, HeldKeys());
		Engine.Frame(deltaTime);
		clock += deltaTime;
		touches.RemoveAll(t => t.state == 2);
		if (clock >= mouseRelease && pressed.Count > 0)
		{
			foreach (IPointerUpHandler up in pressed) if ((UnityEngine.Object)up) up.OnPointerUp(new PointerEventData());
			pressed.Clear();
		}
	}

	/// <summary>Runs frames for the given seconds of game time, as fast as they come (tests).</summary>
	public void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += FrameTime) Step(FrameTime);
	}

	static float Seconds(string[] words, int index)
	{
		return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : 0f;
	}

	/// <summary>Carries out one typed command; returns what it has to say, or null.</summary>
	public string Command(string line)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return null;
		try
		{
			switch (words[0])
			{
				case "wait": BusyUntil = clock + Seconds(words, 1); return null;
				case "touch":
					if (Camera.main == null) return "no camera to touch through: " + line.Trim();
					Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(Seconds(words, 1), Seconds(words, 2)));
					// A finger keeps its id while down; a new one takes the lowest id free, as a phone gives them.
					int id = 0;
					while (touches.Any(t => t.id == id)) id++;
					touches.Add((screen, clock + Seconds(words, 3), 0, id));
					return null;
				case "click": return Click(words[1], Seconds(words, 2));
				case "set": return SetValue(words[1], string.Join(" ", words.Skip(2)));
				case "key": keys[(KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)] = clock + Seconds(words, 2); return null;
				case "pause": Paused = true; Engine.Pause(true); return null;
				case "resume": Engine.Pause(false); Paused = false; return null;
				case "quit": Engine.Quit(); Application.Quit(); return null;
				case "show": return Show();
			}
			return "unknown command: " + words[0];
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
		{
			return "bad command: " + line.Trim() + " (" + e.Message + ")";
		}
		catch (Exception e)
		{
			Engine.Report(e);
			return null;
		}
	}

	public string Click(string path, float hold = 0)
	{
		GameObject go = Find(path);
		if (go == null) return "no such object: " + path;
		// A CanvasGroup above that is not interactable or blocks no raycasts keeps the press away, as in the engine.
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.GetComponent<CanvasGroup>() is CanvasGroup group && (!group.interactable || !group.blocksRaycasts)) return path + " cannot be pressed";
		var handlers = go.GetComponents<IPointerDownHandler>();
		if (handlers.Length > 0)
		{
			var corners = new Vector3[4];
			((RectTransform)go.transform).GetWorldCorners(corners);
			mouse = (corners[0] + corners[2]) * 0.5f;
			mouseRelease = clock + Math.Max(hold, FrameTime);
			Engine.SetInput(new Touch[0], mouse, true, HeldKeys());
			foreach (IPointerDownHandler handler in handlers) handler.OnPointerDown(new PointerEventData());
			pressed = go.GetComponents<IPointerUpHandler>().ToList();
			return null;
		}
		if (go.GetComponent<Toggle>() is Toggle toggle)
		{
			if (!toggle.interactable) return path + " cannot be pressed";
			toggle.isOn = !toggle.isOn;
			return null;
		}
		if (go.GetComponent<Button>() is Button button)
		{
			if (!button.interactable || !button.enabled) return path + " cannot be pressed";
			button.onClick.Invoke();
			return null;
		}
		return path + " is not a button";
	}

	public string SetValue(string path, string value)
	{
		GameObject go = Find(path);
		if (go == null) return "no such object: " + path;
		if (go.GetComponentInChildren<Slider>() is Slider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
		else if (go.GetComponentInChildren<InputField>() is InputField field) { field.text = value; field.onEndEdit.Invoke(value); }
		else return path + " takes no value";
		return null;
	}

	static IEnumerable<Transform> Roots()
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
	}

	static string Segment(Transform t)
	{
		IEnumerable<Transform> siblings = t.parent == null ? Roots() : t.parent.Cast<Transform>();
		int index = siblings.Where(s => s.name == t.name).ToList().IndexOf(t);
		return index > 0 ? t.name + "#" + (index + 1) : t.name;
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? Segment(t) : PathOf(t.parent) + "/" + Segment(t);
	}

	/// <summary>Finds an active object by the path that `show` prints.</summary>
	public static GameObject Find(string path)
	{
		IEnumerable<Transform> level = Roots();
		Transform found = null;
		foreach (string part in path.Split('/'))
		{
			string[] bits = part.Split('#');
			int nth = bits.Length > 1 ? int.Parse(bits[1]) - 1 : 0;
			found = level.Where(t => t.name == bits[0] && t.gameObject.activeInHierarchy).Skip(nth).FirstOrDefault();
			if (found == null) return null;
			level = found.Cast<Transform>();
		}
		return found.gameObject;
	}

	public string Show()
	{
		var text = new StringBuilder();
		foreach (Transform root in Roots()) Describe(root, text);
		foreach (Block block in UnityEngine.Object.FindObjectsOfType<Block>())
			text.AppendLine(string.Format(CultureInfo.InvariantCulture, "block ({0:0.00}, {1:0.00}) life {2}", block.transform.position.x, block.transform.position.y, block.GetLife().ToShortString()));
		foreach (Ball ball in UnityEngine.Object.FindObjectsOfType<Ball>())
			if (ball.IsRunning())
				text.AppendLine(string.Format(CultureInfo.InvariantCulture, "ball {0} ({1:0.00}, {2:0.00}) speed {3:0.0}", ball.Upgrade.data.Id, ball.transform.position.x, ball.transform.position.y, ball.GetComponent<Rigidbody2D>().velocity.magnitude));
		if (!string.IsNullOrEmpty(GUI.lastLabel)) text.AppendLine("gui: " + GUI.lastLabel);
		return text.ToString().TrimEnd();
	}

	static void Describe(Transform t, StringBuilder text)
	{
		if (!t.gameObject.activeInHierarchy || t.GetComponent<CanvasGroup>() is CanvasGroup group && group.alpha == 0 && !group.blocksRaycasts) return;
		if (t is RectTransform && t.position.y < -Screen.height / 2) return;
		string path = PathOf(t);
		string words = t.GetComponent<Text>()?.text ?? t.GetComponent<TMP_Text>()?.text;
		if (t.GetComponent<InputField>() is InputField field) words = field.text;
		if (!string.IsNullOrEmpty(words)) text.AppendLine(path + ": " + words.Replace("\n", " "));
		if (t.GetComponent<Selectable>() is Selectable s) text.AppendLine("[" + s.GetType().Name.ToLowerInvariant() + " " + path + "]" + (s.interactable ? "" : " (disabled)")
			+ (s is Toggle toggle ? (toggle.isOn ? " on" : " off") : s is Slider slider ? " " + slider.value.ToString(CultureInfo.InvariantCulture) : ""));
		else if (t is RectTransform && t.GetComponent<IPointerDownHandler>() != null) text.AppendLine("[hold " + path + "]");
		foreach (Transform child in t) Describe(child, text);
	}
}

public static class Program
{
	public static int Main(string[] args)
	{
		TextReader input = Console.In;
		if (args.Length > 0)
		{
			if (File.Exists(args[0])) input = File.OpenText(args[0]);
			else Console.WriteLine("no such file: " + args[0] + " (reading commands from standard input)");
		}
		var lines = new BlockingCollection<string>();
		new Thread(() => { string line; while ((line = input.ReadLine()) != null) lines.Add(line); lines.CompleteAdding(); }) { IsBackground = true }.Start();

		// The device's language, as a phone reports it: from the system's locale (LANG=fr_FR.UTF-8 gives French).
		Application.systemLanguage = Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage language) ? language : SystemLanguage.Unknown;
		Scenes.Register();
		Engine.LoadScene(0);
		var player = new Player();
		var clock = Stopwatch.StartNew();
		double last = 0;
		while (!Application.quitRequested)
		{
			// Commands are taken once the game is on screen (a second's frames): Preload loads the game scene in the first, the level's 15 blocks come 0.05 s apart.
			bool idle = player.Clock >= player.BusyUntil && Time.frameCount >= 60;
			if (idle && lines.TryTake(out string command))
			{
				string answer = player.Command(command);
				if (answer != null) Console.WriteLine(answer);
				continue;
			}
			if (idle && lines.IsCompleted) break;
			double now = clock.Elapsed.TotalSeconds;
			player.Step((float)Math.Min(now - last, 0.1));
			last = now;
			double sleep = last + Player.FrameTime - clock.Elapsed.TotalSeconds;
			if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
		}
		return 0;
	}
}
