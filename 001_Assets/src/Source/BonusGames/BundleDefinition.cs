/*
 * Holds the download location and version of asset bundles and keeps a static registry of them
 * built from the "sc-bundles" remote config. Init requests that config through ConfigReader.
 * Callers that arrive while the fetch is pending have their callbacks queued on OnReady, and
 * callers that arrive after success are called back at once. DeserializeBundleConfig parses the
 * JSON into the lobby's BundleDefinition and one LevelDefinition per other key, each with a scene
 * bundle and a list of extra bundles. It then marks the manager ready and fires the queued
 * callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BundleDefinition
{
    public BundleDefinition()
    {

    }

    public BundleDefinition(string url, int version)
    {
        URL = url;
        Version = version;
    }

    public string URL { get; set; }
    public int Version { get; set; }
}

public static class BundleDefinitionManager
{
    public static bool ready
    {
        get { return _ready; }
        private set { _ready = value; }
    }
    public static bool initializing
    {
        get { return _initializing; }
        private set { _initializing = value; }
    }
    public static LevelDefinition getSlotDefinition(string name)
    {
        if (slotDefinitions.ContainsKey(name))
        {
            return slotDefinitions[name];
        }

        return null;
    }
    public static BundleDefinition LobbyDefinition
    {
        get { return lobbyDef; }
    }

	private const string bundleKey = "sc-bundles";
	private static bool _ready = false;
    private static bool _initializing = false;

    private static Dictionary<string, LevelDefinition> slotDefinitions = new Dictionary<string, LevelDefinition>();
    private static BundleDefinition lobbyDef = new BundleDefinition();
	private static System.Action OnReady;

	/// <summary>
	/// Three states: ready calls back at once, a fetch in flight queues the callback, and idle
	/// stores it and starts a fetch. A failed fetch clears both flags, so the next Init requests
	/// again.
	/// </summary>
	public static void Init(System.Action readyCallback = null)
	{
		if (ready)
		{
			if (readyCallback != null)
			{
				readyCallback();
			}
			return;
		}

		if (initializing)
		{
			OnReady += readyCallback;
			return;
		}

		if (readyCallback != null)
		{
			// Plain assignment is used here because no fetch is pending on this path, and OnReady
			// is cleared whenever a fetch finishes.
			OnReady = readyCallback;
		}

		initializing = true;
	
		ConfigReader.GetConfig(bundleKey, DeserializeBundleConfig);
	}
    
	private static void DeserializeBundleConfig(string JSON)
	{
	    // Null if fetch failed.  Do not finish init.
	    if(JSON == null)
	    {
	        // Waiters are still called back on failure, but ready stays false, so callbacks must
	        // check it themselves.
	        initializing = false;
	        ready = false;
			if (OnReady != null)
			{
				OnReady();
				OnReady = null;
			}
	        return;
	    }

	    var raw = MiniJSON.Json.Deserialize(JSON) as Dictionary<string, object>;
        // Each top-level key is "lobby" or a level name; versions arrive as strings and go through
        // Convert.ToInt32, so "12" becomes 12.
        foreach (var def in raw)
        {
            Dictionary<string, object> obj = def.Value as Dictionary<string, object>;

            if (def.Key == "lobby")
            {
                lobbyDef.URL = PersistentObjects.RedirectDevUrl(obj["gp_lobbyurl"] as string);
                lobbyDef.Version = System.Convert.ToInt32(obj["gp_lobbyversion"] as string);
            }
            else
            {
                // object already exists if this is from a re-fetch.
                LevelDefinition slotDef = null;
                // On a re-fetch the existing LevelDefinition object is reused and marked dirty
                // rather than replaced, so references already handed out see the new values.
                if (slotDefinitions.ContainsKey(def.Key))
                {
                    slotDef = slotDefinitions[def.Key];
                    slotDef.MarkDirty();
                }
                else
                {
                    slotDef = new LevelDefinition();
                    slotDef.name = def.Key;
                    slotDefinitions.Add(def.Key, slotDef);
                }

                // hack in changes while allowing for real changes in the future.
                if (obj.ContainsKey("displayname"))
                {
                    slotDef.displayName = obj["displayname"] as string;
                }
                else
                {
                    slotDef.displayName = slotDef.name + " MISSING DISPLAY NAME";
                }

                if (obj.ContainsKey("category"))
                {
                    slotDef.category = obj["category"] as string;
                }

				var sceneKey = PersistentObjects.RedirectDevUrl(obj["gp_sceneurl"] as string);
				var sceneVer = System.Convert.ToInt32(obj["gp_sceneversion"] as string);
				slotDef.sceneBundleDef = new BundleDefinition(sceneKey, sceneVer);

                List<object> bundles = obj["bundles"] as List<object>;
                // The bundle list is rebuilt, not appended to, so a re-fetch does not duplicate
                // entries.
                slotDef.bundleDefs = new List<BundleDefinition>();
                foreach (Dictionary<string, object> bundle in bundles)
                {
                    BundleDefinition bundleDef = new BundleDefinition();
                    bundleDef.URL = PersistentObjects.RedirectDevUrl(bundle["gp_url"] as string);
                    bundleDef.Version = System.Convert.ToInt32(bundle["gp_version"] as string);
                    slotDef.bundleDefs.Add(bundleDef);
                }
            }
        }

        // ready is set before the callbacks run, so an Init called from inside a callback returns
        // immediately.
        ready = true;
		initializing = false;
		if (OnReady != null)
		{
			OnReady();
			OnReady = null;
		}
	}
}
