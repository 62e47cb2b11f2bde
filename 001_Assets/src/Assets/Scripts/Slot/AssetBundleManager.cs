/*
 * Keeps loaded AssetBundles in a static dictionary keyed by url plus version, and runs all
 * downloads as coroutines on a helper GameObject created on first use. getAssetBundle returns a
 * bundle already in the dictionary or loads one from Unity's cache. downloadAssetBundle lets one
 * transfer run at a time through the shared downloading flag, checks again after waiting, then
 * downloads with a stall timeout and reports through callbacks. DownloadLevel goes through a
 * LevelDefinition's bundles and then its scene bundle, downloading each missing one in turn; when
 * only caching, it unloads each bundle once it is available. ShouldCancel is a shared flag that
 * stops both queued and running downloads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class AssetBundleManager
{
	/// <summary>
	/// Pairs a loaded bundle with the url and version it came from; instances are the dictionary's
	/// values.
	/// </summary>
	class AssetBundleRef {
		public AssetBundle assetBundle = null;
		public int version;
		public string url;
		public AssetBundleRef (string strUrlIn, int intVersionIn) {
			url = strUrlIn;
			version = intVersionIn;
		}
	};

	static private BundleDownloadHelper _downloadHelper;
	/// <summary>
	/// Lazily creates a GameObject with a BundleDownloadHelper, whose StartCoroutine hosts every
	/// coroutine started by this class.
	/// </summary>
	static BundleDownloadHelper DownloadHelper
	{
		get 
		{
			if(_downloadHelper == null)
			{
				GameObject DownloadHelperObject = new GameObject("BundleDownloadHelper");
				_downloadHelper = DownloadHelperObject.AddComponent<BundleDownloadHelper>();
			}
			return _downloadHelper;
		}
	}
	/// <summary>
	/// Keys join the url and the version digits with no separator, e.g. "levelA" with version 12
	/// gives "levelA12".
	/// </summary>
	static Dictionary<string, AssetBundleRef> dictAssetBundleRefs;
	/// <summary>
	/// Limits time without any progress change, not the total download time.
	/// </summary>
	const float Timeout = 30.0f; // seconds

	static AssetBundleManager()
	{
		dictAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
	}
		
	/// <summary>
	/// Returns null when the bundle is neither in the dictionary nor in Unity's cache; it never
	/// starts a network download and never yields.
	/// </summary>
	static private AssetBundle getAssetBundle (string url, int version)
	{
		Debug.LogFormat("AssetBundleManager - Getting asset bundle: {0}", url);

		string keyName = url + version.ToString();
		AssetBundleRef bundleRef;
		if (dictAssetBundleRefs.TryGetValue(keyName, out bundleRef))
		{
			Debug.Log("AssetBundleManager - Bundle found");
			return bundleRef.assetBundle;
		}
		else
		{
			if(Caching.IsVersionCached(url,version))
			{
				Debug.Log("AssetBundleManager - loading bundle from cache");
				WWW www = WWW.LoadFromCacheOrDownload(url, version);
				bundleRef = new AssetBundleRef(url, version);
				bundleRef.assetBundle = www.assetBundle;
				// The WWW is disposed once its bundle has been taken; the bundle itself stays
				// referenced from the dictionary.
				www.Dispose();
				dictAssetBundleRefs.Add(keyName, bundleRef);
				return bundleRef.assetBundle;
			}
			else
			{
				return null;
			}
		}
    }

    /// <summary>
    /// Returns at once; the bundle arrives only through doneCallback, which may receive null after
    /// a cancel or a failed download.
    /// </summary>
    public static void loadAssetBundleAsync(string url, int version, System.Action<AssetBundle> doneCallback = null, System.Action<float> progressCallback = null)
	{
        DownloadHelper.StartCoroutine(downloadAssetBundle(url, version, doneCallback, progressCallback));
	}

	/// <summary>
	/// downloading is shared by every download coroutine and lets only one transfer run at a time;
	/// loading is read only in DownloadLevel.
	/// </summary>
	static bool downloading = false;
    public static bool ShouldCancel = false;
	static bool loading = false;

	static IEnumerator downloadAssetBundle(string url, int version, System.Action<AssetBundle> doneCallback = null, System.Action<float> progressCallback = null)
	{
        Debug.LogFormat("AssetBundleManager - downloading asset bundle: {0}", url);
		string keyName = url + version.ToString();
		AssetBundle bundle = getAssetBundle(url, version);
		if(bundle != null)
		{
			// Waits one frame so doneCallback runs later rather than inside the caller's
			// StartCoroutine call.
			yield return null;
			if(doneCallback != null)
			{
				doneCallback(bundle);
			}
		}
		else
		{
			float progress = 0.0f;
			//wait for other downloads before downloading, no race conditions
			while(downloading || !Caching.ready)
			{
				yield return null;

                if (ShouldCancel)
                {
                    Debug.LogFormat("Queued download canceled: {0}", url);
                    if (doneCallback != null)
                    {
                        doneCallback(null);
                    }
                    yield break;
                }
			}
			// Claims the shared flag; every exit below clears it again, or the other queued
			// downloads would wait forever.
			downloading = true;

			//make sure it wasn't downloaded while we waited. race condition
			bundle = getAssetBundle(url, version);
			if(bundle != null)
			{
				downloading = false;
				if(doneCallback != null)
				{
					doneCallback(bundle);
				}
				yield break;
			}
			// Holds the time of the last progress change, e.g. if progress sticks at 0.4 from 100
			// s, the loop gives up at 130 s.
			float timeoutCounter = Time.realtimeSinceStartup;
			bool failed = false;
			using(WWW www = WWW.LoadFromCacheOrDownload(url, version))
			{
				while (!www.isDone)
				{
                    if(ShouldCancel)
                    {
                        failed = true;
						Debug.Log("cancel signal");
                        downloading = false;
                        www.Dispose();
						Debug.Log("disposed");
						break;
                    }
					//check for progress change
					if(www.progress != progress)
					{
						//reset timeout
						timeoutCounter = Time.realtimeSinceStartup;
						progress = www.progress;
						if(progressCallback != null)
						{
							progressCallback(www.progress);
						}
					}
					//if we haven't progressed in X secs, give up
					else if(Time.realtimeSinceStartup - timeoutCounter >= Timeout)
					{
						Debug.Log("TIMED OUT");
						failed = true;
						break;
					}
					yield return null;
				}
				// Cleared after the loop however it ended: finished, cancelled or timed out.
				downloading = false;

				if (!failed && www.error == null)
				{
					AssetBundleRef bundleRef = new AssetBundleRef(url, version);
					bundleRef.assetBundle = www.assetBundle;
					// Together with the next line, this creates the entry or replaces an existing
					// one.
					if(dictAssetBundleRefs.ContainsKey(keyName) == false)
					{
						dictAssetBundleRefs.Add(keyName, null);
					}
					dictAssetBundleRefs[keyName] = bundleRef;
				}
				else
				{
					if(failed)
					{
						Debug.LogError("downloadAssetBundle could not connect to server: " + url);
					}
					else
					{
						Debug.LogError("downloadAssetBundle downloading " + url + " failed with error: " + www.error);
					}
					
					Debug.Log("Caching success = " + Caching.IsVersionCached(url, version));
				}
				Debug.LogFormat("{0} asset bundle download complete", url);
				// After a failure the callback still gets whatever the cache holds, so it can be a
				// bundle or null.
				AssetBundle Bundle = getAssetBundle(url, version);
				if(doneCallback != null)
				{
					doneCallback(Bundle);
				}
			}
		}
	}

	/// <summary>
	/// RemoveUsed is handed to AssetBundle.Unload; true also destroys objects loaded from the
	/// bundles. The dictionary is cleared only after the loop, because removing entries inside the
	/// foreach would throw.
	/// </summary>
	static public void UnloadAll(bool RemoveUsed = true)
	{
		foreach(KeyValuePair<string, AssetBundleRef> kvp in dictAssetBundleRefs)
		{
			if(kvp.Value != null && kvp.Value.assetBundle != null)
			{
				kvp.Value.assetBundle.Unload(RemoveUsed);
				kvp.Value.assetBundle = null;
			}
		}

		dictAssetBundleRefs.Clear();
	}

	/// <summary>
	/// Does nothing when the url and version pair is not tracked.
	/// </summary>
	static public void Unload(string url, int version, bool allObjects)
	{
		string keyName = url + version.ToString();

		AssetBundleRef bundleRef = null;
		if (dictAssetBundleRefs.TryGetValue(keyName, out bundleRef))
		{
			bundleRef.assetBundle.Unload(allObjects);
			bundleRef.assetBundle = null;
			dictAssetBundleRefs.Remove(keyName);
		}
	}

	/// <summary>
	/// Clears all tracked bundles first, keeping objects already loaded from them, and leaves the
	/// level's bundles loaded; CacheLevel only puts them in Unity's cache and unloads each one.
	/// </summary>
	static public void LoadLevel(this LevelDefinition slotdef, System.Action DoneCallback)
	{
        DownloadHelper.StartCoroutine(DownloadLevel(slotdef, true, null, DoneCallback));
	}

	static public void CacheLevel(this LevelDefinition slotdef, System.Action<float> ProgressCallback = null, System.Action DoneCallback = null)
	{
        DownloadHelper.StartCoroutine(DownloadLevel(slotdef, false, ProgressCallback, DoneCallback));
	}

	private static IEnumerator DownloadLevel(LevelDefinition slotdef, bool load, System.Action<float> ProgressCallback = null, System.Action DoneCallback = null)
	{
		Debug.Log("start downloading level");

		List<AssetBundle> bundles = new List<AssetBundle>();

		if(load)
		{
			UnloadAll(false);
		}
        
		// First pass only looks in the dictionary and the cache; a null is stored for each missing
		// bundle so list indexes match bundleDefs.
		foreach(BundleDefinition bundledef in slotdef.bundleDefs)
		{
			AssetBundle bundle = getAssetBundle(bundledef.URL, bundledef.Version);
			if(bundle == null)
			{
				Debug.LogFormat("Missing bundle {0}", bundledef.URL);
			}
			bundles.Add(bundle);
		}

		AssetBundle sceneBundle = getAssetBundle(slotdef.sceneBundleDef.URL, slotdef.sceneBundleDef.Version);//asset bundle

		if(sceneBundle == null)
		{
			Debug.LogFormat("Missing scene bundle {0}", slotdef.sceneBundleDef.URL);
		}

		bool error = false;
		bool waitingForCR = false;

        for (int i = 0; i < bundles.Count; ++i )
		{
			AssetBundle bundle = bundles[i];
			if(bundle == null)
			{
                // The done callback clears waitingForCR, and this coroutine polls it each frame,
                // so the missing bundles download one after another.
                waitingForCR = true;
				//download and cache
				DownloadHelper.StartCoroutine(downloadAssetBundle(slotdef.bundleDefs[i].URL, slotdef.bundleDefs[i].Version, b => waitingForCR = false, ProgressCallback));
                while(waitingForCR)
                {
                    yield return null;
                }

				bundle = getAssetBundle(slotdef.bundleDefs[i].URL, slotdef.bundleDefs[i].Version);

				if(bundle == null)
				{
					Debug.LogErrorFormat("Error downloading bundle from: {0}", slotdef.bundleDefs[i].URL);
					// A failed bundle counts as an error only if its version is also absent from
					// the cache; break skips all later bundles either way.
					if(!Caching.IsVersionCached(slotdef.bundleDefs[i].URL, slotdef.bundleDefs[i].Version))
					{
						error = true;
					}

					break;
				}
				else
				{
					if(!load)
					{
						Unload(slotdef.bundleDefs[i].URL, slotdef.bundleDefs[i].Version, true);
					}
				}
			}
			else if(!load)
			{
				Unload(slotdef.bundleDefs[i].URL, slotdef.bundleDefs[i].Version, true);
			}
		}

        // The scene bundle is not fetched once a bundle error has been found.
        if(!error && sceneBundle == null)
        {
            waitingForCR = true;
            DownloadHelper.StartCoroutine(downloadAssetBundle(slotdef.sceneBundleDef.URL, slotdef.sceneBundleDef.Version, b => waitingForCR = false, ProgressCallback));

            while(waitingForCR)
            {
                yield return null;
            }
            
			sceneBundle = getAssetBundle(slotdef.sceneBundleDef.URL, slotdef.sceneBundleDef.Version);
			if(sceneBundle == null)
			{
				Debug.LogErrorFormat("Error downloading bundle from: {0}", slotdef.sceneBundleDef.URL);
				if(!Caching.IsVersionCached(slotdef.sceneBundleDef.URL, slotdef.sceneBundleDef.Version))
				{
					error = true;
				}
			}
			else
			{
				if(!load)
				{
					Unload(slotdef.sceneBundleDef.URL, slotdef.sceneBundleDef.Version, true);
				}
			}
        }
        else if(!load)
        {
            Unload(slotdef.sceneBundleDef.URL, slotdef.sceneBundleDef.Version, true);
        }

        // The error dialog is skipped while loading is set or after a cancel.
        if(error && !loading && !ShouldCancel)
        {
            DialogFactory.Instance.ShowDialog(DialogFactory.DialogType.DLG_DOWNLOAD_ERROR, null, slotdef.OnDownloadErrorAnswered);
        }

		Debug.Log("Slot Download Finish");
		// DoneCallback runs on success and on error alike; it gets no result flag.
		if(DoneCallback != null)
		{
			DoneCallback();
		}
	}
}
