// The start: does what the Unity player does for the game and no more. It starts the stand-in
// server, sets persistentDataPath, loads the first scene and runs frames, reading one command a line
// from standard input and printing what a person would see.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	const string Help = "commands: click <object> | type <object> <text> | slide <object> <value> | back | wait <seconds> | network on|off | show | quit";

	public static int Main(string[] args)
	{
		// Invariant culture on this thread and on threads made later, so "wait 0.5" and "slide x
		// 0.5" parse, and numbers print, the same on every machine.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		// UTF-8 without a byte order mark, so the output starts with the help text itself.
		Console.OutputEncoding = new UTF8Encoding(false);
		if (args.Contains("--build-bundles"))
		{
			Bundles.Build();
			return 0;
		}
		// Without --data, saves go to run/data beside the folder that holds the data path.
		string data = Option(args, "--data") ?? Path.Combine(Path.GetDirectoryName(UnityEngine.Application.dataPath), "run", "data");
		string clock = Option(args, "--clock");
		Debug.output = args.Contains("--log") ? Console.Error : null;
		// Each line of prices.txt is a product id, a tab, then a price. A line with no tab throws
		// here, before the server starts.
		foreach (var price in File.ReadAllLines(Path.Combine(Path.GetDirectoryName(UnityEngine.Application.dataPath), "player", "prices.txt")).Select(l => l.Split('\t')))
			UnityEngine.Purchasing.UnityPurchasing.prices[price[0]] = price[1];

		using (var server = new StandIn.Server(Bundles.CdnRoot))
		{
			// The offset from now to the given time. It is set before Start so the first requests
			// already see the shifted clock.
			if (clock != null) server.clockOffset = DateTime.Parse(clock, CultureInfo.InvariantCulture) - DateTime.Now;
			Start(data, server.baseUrl);
			Console.WriteLine(Help);
			Show();
			string line;
			// Ends when the game asks to quit or when standard input closes.
			while (!UnityEngine.Player.quitRequested && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0) continue;
				Console.WriteLine("> " + line);
				try
				{
					// A failing command prints its message, and the loop reads the next line.
					if (!Command(line)) break;
				}
				catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			}
		}
		Console.WriteLine(UnityEngine.Player.quitRequested ? "the game quit" : "bye");
		return 0;
	}

	static string Option(string[] args, string name)
	{
		int i = Array.IndexOf(args, name);
		// An option given last, with no value after it, counts as absent.
		return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
	}

	/// <summary>What Unity does at launch: the data folder, the first scene, the first frames.</summary>
	public static void Start(string dataPath, string serverUrl)
	{
		// Resets first so that Start can run again on a fresh player.
		UnityEngine.Player.Reset();
		Directory.CreateDirectory(dataPath);
		UnityEngine.Application.persistentDataPath = dataPath;
		UnityEngine.Networking.UnityWebRequest.redirect = serverUrl;
		SceneManager.LoadScene("Initialize");
		// Two seconds of frames let the first scene settle before the first Show.
		UnityEngine.Player.Run(2f);
	}

	/// <summary>Runs one command; false to stop.</summary>
	static bool Command(string line)
	{
		// At most three parts, so the text given to "type" keeps its spaces.
		var parts = line.Split(new[] { ' ' }, 3);
		switch (parts[0])
		{
			case "quit": return false;
			case "show": Show(); return true;
			// show, wait and network return before the one-second run below. Any network word but
			// "off" makes the network reachable.
			case "wait": UnityEngine.Player.Run(float.Parse(parts[1])); return true;
			case "network": UnityEngine.Application.internetReachability = parts[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; return true;
			case "back": Back(); break;
			// Everything after "click " is the name, so names with spaces work.
			case "click": Click(Find(line.Substring(6))); break;
			case "type": Type(Find(parts[1]), parts.Length > 2 ? parts[2] : ""); break;
			case "slide": Slide(Find(parts[1]), float.Parse(parts[2])); break;
			default: Console.WriteLine(Help); return true;
		}
		// One second of frames after an action, so its results are in place for the next command.
		UnityEngine.Player.Run(1f);
		return true;
	}

	public static void Back()
	{
		// Press and release fall on separate frames, so one frame sees the key down and the next
		// sees it up.
		UnityEngine.Input.Press(KeyCode.Escape);
		UnityEngine.Player.Step();
		UnityEngine.Input.Release(KeyCode.Escape);
		UnityEngine.Player.Step();
	}

	/// <summary>The active object of that name, else the tappable one whose text it is; of several, the one drawn last (on top).</summary>
	public static GameObject Find(string name)
	{
		var found = Scenes().SelectMany(s => s.GetRootGameObjects()).Where(r => r.activeInHierarchy)
			.SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(t => t.name == name).Select(t => t.gameObject).ToList();
		// Fallback: a visible Text whose words, with runs of whitespace folded to one space, equal
		// the name ("Buy\n  now" matches "Buy now"). The clickable Selectable above that Text is
		// taken.
		if (found.Count == 0) found = All<Text>().Where(t => string.Join(" ", t.text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)) == name && t.gameObject.activeInHierarchy).Select(t => t.GetComponentInParent<Selectable>()).Where(b => b != null && Clickable(b.gameObject)).Select(b => b.gameObject).ToList();
		if (found.Count == 0) throw new Exception("no active object named " + name);
		// Of several matches, the last clickable one wins, else the last one.
		return found.LastOrDefault(Clickable) ?? found.Last();
	}

	/// <summary>The loaded scenes and the DontDestroyOnLoad one.</summary>
	static Scene[] Scenes() { return UnityEngine.Player.scenes; }

	static T[] All<T>() { return Scenes().SelectMany(s => s.GetRootGameObjects()).SelectMany(r => r.GetComponentsInChildren<T>()).ToArray(); }

	static bool Clickable(GameObject go)
	{
		var s = go.GetComponent<Selectable>();
		// A Button or Toggle counts only when enabled and interactable. Any EventTrigger counts
		// regardless.
		return (s != null && s.enabled && s.IsInteractable() && (s is Button || s is Toggle)) || go.GetComponent<EventTrigger>() != null;
	}

	/// <summary>A tap: a Button's click, a Toggle's switch, or an EventTrigger's pointer entries.</summary>
	public static void Click(GameObject go)
	{
		if (!Clickable(go)) throw new Exception(go.name + " can't be clicked");
		var button = go.GetComponent<Button>();
		var toggle = go.GetComponent<Toggle>();
		// A Button wins over a Toggle, and either wins over an EventTrigger on the same object.
		if (button != null && button.IsInteractable()) button.onClick.Invoke();
		else if (toggle != null && toggle.IsInteractable()) toggle.isOn = !toggle.isOn;
		else go.GetComponent<EventTrigger>().Tap();
	}

	public static void Type(GameObject go, string text)
	{
		var field = go.GetComponent<InputField>();
		field.text = text;
		// Passes the text as the field reads it back, as when a user finishes editing.
		field.onEndEdit.Invoke(field.text);
	}

	public static void Slide(GameObject go, float value)
	{
		var slider = go.GetComponent<Slider>();
		if (slider != null) slider.value = value;
		else go.GetComponent<Scrollbar>().value = value;
	}

	/// <summary>Prints the loaded scenes and, for each active object that shows something, its text, sprite and state.</summary>
	public static void Show()
	{
		// Lists SceneManager's scenes. The blocks below also cover the DontDestroyOnLoad scene.
		Console.WriteLine("scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
		foreach (var scene in Scenes())
		{
			var sb = new StringBuilder();
			foreach (var root in scene.GetRootGameObjects()) Describe(root, 1, sb);
			if (sb.Length > 0) Console.Write("[" + scene.name + "]\n" + sb);
		}
		foreach (var web in All<WebViewObject>().Where(w => w.visibility))
			Console.WriteLine("web view: " + web.url + " margins " + string.Join(",", web.margins ?? new int[0]));
		var sounds = All<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name + (a.loop ? " (loop)" : "")).ToArray();
		if (sounds.Length > 0) Console.WriteLine("playing: " + string.Join(", ", sounds));
		var effects = All<ParticleSystem>().Where(p => p.isPlaying).Select(p => p.gameObject.name).ToArray();
		if (effects.Length > 0) Console.WriteLine("effects: " + string.Join(", ", effects));
	}

	static bool Visible(GameObject go)
	{
		// An object counts if it or any child shows something or takes input, so containers print
		// and the tree stays whole.
		return go.GetComponentsInChildren<Graphic>().Length > 0 || go.GetComponentsInChildren<Selectable>().Length > 0 || go.GetComponentsInChildren<EventTrigger>().Length > 0;
	}

	static void Describe(GameObject go, int depth, StringBuilder sb)
	{
		if (!go.activeInHierarchy || !Visible(go)) return;
		var line = new StringBuilder(new string(' ', depth * 2) + go.name);
		var text = go.GetComponent<Text>();
		// Disabled or fully transparent text is left out. Newlines are escaped to keep one line
		// per object.
		if (text != null && text.enabled && text.color.a > 0) line.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
		var image = go.GetComponent<Image>();
		// Prints the sprite name and any partial fill; a fillAmount of 0.25 prints " 25%".
		if (image != null && (image.sprite != null || image.fillAmount < 1)) line.Append(" [" + (image.sprite == null ? "" : image.sprite.name) + (image.fillAmount < 1 ? string.Format(" {0:0%}", image.fillAmount) : "") + "]");
		var slider = go.GetComponent<Slider>();
		// Up to two decimals: 0.5 prints <0.5> and 1 prints <1>.
		if (slider != null) line.Append(string.Format(" <{0:0.##}>", slider.value));
		var field = go.GetComponent<InputField>();
		if (field != null) line.Append(" {" + field.text + "}");
		var toggle = go.GetComponent<Toggle>();
		if (toggle != null) line.Append(toggle.isOn ? " (on)" : " (off)");
		var selectable = go.GetComponent<Selectable>();
		// "*" marks exactly what click accepts.
		if (Clickable(go)) line.Append(" *");
		else if (selectable != null && !selectable.IsInteractable()) line.Append(" (disabled)");
		sb.AppendLine(line.ToString());
		foreach (Transform child in go.transform) Describe(child.gameObject, depth + 1, sb);
	}
}
