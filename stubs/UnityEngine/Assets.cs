// Stand-in of the Unity engine: assets (textures, sprites, text, materials, fonts, audio, particles),
// Resources (Assets/Resources in plain form) and asset bundles (a zip of plain files).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public TextureFormat format { get { return TextureFormat.RGBA32; } }
		/// <summary>
		/// SetPixel and Apply keep no pixels in this stub, unlike Unity, where they write the
		/// texture's pixel data and upload it to the GPU; only the size given to the constructor is
		/// kept.
		/// </summary>
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture GetTemporary(int width, int height, int depth = 0) { return new RenderTexture(width, height, depth); }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture.name };
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(byte[] data) { this.data = data; }
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return data; } }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader in this stub, unlike Unity's Shader.Find, which returns null
		/// when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// This copy takes the name, the shader and the float properties but leaves color at its
		/// default white, unlike Unity's Material(Material) constructor, which copies every
		/// property of the source, color included.
		/// </summary>
		public Material(Material source) { name = source.name; shader = source.shader; foreach (var p in source.floats) floats[p.Key] = p.Value; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
	}

	public class Font : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		AudioClip assigned;
		/// <summary>Another clip stops the source, as in Unity.</summary>
		public AudioClip clip { get { return assigned; } set { if (value != assigned) Stop(); assigned = value; } }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
		public bool isPlaying { get; private set; }
		bool paused;
		public void Play() { isPlaying = clip != null; paused = false; }
		public void Stop() { isPlaying = false; paused = false; }
		public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
		public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
	}

	public class Renderer : Component
	{
		public int sortingOrder { get; set; }
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystemRenderer : Renderer { }

	/// <summary>Particles are not drawn: the system keeps its play state and the settings the scripts write.</summary>
	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MainModule
		{
			internal ParticleSystem system;
			public float duration { get { return system.duration; } }
			public MinMaxCurve startSpeed { get { return system.startSpeed; } set { system.startSpeed = value; } }
		}

		public struct EmissionModule
		{
			internal ParticleSystem system;
			public MinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value; } }
		}

		float duration = 1f;
		MinMaxCurve startSpeed = 5f, rateOverTime = 10f;
		public MainModule main { get { return new MainModule { system = this }; } }
		public EmissionModule emission { get { return new EmissionModule { system = this }; } }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public static class Resources
	{
		/// <summary>Assets/Resources/&lt;path&gt;.&lt;extension&gt;, read as an asset of the extension's kind.</summary>
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			var full = Path.Combine(Application.dataPath, "Resources", path);
			var dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			// Only the first file with the path's name is read, whatever its kind, and if its
			// asset is not of the asked type the result is null; Unity's Resources.Load picks the
			// asset of the asked type among same-named ones and searches every Resources folder,
			// not only Assets/Resources.
			var file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault(f => !f.EndsWith(".meta"));
			return file == null ? null : AssetFile.Read(Path.GetFileName(file), File.ReadAllBytes(file), type);
		}
		public static Object GetBuiltinResource(Type type, string path) { var o = (Object)Activator.CreateInstance(type, true); o.name = Path.GetFileNameWithoutExtension(path); return o; }
		/// <summary>
		/// UnloadAsset does nothing in this stub, unlike Unity, which frees the asset's memory;
		/// UnloadUnusedAssets gives a finished operation without freeing anything.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	/// <summary>Turns a plain file into the asset its extension names.</summary>
	internal static class AssetFile
	{
		static readonly Scene prefabs = new Scene(new SceneData { name = "(prefabs)" });

		public static Object Read(string fileName, byte[] data, Type wanted)
		{
			var ext = Path.GetExtension(fileName).ToLowerInvariant();
			var name = Path.GetFileNameWithoutExtension(fileName);
			Object asset;
			switch (ext)
			{
				case ".png":
					int w = data.Length >= 24 ? (data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19]) : 1;
					int h = data.Length >= 24 ? (data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]) : 1;
					var tex = new Texture2D(w, h) { name = name };
					asset = wanted.IsAssignableFrom(typeof(Texture2D)) && wanted != typeof(Object) ? (Object)tex : Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
					break;
				case ".wav":
					asset = new AudioClip();
					break;
				case ".prefab":
					asset = Layout.Build(Encoding.UTF8.GetString(data).Split('\n').Select(l => l.TrimEnd('\r')), prefabs).First();
					break;
				case ".mat":
					asset = new Material(Shader.Find(Encoding.UTF8.GetString(data).Trim()));
					break;
				case ".mixer":
					asset = new Audio.AudioMixer(Encoding.UTF8.GetString(data).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
					break;
				case ".asset":
					asset = (Object)Activator.CreateInstance(wanted, true);
					JsonUtility.FromJsonOverwrite(Encoding.UTF8.GetString(data), asset);
					break;
				default:
					asset = new TextAsset(data);
					break;
			}
			asset.name = name;
			return wanted.IsInstanceOfType(asset) ? asset : null;
		}
	}

	/// <summary>A zip of plain files (entry = file name); assets are found by file name without extension.</summary>
	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> open = new List<AssetBundle>();
		readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void ResetState() { open.Clear(); }

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			if (binary == null) { Debug.LogError("AssetBundle.LoadFromMemory: no data"); return null; }
			var bundle = new AssetBundle();
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
					foreach (var e in zip.Entries)
						using (var s = e.Open()) { var m = new MemoryStream(); s.CopyTo(m); bundle.files[e.FullName] = m.ToArray(); }
			}
			catch (InvalidDataException) { Debug.LogError("AssetBundle.LoadFromMemory: not a bundle"); return null; }
			open.Add(bundle);
			return bundle;
		}

		string Find(string name)
		{
			return files.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase))
				?? files.Keys.FirstOrDefault(k => string.Equals(Path.GetFileNameWithoutExtension(k), Path.GetFileName(name), StringComparison.OrdinalIgnoreCase));
		}

		public bool Contains(string name) { return Find(name) != null; }
		public string[] GetAllAssetNames() { return files.Keys.Select(k => k.ToLowerInvariant()).ToArray(); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type)
		{
			var key = Find(name);
			if (key == null) return null;
			var cacheKey = key + "|" + type.FullName;
			if (!loaded.TryGetValue(cacheKey, out var asset) || asset == null) loaded[cacheKey] = asset = AssetFile.Read(key, files[key], type);
			return asset;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			// Only GameObjects are destroyed here when unloadAllLoadedObjects is true; Unity's
			// Unload(true) destroys every object loaded from the bundle, textures and other assets
			// included.
			if (unloadAllLoadedObjects) foreach (var a in loaded.Values) if (a is GameObject) Player.DestroyNow(a);
			loaded.Clear();
			open.Remove(this);
			destroyed = true;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }

	/// <summary>Read from a .mixer file: one group name a line, "exposed NAME" for a parameter.</summary>
	public class AudioMixer : Object
	{
		readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		internal AudioMixer(IEnumerable<string> lines)
		{
			foreach (var l in lines)
				if (l.StartsWith("exposed ")) parameters[l.Substring(8).Trim()] = 0f;
				else groups.Add(new AudioMixerGroup { name = l });
		}

		public AudioMixerGroup[] FindMatchingGroups(string subPath) { return groups.Where(g => g.name.StartsWith(subPath)).ToArray(); }
		public bool SetFloat(string name, float value) { if (!parameters.ContainsKey(name)) return false; parameters[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
	}
}
