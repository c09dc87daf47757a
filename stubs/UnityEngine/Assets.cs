// Stand-in for Unity's assets and storage: Resources (text assets from the resources folder,
// registered prefabs, blank placeholders for missing art and sound), PlayerPrefs kept in a file,
// WWW answered from the server folder on this machine, and WaitForSeconds.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture : Object
	{
		public int width = 2, height = 2;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>A real PNG of the texture's size, every pixel blank (transparent).</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = 0; y < height; y++) { raw.WriteByte(0); raw.Write(new byte[width * 4], 0, width * 4); }
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray();
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(BigEndian(data.Length), 0, 4);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(BigEndian((int)~crc), 0, 4);
		}
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path) { return Load(path, null); }

		static Object Load(string path, Type type)
		{
			if (Engine.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
			if (type == null || type == typeof(TextAsset))
				foreach (string ext in new[] { ".xml", ".txt" })
				{
					string file = Path.Combine(Engine.ResourcesRoot, path + ext);
					if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
				}
			// Missing textures, sprites and audio give blank objects here, while Unity's
			// Resources.Load returns null for an asset it cannot find.
			if (type == null) type = path.StartsWith("Audio/") ? typeof(AudioClip) : path.StartsWith("Textures/") ? typeof(Texture2D) : null;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = last };
			if (type == typeof(Sprite)) return new Sprite { name = last };
			if (type == typeof(AudioClip)) return new AudioClip { name = last };
			return null;
		}
	}

	/// <summary>PlayerPrefs kept in a file under the persistent data path, written on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath { get { return Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						string v = Uri.UnescapeDataString(p[2]);
						prefs[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
					}
				return prefs;
			}
		}

		/// <summary>Drops what is in memory; the next read loads the file again.</summary>
		public static void Reload() { prefs = null; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		/// <summary>
		/// Preferences reach the file only through Save; Unity also writes them when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Engine.PersistentDataPath);
			File.WriteAllLines(FilePath, Prefs.Select(p => Uri.EscapeDataString(p.Key) + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" +
				Uri.EscapeDataString(p.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString())));
		}
	}

	/// <summary>A GET of an http(s) URL, answered from &lt;server folder&gt;/&lt;host&gt;/&lt;path&gt;; no file gives an error.</summary>
	public class WWW
	{
		public string text { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// The request is answered inside the constructor, so isDone is always true, unlike Unity's
		/// WWW, which downloads in the background.
		/// </summary>
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			Engine.Requests.Add(url);
			Uri uri;
			string file = Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https")
				? Path.Combine(Engine.ServerRoot, uri.Host, uri.AbsolutePath.TrimStart('/')) : null;
			if (file != null && File.Exists(file))
			{
				text = Encoding.UTF8.GetString(File.ReadAllBytes(file));
			}
			else
			{
				error = file == null ? "unsupported URL" : "Couldn't resolve host or 404 Not Found";
				text = "";
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
