/*
 * Plays up to three Go tweens when enabled: a move by Offset relative to the current local
 * position, a fade of a ColorContainer's Alpha toward FinalAlpha, and a scale to FinalScale. Each
 * tween's completion clears its field and calls TestFinished, which recycles the object into
 * ObjectPool once all three fields are null. Before recycling it restores the starting alpha, so a
 * reused instance fades from the same value. Disabling destroys any running tweens.
 */
using UnityEngine;

public class FloatingObject : MonoBehaviour 
{
	public bool DestroyOnFinish = true;

	public float MoveTime = 0.5f;
	public float MoveDelay;
	public Vector2 Offset = new Vector2(0f, 3f);
	public GoEaseType MoveEaseType;
	
	public float FadeTime = 0.5f;
	public float FadeDelay;
	public float FinalAlpha;
	public GoEaseType AlphaEaseType;
	
	public bool bScale = true;
	public float ScaleTime = 0.5f;
	public float ScaleDelay;
    public Vector3 FinalScale = new Vector3(1f, 1f, 1f);
    public GoEaseType ScaleEaseType;


	GoTween tMove = null;
	GoTween tFade = null;
	GoTween tScale = null;
	float startAlpha = 1f;
	void OnEnable()
	{

		// A zero offset skips the move, leaving tMove null so it does not block finishing.
		if (Offset != Vector2.zero)
		{
			tMove = Go.to(transform, MoveTime, new GoTweenConfig()
                .localPosition(new Vector3(Offset.x, Offset.y, 0), true)
                .setEaseType(MoveEaseType)
                .setDelay(MoveDelay)
                .onComplete(delegate(AbstractGoTween t)
                        {
                            tMove = null;
                            TestFinished();
                        }));
		}


		ColorContainer c = GetComponent<ColorContainer>();
		if (c != null)
		{ 
            startAlpha = c.Alpha;
            // Example: Alpha 1 with FinalAlpha 0 fades; if the two are equal, no tween is made and
            // tFade stays null.
            if (c.Alpha != FinalAlpha)
            {
                tFade = Go.to(c, FadeTime, new GoTweenConfig()
                        .floatProp("Alpha", FinalAlpha)
                        .setEaseType(AlphaEaseType) 
                        .setDelay(FadeDelay)
                        .onComplete(delegate(AbstractGoTween t)
                            {
                                tFade = null;
                                TestFinished();
                            }));
            }
		}


		// If none of the three tweens starts, TestFinished is never called and the object is not
		// recycled.
		if (bScale)
		{
			tScale = Go.to(transform, ScaleTime, new GoTweenConfig()
                .scale(FinalScale)
                .setEaseType(ScaleEaseType)
				.setDelay(ScaleDelay)
				.onComplete(delegate(AbstractGoTween t)
					{
						tScale = null;
						TestFinished();
					}));
		}
	}

	void OnDisable()
	{
		if (tMove != null)
			tMove.destroy();
		if (tFade != null)
			tFade.destroy();
		if (tScale != null)
			tScale.destroy();

		tMove = null;
		tFade = null;
		tScale = null;
	}

	private void TestFinished()
	{
		if (DestroyOnFinish && tMove == null && tFade == null && tScale == null)
		{
            Reset();
            ObjectPool.Recycle(gameObject);
		}
	}

    private void Reset()
    {
        ColorContainer c = GetComponent<ColorContainer>();
        if (c != null)
        {
            c.Alpha = startAlpha;
        }
    }
}
