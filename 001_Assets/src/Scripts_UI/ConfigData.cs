/*
 * Lazily creates one shared ConfigData and fills it from a JSON string through the base
 * Deserialize; SetData goes through Instance, so it creates the object first if needed.
 */
using UnityEngine;


public class ConfigData : Utils.StructuredData 
{
    private static ConfigData sInstance;

	private ConfigData()
	{ 
        sInstance = this;
		Initialize(); 
	}

    static public ConfigData Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new ConfigData();
            }
            return sInstance;
        }
    }

    static public void SetData(string json)
    {
        Instance.Deserialize(json);
    }

    void Initialize()
    {
		
	}

}
