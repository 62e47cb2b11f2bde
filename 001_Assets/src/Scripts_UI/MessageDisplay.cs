/*
 * Shows a stack of messages under this transform, reached through the static Instance set in
 * Awake. Every added message starts new tweens for all messages: the newest is placed at the top
 * and older ones below it, each a step lower in alpha and scale. A finished move tween sets
 * bDirty, and the next Update then recycles the oldest messages beyond NumVisibleMessages.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class MessageDisplay : MonoBehaviour 
{
	public static MessageDisplay Instance;

	public TextContainer defaultMessagePrefab;
	public int NumVisibleMessages = 3;

	public float MoveTime = 0.5f;
	public float MinAlpha = 0;
	public float MinScale = 0.5f;

    private bool bDirty = false; //Keeps us from checking every frame - we only pop when something happens


	List<GameObject> Messages = new List<GameObject>();

	void Awake()
	{
		Instance = this;
		ObjectPool.CreatePool(defaultMessagePrefab, 3);
	}

	public static void AddMessage(GameObject message)
	{
		if (Instance == null)
			return;

		Instance._addMessage(message);
	}

	public static void AddMessage(string message)
	{
		if (Instance == null || Instance.defaultMessagePrefab == null)
			return;

		TextContainer tc = ObjectPool.Spawn<TextContainer>(Instance.defaultMessagePrefab);
		tc.SetText(message);
		Instance._addMessage(tc.gameObject);
	}

    void Update()
    {
        if (bDirty)
        {
            while (Messages.Count > NumVisibleMessages)
            {
                GameObject o = Messages.PopFront();
                ObjectPool.Recycle(o);
            }
            bDirty = false;
        }
    }

	private void _addMessage (GameObject message) 
	{
		message.SetParent(transform);
		// Starts the new message with its bottom edge at the parent's origin before it tweens into
		// place.
		message.transform.SetLocalPosition2D(new Vector3(0, message.transform.GetContentBounds(true).extents.y, 0));
		Messages.Add(message);


		float offset = 0f;
		// Example: MinAlpha 0 with 3 visible gives steps of 1/3, so alphas run 1, 0.67, 0.33, and
		// a fourth message reaches 0 before it is trimmed.
		float deltaAlpha = ((1f - MinAlpha) / NumVisibleMessages);
		float Alpha = 1f;
		float deltaScale = ((1f - MinScale) / NumVisibleMessages);
		float Scale = 1f;

		for (int i = Messages.Count - 1; i >= 0; --i)
		{
			GameObject o = Messages[i];
			Bounds bounds = o.transform.GetContentBounds(true);
			// Positions run downward from zero: each message's top sits at the bottom of the newer
			// one above it.
			float diff = offset - bounds.extents.y;
			offset -= bounds.size.y;
			Go.to(o.transform, MoveTime, new GoTweenConfig()
				.localPosition(new Vector3(0, diff, 0), false)
				.setEaseType(GoEaseType.QuadInOut)
				.onComplete(delegate (AbstractGoTween t)
					{
                        bDirty = true;
					}));


			ColorContainer c = o.GetComponent<ColorContainer>();
			if (c != null)
			{
				Go.to(c, MoveTime, new GoTweenConfig()
					.floatProp("Alpha", Alpha)
					.setEaseType(GoEaseType.QuadInOut));
			}
			Alpha -= deltaAlpha;

			Go.to(o.transform, MoveTime, new GoTweenConfig()
				.scale(Scale)
				.setEaseType(GoEaseType.QuadInOut));
			Scale -= deltaScale;
		}
	}
}
