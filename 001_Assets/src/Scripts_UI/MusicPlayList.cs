/*
 * Hands out clips in order. With bLoop set, running past the end restarts at LoopIndex; otherwise
 * it returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicPlayList : MonoBehaviour 
{
	public List<AudioClip> Clips;
	public bool bLoop = true;
	public int LoopIndex;

	private int iCur = -1;

	public AudioClip NextClip()
	{
		++iCur;
		if (bLoop && iCur >= Clips.Count)
		{
			iCur = LoopIndex;
		}
		if (iCur < Clips.Count)
			return Clips[iCur];
		else
			return null;
	}
}
