// Stand-in for Unity's loaded assets and downloads: TextAsset, AssetBundle, WWW (a download over HTTP in the
// background; LoadFromCacheOrDownload keeps what it fetched in the cache and reads it from there, done at once, the
// next time), Caching (a folder under persistentDataPath, a file per url and version), and Android's AndroidJavaObject
// (not on this platform).
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public override string ToString() => text;
	}

	// A loaded bundle, named after its file.
	public sealed class AssetBundle : Object
	{
		internal AssetBundle(string name) { this.name = name; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly Task<byte[]> m_Load;
		volatile float m_Progress;

		WWW(string url, int version)
		{
			this.url = url;
			string cached = version >= 0 ? Caching.PathOf(url, version) : null;
			m_Load = cached != null && File.Exists(cached) ? Task.FromResult(File.ReadAllBytes(cached)) : Task.Run(() => Download(cached));
		}

		async Task<byte[]> Download(string cachePath)
		{
			using var response = await s_Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
			if (!response.IsSuccessStatusCode) throw new Exception((int)response.StatusCode + " " + response.ReasonPhrase);
			long length = response.Content.Headers.ContentLength ?? -1;
			using var body = await response.Content.ReadAsStreamAsync();
			using var bytes = new MemoryStream();
			var buffer = new byte[8192];
			for (int n; (n = await body.ReadAsync(buffer, 0, buffer.Length)) > 0;)
			{
				bytes.Write(buffer, 0, n);
				if (length > 0) m_Progress = (float)bytes.Length / length;
			}
			if (cachePath != null)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
				File.WriteAllBytes(cachePath, bytes.ToArray());
			}
			return bytes.ToArray();
		}

		readonly string url;
		public bool isDone => m_Load.IsCompleted;
		public float progress => isDone ? 1f : m_Progress;
		public string error => m_Load.IsFaulted ? m_Load.Exception.GetBaseException().Message : null;
		// The bundle once the download is done (null before, and when it failed).
		public AssetBundle assetBundle => m_Load.IsCompletedSuccessfully ? new AssetBundle(Path.GetFileName(new Uri(url).AbsolutePath)) : null;
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, version);
		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
		public void Dispose() { }
	}

	public static class Caching
	{
		public static bool ready => true;
		public static bool IsVersionCached(string url, int version) => File.Exists(PathOf(url, version));

		internal static string PathOf(string url, int version) =>
			Path.Combine(Application.persistentDataPath, "Cache", Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))) + "_" + version);
	}

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) => throw new Exception("AndroidJavaObject: Java is not available on this platform");
	}
}
