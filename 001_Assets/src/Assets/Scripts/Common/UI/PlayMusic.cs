/*
 * Asks the shared MusicPlayer to play once, fifty fixed-timestep lengths after Start.
 */
using UnityEngine;

public class PlayMusic : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke("PlayThisMusic", Time.fixedDeltaTime * 50f);
	}

	void PlayThisMusic()
	{
		MusicPlayer.Instance.PlayMusic();
	}
}
