/*
 * Keeps one manager alive across scene loads: later copies destroy themselves on Awake, and the
 * survivor destroys itself when a non-lobby scene loads.
 */
using UnityEngine;

public class LobbyCameraManager : MonoBehaviour
{
	private static LobbyCameraManager _instance = null;
	
	public static LobbyCameraManager Instance 
	{
		get{ return _instance; }
	}
	
	void Awake()
	{		
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		// Instance stays null until the first Awake runs.
		_instance = this;
		DontDestroyOnLoad(this);
	}
	
	void OnLevelWasLoaded( int level )
	{
		if( Application.loadedLevelName != Lobby.SCENE_NAME )
		{
			DestroyImmediate( gameObject );
		}
	}
	
	// Use this for initialization
	void Start()
	{	
		
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
