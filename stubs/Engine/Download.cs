// Stand-in for the engine's downloads: WWW reading a local file over four frames, and JSON-file asset bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		readonly string path;
		readonly long size;
		readonly int startFrame;
		bool done, missing;
		float read;
		string err;
		AssetBundle bundle;

		public string url { get; }
		public bool isDone { get { Poll(); return done; } }
		public float progress { get { Poll(); return read; } }
		public string error { get { Poll(); return err; } }
		public AssetBundle assetBundle { get { Poll(); return bundle; } }
		public override bool keepWaiting => !isDone;

		WWW(string url)
		{
			this.url = url;
			startFrame = Time.frameCount;
			path = url.StartsWith("file://") ? url.Substring(7) : url.Contains("://") ? null : url;
			if (path == null || !File.Exists(path)) missing = true;
			else size = new FileInfo(path).Length;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

		// One of four equal chunks is read per frame since the request started.
		void Poll()
		{
			if (done) return;
			int chunks = Math.Min(4, Time.frameCount - startFrame);
			// As in the engine, a failed request is reported on a later frame, never at once.
			if (missing) { if (chunks > 0) { err = "Cannot load " + url; done = true; } return; }
			read = size == 0 ? chunks / 4f : (float)(size * chunks / 4) / size;
			if (chunks < 4) return;
			done = true;
			read = 1f;
			try { bundle = new AssetBundle(path, File.ReadAllText(path)); }
			catch (Exception e) { err = "Invalid asset bundle " + url + ": " + e.Message; }
		}
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, string> assets;

		internal AssetBundle(string path, string json)
		{
			name = Path.GetFileName(path);
			assets = new Dictionary<string, string>(JsonSerializer.Deserialize<Dictionary<string, string>>(json), StringComparer.OrdinalIgnoreCase);
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			if (typeof(T) != typeof(TextAsset) || !assets.TryGetValue(name, out string text)) return null;
			return new TextAsset(text) { name = name } as T;
		}

	}
}
