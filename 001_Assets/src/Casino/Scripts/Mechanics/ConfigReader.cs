using System;
using System.IO;
using UnityEngine;

// Reads the game's named configs: each is a JSON file shipped in the streaming assets folder.
// Safe to call from any thread: it only reads the file and hands the text on.
public class ConfigReader
{
    public static readonly ConfigReader _instance = new ConfigReader();

    private const string ConfigExtension = ".json";

    // Calls back with the config's JSON text, or with null when it cannot be read.
    public static void GetConfig(string name, Action<string> callback)
    {
        string config = _instance.GetLocalConfig(name);
        if (callback != null)
        {
            callback(config);
        }
    }

    public string GetLocalConfig(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            Debug.LogError("ConfigReader: no config name given");
            return null;
        }

        string fileName = name.EndsWith(ConfigExtension, StringComparison.OrdinalIgnoreCase) ? name : name + ConfigExtension;
        string path = Path.Combine(Application.streamingAssetsPath, fileName);
        try
        {
            string config = File.ReadAllText(path);
            if (config.Trim().Length == 0)
            {
                Debug.LogErrorFormat("ConfigReader: config '{0}' at {1} is empty", name, path);
                return null;
            }
            return config;
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("ConfigReader: cannot read config '{0}' from {1}: {2}", name, path, e.Message);
            return null;
        }
    }
}
