using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does, in a data folder of the test's own, with the stand-in server.
/// Each start is a cold start: the game's statics are set back as in a new process.
/// </summary>
public class Harness : IDisposable
{
	static StandIn.Server server;
	public StandIn.Server Server { get { return server; } }
	public readonly string data = Path.Combine(Path.GetTempPath(), "novelgame-test-" + Guid.NewGuid().ToString("N"));

	public Harness()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Debug.output = null;
		if (server == null)
		{
			Bundles.Build();
			server = new StandIn.Server(Bundles.CdnRoot);
		}
		server.clockOffset = TimeSpan.Zero;
	}

	/// <summary>Quits the game and starts it again on the same data folder; runs the first seconds.</summary>
	public void Start(float seconds = 3f)
	{
		UnityEngine.Player.Reset();
		ResetStatics(typeof(SceneMain).Assembly);
		Program.Start(data, server.baseUrl);
		Run(seconds);
	}

	public void Run(float seconds) { UnityEngine.Player.Run(seconds); }

	/// <summary>Puts every bundle where the download leaves it, and takes today's login bonus.</summary>
	public void Downloaded()
	{
		var from = Path.Combine(Application.streamingAssetsPath, "Android");
		foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			var to = Path.Combine(data, "AssetBundles", file.Substring(from.Length + 1));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to, true);
		}
		UserData.global.lastPlayStartTime = DateTime.UtcNow.Ticks;
	}

	public string Scene { get { return SceneManager.GetActiveScene().name; } }
	public string[] Scenes { get { return Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray(); } }

	public GameObject Find(string name) { return Program.Find(name); }
	public T Get<T>(string name) { return Find(name).GetComponent<T>(); }

	/// <summary>Taps the object and lets a second of play pass.</summary>
	public void Click(string name, float seconds = 1f)
	{
		Program.Click(Find(name));
		Run(seconds);
	}

	static void ResetStatics(Assembly assembly)
	{
		var types = assembly.GetTypes();
		foreach (var type in types)
		{
			if (!type.IsGenericTypeDefinition) { Reset(type); continue; }
			if (type.GetGenericArguments().Length != 1) continue;
			foreach (var arg in types.Where(t => !t.IsGenericTypeDefinition))
			{
				Type closed;
				try { closed = type.MakeGenericType(arg); }
				catch (ArgumentException) { continue; }
				Reset(closed);
			}
		}
	}

	static void Reset(Type type)
	{
		var fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral).ToList();
		if (fields.Count == 0) return;
		foreach (var f in fields) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
	}

	public void Dispose()
	{
		UnityEngine.Player.Reset();
		try { Directory.Delete(data, true); } catch (IOException) { }
	}
}
