/*
 * Moves this transform along a GoSpline through Path over MoveTime seconds after Delay; on
 * completion it restarts, delay included, when Loop is set.
 */
using UnityEngine;
using System.Collections.Generic;



public class PathFollower : MonoBehaviour 
{

	public List<Vector3> Path;
	public float MoveTime = 3f;
	public bool Loop;
	public float Delay;
	public bool PlayOnStart;
	public bool UsesStraightLines = true;

	GoTween _tween;

	void Start()
	{ 
		if (PlayOnStart)
			Play();
	}

	public void Play()
	{
		// Destroying the running tween first keeps two tweens from driving the transform.
		Stop();
		_tween = Go.to(transform, MoveTime, new GoTweenConfig()
			.positionPath(new GoSpline(Path, UsesStraightLines))
			.setDelay(Delay)
			.onComplete(delegate(AbstractGoTween t)
			    {
					if (Loop)
					    Play();
				    else
					    Stop();
				}));
	}

	public void Stop()
	{
		if (_tween != null)
		{
			_tween.destroy();
			_tween = null;
		}
	}

}
