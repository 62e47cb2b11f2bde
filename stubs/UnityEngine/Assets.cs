// Stand-in for Unity's loaded assets and downloads: TextAsset, AssetBundle, WWW (downloads are not made here: a WWW
// finishes with an error), Caching, and Android's AndroidJavaObject (not on this platform).
using System;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public byte[] bytes => Encoding.UTF8.GetBytes(text);
		public override string ToString() => text;
	}

	public sealed class AssetBundle : Object
	{
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public sealed class WWW : IDisposable
	{
		public WWW(string url) { this.url = url; error = "No network: " + url; }
		public string url { get; }
		public bool isDone => true;
		public float progress => 1f;
		public string error { get; }
		public string text => "";
		public AssetBundle assetBundle => null;
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
		public void Dispose() { }
	}

	public static class Caching
	{
		public static bool ready => true;
		public static bool IsVersionCached(string url, int version) => false;
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) => throw new Exception("AndroidJavaObject: Java is not available on this platform");
		public void Dispose() { }
	}
}
