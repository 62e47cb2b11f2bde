/*
 * Activates or deactivates this object when it is enabled, based on whether its listed platforms
 * match the current one; only the Google Play flag is set here.
 */
using UnityEngine;
public class PlatformDependent : MonoBehaviour 
{
	public enum EPlatform
	{
		GameCircle,
		GooglePlay,
		Android,
		iOS,
	}

	public EPlatform[] ActivePlatforms;
	public EPlatform[] DeActivePlatforms;

    public bool bDestroy = false;
	void OnEnable()
	{
		bool bGameCircle = false;
		bool bGooglePlay = false;
		bool bAndroid = false;
		bool bIOS = false;
bGooglePlay = true;
		// Defaults to inactive, so empty lists hide the object.
		bool active = false;
		foreach (EPlatform platform in ActivePlatforms)
		{
			if ((platform == EPlatform.GameCircle && bGameCircle) ||
				(platform == EPlatform.GooglePlay && bGooglePlay) || 
				(platform == EPlatform.Android && bAndroid) || 
				(platform == EPlatform.iOS && bIOS))
			{
				active = true;
				break;
			}
		}
		// A match here overrides one in ActivePlatforms; an inactive result with bDestroy set also
		// destroys the object.
		foreach (EPlatform platform in DeActivePlatforms)
		{
			if ((platform == EPlatform.GameCircle && bGameCircle) ||
				(platform == EPlatform.GooglePlay && bGooglePlay) || 
				(platform == EPlatform.Android && bAndroid) || 
				(platform == EPlatform.iOS && bIOS))
			{
				active = false;
				break;
			}
		}

        gameObject.SetActive(active);
        if (bDestroy && !active)
        {
            Destroy(gameObject);
        }
	}
}
