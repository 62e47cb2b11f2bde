/*
 * Slides a frame on and off screen with Go tweens, fading an optional backing shade alongside it.
 * Present activates the object, works out a resting position from `location` and a start position
 * from `offscreenLoc`, snaps the frame to the start and tweens it in. Dismiss tweens the frame
 * back to the start position that Present stored, then deactivates the object. If Dismiss runs
 * before any Present, it tweens to `Vector3.zero`. Both completion handlers run the passed action
 * first and then the matching event.
 */
using System;
using UnityEngine;

public class Dialog : MonoBehaviour 
{
	/// <summary>
	/// Used as the duration of both frame tweens and both shade fades, so the shade and frame move
	/// in step.
	/// </summary>
	public float SLIDE_TIME = 0.5f;

	public BackShade shade;
	public float shadeAlpha = 0.2f;
	public Transform frame;
	public Location location;
	public OffscreenLocation offscreenLoc;
	public float verticalPad;
	public Transform target;

	public GoEaseType showEaseType = GoEaseType.QuadOut;
	public GoEaseType hideEaseType = GoEaseType.QuadOut;

	/// <summary>
	/// Becomes true only when the show tween finishes and false as soon as a dismissal starts, so
	/// it stays false during the whole slide in.
	/// </summary>
	protected bool bIn = false;

	private Vector3 offscreenPos = Vector3.zero;


	public event DialogAction OnDialogShown;
	public event DialogAction OnDialogHidden;

	public enum Location
	{
		BOTTOM = 0,
		CENTER = 1,
		TARGET = 2
	}

	public enum OffscreenLocation
	{
		BOTTOM = 0,
		TOP = 1,
		LEFT = 2,
		RIGHT = 3
	}

	public delegate void DialogAction();

	/// <summary>
	/// The optional action runs after the hide tween ends, not when the call is made.
	/// </summary>
	protected void Dismiss(Action dismissedAction = null)
	{
		bIn = false;
		if (shade != null)
		{
			shade.FadeOut(SLIDE_TIME, GoEaseType.QuadIn);
		}

		// The false argument makes the target an absolute position rather than an offset from the
		// frame's current one.
		Go.to(frame, SLIDE_TIME, new GoTweenConfig()
			.position(offscreenPos, false)
			.setEaseType(hideEaseType)
			.onComplete(t =>
			{
				// Deactivated before the callbacks run, so anything they do to this object sees it
				// already inactive.
				this.gameObject.SetActive(false);

				if(dismissedAction != null)
				{
					dismissedAction();
				}

				if(OnDialogHidden != null)
				{
					OnDialogHidden();
				}
			}));

	}

	protected void Present(Action showAction = null)
	{
		this.gameObject.SetActive(true);

		// Centres the shade on the UI camera in x and y but keeps its own depth.
		if( shade != null )
			shade.transform.position = new Vector3( tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).transform.position.x,
			                                       tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).transform.position.y,
			                                       shade.transform.position.z );

		//remove bounds pivot-offset for dialogs (needed for backshade)//and store normal frame position as finish presented
		Bounds framebounds = UnityUtils.GetRenderBounds(frame);

		// The resting position keeps the frame's current z in every case, so only x and y move.
		Vector3 FinishFramePos;
		switch( this.location )
		{
		case Location.BOTTOM:
			// With orthographicSize 5, extents.y 1 and verticalPad 0.2, y is -3.8, which puts the
			// frame's bottom edge at -4.8, 0.2 above the screen bottom.
			FinishFramePos = new Vector3( tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).transform.position.x, 
			                 ( -tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).orthographicSize + framebounds.extents.y + this.verticalPad ), 
			                 frame.position.z );
			break;

		case Location.CENTER:
			// Uses the camera's x but a fixed world y of 0, not the camera's y.
			FinishFramePos = new Vector3( tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).transform.position.x, 
			                 ( 0f ),
			                 frame.position.z );
			break;
		case Location.TARGET:
		// TARGET and any unknown value both use `target`, which must be assigned.
		default:
			//just set frame position to target position without changing z
			FinishFramePos = new Vector3(target.position.x, target.position.y, frame.position.z);
			break;
		}

		switch( this.offscreenLoc )
		{
		case OffscreenLocation.BOTTOM:
			// Same numbers as above give -6.2, so the frame's top edge sits at -5.2, just below
			// the screen.
			this.offscreenPos = new Vector3( tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).transform.position.x,
			                            -tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).orthographicSize - ( framebounds.extents.y + this.verticalPad ),
			                            frame.position.z );
			break;

		case OffscreenLocation.TOP:
			this.offscreenPos = new Vector3( tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).transform.position.x,
			                            tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).orthographicSize + framebounds.extents.y + this.verticalPad,
			                            frame.position.z );
			break;
			
		case OffscreenLocation.RIGHT:
			// Half the screen width is orthographicSize times aspect: with 5, 1.6, extents.x 2 and
			// the camera at x 0 this gives 10, so the frame's left edge sits on the right screen
			// edge at 8.
			this.offscreenPos = new Vector3( tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).transform.position.x + ( tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).orthographicSize * tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).aspect ) + framebounds.extents.x, 
			                                 ( tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).transform.position.y ), 
			                                 frame.position.z );
			
			break;
			
		case OffscreenLocation.LEFT:
			this.offscreenPos = new Vector3( tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).transform.position.x + ( -tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).orthographicSize * tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).aspect ) - framebounds.extents.x,
			                                 ( tk2dUIManager.Instance.GetUICameraForControl(this.gameObject).transform.position.y ), 
			                                 frame.position.z );
			break;

			// An unknown value leaves `offscreenPos` as the last Present set it.
			default:
			break;
		}

		// The frame is snapped to the start before the tween, so every show slides in from the
		// same side.
		frame.position = this.offscreenPos;

		if( shade != null )
		{
			// Alpha must be set before FadeIn so the fade aims at this dialog's value.
			shade.fadeInAlpha = shadeAlpha;
			shade.FadeIn( SLIDE_TIME, GoEaseType.QuadOut);
		}

		Go.to(this.frame, SLIDE_TIME, new GoTweenConfig()
			.position(FinishFramePos, false)
			.setEaseType(showEaseType)
			.onComplete(t =>
			{
				this.bIn = true;
				if(showAction != null)
				{
					showAction();
				}

				//use dialog shown event for later things, this and show action should eventually be unified
				if( this.OnDialogShown != null )
				{
					this.OnDialogShown();
				}

			}));
	}
}
