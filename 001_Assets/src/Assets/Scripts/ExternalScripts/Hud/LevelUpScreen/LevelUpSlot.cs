/*
 * Holds a level-up slot's sprite and description references, plus static loading progress shared
 * by every caller. Scene and lobby bundle progress only ever rise, are capped at 1, and are
 * averaged unless the spin flag is set.
 */
using UnityEngine;

public class LevelUpSlot : MonoBehaviour
{
    public tk2dSprite itemImage;
    public tk2dSprite charmImage;
    public tk2dSprite gameImage;
    public GameObject friendBonusObj;
    public TextContainer Description;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
public class LoadingProgressBarData
{
	static float _fLoadingSceneProgress = 0.0f;
	static float _fLobbyBundleProgress = 0.0f;
	static bool _bLoadingSpin = true;

	public static bool LoadingSpin
	{
		get{return _bLoadingSpin;}set{_bLoadingSpin = value;}
	}

	public static float GetProgress()
	{
		// While the spin flag is set, lobby bundle progress is left out.
		if( LoadingSpin == true )
		{
			return _fLoadingSceneProgress;
		}

		// For example, with scene 0.8 and bundle 0.4 this gives 0.6.
		return (_fLoadingSceneProgress + _fLobbyBundleProgress) / 2.0f;
	}

	public static float LoadingSceneProgress
	{
		get{return _fLoadingSceneProgress;}
		set
		{
			// Lower values are ignored, so the bar never moves back; values above 1 are stored,
			// then capped.
			if( value > _fLoadingSceneProgress )
				_fLoadingSceneProgress = value;

			if( _fLoadingSceneProgress > 1.0f )
				_fLoadingSceneProgress = 1.0f;
		}
	}

	public static float LobbyBundleProgress
	{
		get{return _fLobbyBundleProgress;}
		set
		{
			if( value > _fLobbyBundleProgress )
				_fLobbyBundleProgress = value;

			if( _fLobbyBundleProgress > 1.0f )
				_fLobbyBundleProgress = 1.0f;
		}
	}
}
