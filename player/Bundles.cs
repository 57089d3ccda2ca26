// The Unity editor's part: builds each folder under Assets/Bundles into an encrypted asset bundle
// (a zip of its files), for StreamingAssets and for the stand-in CDN with its asset_list.json.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

public static class Bundles
{
	/// <summary>The stand-in CDN's folder: what the server serves.</summary>
	public static string CdnRoot { get { return Path.Combine(Path.GetDirectoryName(UnityEngine.Application.dataPath), "stubs", "server", "cdn"); } }

	/// <summary>Where the download asks for the list and the bundles (AppConfig.assetBaseUrl, version, platform).</summary>
	public static string CdnFolder { get { return Path.Combine(CdnRoot, (AppConfig.assetBaseUrl + AppConfig.version + "/android").Split(new[] { "://" }, StringSplitOptions.None)[1]); } }

	public static void Build()
	{
		var source = Path.Combine(UnityEngine.Application.dataPath, "Bundles");
		var streaming = Path.Combine(UnityEngine.Application.streamingAssetsPath, "Android");
		var list = new StringBuilder("{\"fileList\":[");
		var names = Directory.GetDirectories(source, "*", SearchOption.AllDirectories)
			.Where(d => Directory.GetFiles(d).Length > 0)
			.Select(d => d.Substring(source.Length + 1).Replace('\\', '/')).OrderBy(n => n, StringComparer.Ordinal).ToList();
		foreach (var name in names)
		{
			var bytes = Encrypt(Zip(Path.Combine(source, name)));
			foreach (var folder in new[] { streaming, CdnFolder })
			{
				var file = Path.Combine(folder, name);
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllBytes(file, bytes);
			}
			string hash;
			using (var md5 = MD5.Create()) hash = BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
			list.AppendFormat("{0}{{\"name\":\"{1}\",\"hash\":\"{2}\"}}", name == names[0] ? "" : ",", name, hash);
		}
		File.WriteAllText(Path.Combine(CdnFolder, "asset_list.json"), list.Append("]}").ToString());
		Console.WriteLine("built {0} bundles", names.Count);
	}

	static byte[] Zip(string folder)
	{
		var mem = new MemoryStream();
		using (var zip = new ZipArchive(mem, ZipArchiveMode.Create, true))
			foreach (var file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
			{
				var entry = zip.CreateEntry(Path.GetFileName(file));
				entry.LastWriteTime = new DateTimeOffset(2017, 1, 1, 0, 0, 0, TimeSpan.Zero);
				using (var s = entry.Open()) { var b = File.ReadAllBytes(file); s.Write(b, 0, b.Length); }
			}
		return mem.ToArray();
	}

	static byte[] Encrypt(byte[] data)
	{
		return CalbeTia.Security.Cryptography.Encrypt(data, AppConfig.assetBundlePassword, AppConfig.assetBundleSalt);
	}
}
