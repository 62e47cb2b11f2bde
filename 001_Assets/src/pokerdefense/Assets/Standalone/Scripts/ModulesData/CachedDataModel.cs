/*
 * Caches a text config in the app's persistent data folder under a key made of name plus version,
 * and reads it back. Saving sets a PlayerPrefs flag for that key and then writes the file. Loading
 * returns the file's text only when both the flag and the file exist, and returns an empty string
 * otherwise.
 */
using System.IO;
using UnityEngine;

public class CachedDataModel
{
    public const string _EXTENSION = ".json";
    public const string _VERSION = "1";

    protected string _name;
    protected string _version;
    protected string _configfile;

    public CachedDataModel()
    {
    }

    public CachedDataModel(string name, string version, string config)
    {
        _name = name;
        _version = version;
        _configfile = config;
    }

    public string ConfigText
    {
        get
        {
            return _configfile;
        }
    }


    public void SaveCachedConfig()
    {
        // The key joins name and version with no separator. For example, "rules" and "1" give the
        // key "rules1" and the file rules1.json.
        PlayerPrefs.SetInt(_name + _version, 1);
        PlayerPrefs.Save();
        File.WriteAllText(Application.persistentDataPath + "/" +_name+ _version + _EXTENSION, _configfile);
        Debug.Log("SaveCachedConfig :: " + Application.persistentDataPath + "/" + _name + _version + _EXTENSION);
    }

    public string LoadCachedConfig()
    {
        if (PlayerPrefs.HasKey(_name + _version))
        {
            if (File.Exists(Application.persistentDataPath + "/" + _name + _version + _EXTENSION))
            {
                using (StreamReader reader = File.OpenText(Application.persistentDataPath + "/" + _name + _version + _EXTENSION))
                {
                    _configfile = reader.ReadToEnd();
                }
                Debug.Log("LoadCachedConfig :: " + _configfile);
                return _configfile;
            }
            return string.Empty;
        }
        return string.Empty;
    }

}
