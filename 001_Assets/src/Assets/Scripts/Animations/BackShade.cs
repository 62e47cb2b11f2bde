/*
 * Fades a shade between transparent and fadeInAlpha with Go tweens, using a tk2dSprite if there is
 * one and otherwise a UI Image, and tracks progress in a four-value state. Awake starts the shade
 * faded out and inactive. FadeIn activates it and moves it horizontally under the UI camera, and
 * FadeOut deactivates it when its tween completes. A call in the direction already under way does
 * nothing, while a reversal destroys the running tween and continues from the current color.
 */
using UnityEngine;

public class BackShade : MonoBehaviour
{
    private const float FADE_TIME = 0.2f;
	/// <summary>
	/// Alpha reached at the end of a fade-in; with UseMyColor false, the default 0.5 gives
	/// half-transparent black.
	/// </summary>
	public float fadeInAlpha = 0.5f;
    /// <summary>
    /// When true, fades keep the component's own RGB and change only alpha; otherwise the color is
    /// black.
    /// </summary>
    public bool UseMyColor = false;

    private enum State {
        FADING_IN,
        FADING_OUT,
        FADED_IN,
        FADED_OUT,
    }
    /// <summary>
    /// Only Awake, FadeIn, FadeOut and their tween callbacks change this, and it decides whether a
    /// call starts a tween.
    /// </summary>
    private State state;

    private GoTween tween;

    public void FadeIn(float fadeTime = FADE_TIME, GoEaseType easeType = GoEaseType.QuadOut)
    {
        // Aligns x with the UI camera for this object, sets y to 0 and keeps z.
        transform.position = new Vector3(tk2dUIManager.Instance.GetUICameraForControl(gameObject).transform.position.x, 0, transform.position.z);
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        UnityEngine.UI.Image img = GetComponent<UnityEngine.UI.Image>();
        switch (state) {
        case State.FADING_IN:
        case State.FADED_IN:
            break;
        case State.FADING_OUT:
        case State.FADED_OUT:
            // Interrupting a fade-out keeps the partly faded color, so the fade-in starts from it;
            // otherwise the color is reset to zero alpha first. The new tween still runs for the
            // full fadeTime.
            if (state == State.FADING_OUT && tween != null) {
					tween.destroy();
            } else if (sprite != null) {
                 sprite.color = UseMyColor ? new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f) : new Color(0, 0, 0, 0f);
            } else if (img != null) {
                 img.color = UseMyColor ? new Color(img.color.r, img.color.g, img.color.b, 0.0f) : new Color(0,0,0,0f);
            }
            // Activation has to come first because a completed fade-out leaves the object
            // inactive.
            gameObject.SetActive(true);
            state = State.FADING_IN;

            if (sprite != null) {
                tween =  Go.to(
                    sprite,
                    fadeTime,
                    new GoTweenConfig()
                        .colorProp("color", UseMyColor ? new Color(sprite.color.r, sprite.color.g, sprite.color.b, fadeInAlpha) : new Color(0, 0, 0, fadeInAlpha))
                        .setEaseType(easeType)
                        .onComplete(t=>{
                            state = State.FADED_IN;
                        })
                    );
            } else if (img != null) {
                    tween = Go.to(
                    img,
                    fadeTime,
                    new GoTweenConfig()
                        .colorProp("color", UseMyColor ? new Color(img.color.r, img.color.g, img.color.b, fadeInAlpha) : new Color(0, 0, 0, fadeInAlpha))
                        .setEaseType(easeType)
                        .onComplete(t=>{
                            state = State.FADED_IN;
                        })
                    );
            }
            break;
        }
    }

    public void FadeOut(float fadeTime = FADE_TIME, GoEaseType easeType = GoEaseType.QuadIn)
    {
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        UnityEngine.UI.Image img = GetComponent<UnityEngine.UI.Image>();

        switch (state) {
        case State.FADING_OUT:
        case State.FADED_OUT:
            break;
        case State.FADING_IN:
        case State.FADED_IN:
            // The same rule in reverse: an interrupted fade-in continues from its current alpha,
            // and otherwise the color starts at fadeInAlpha.
            if (state == State.FADING_IN && tween != null) {
					tween.destroy();
            } else if (sprite != null) {
                 sprite.color = UseMyColor ? new Color(sprite.color.r, sprite.color.g, sprite.color.b, fadeInAlpha) : new Color(0, 0, 0, fadeInAlpha);
            } else if (img != null) {
                 img.color = UseMyColor ? new Color(img.color.r, img.color.g, img.color.b, fadeInAlpha) : new Color(0, 0, 0, fadeInAlpha);
            }
            state = State.FADING_OUT;

            if (sprite != null) {
                tween = Go.to(
                    sprite,
                    fadeTime,
                    new GoTweenConfig()
                    .colorProp("color", UseMyColor ? new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f) : new Color(0, 0, 0, 0))
                    .setEaseType(easeType)
                    .onComplete(t=>{
                        state = State.FADED_OUT;
                        // Deactivating only on completion keeps the shade visible for the whole
                        // fade; the next FadeIn then sees FADED_OUT and starts from zero alpha.
                        gameObject.SetActive(false);
                    })
                );
            } else if (img != null) {
                tween = Go.to(
                    img, 
                    fadeTime, 
                    new GoTweenConfig()
                        .colorProp("color", UseMyColor ? new Color(img.color.r, img.color.g, img.color.b, 0f) : new Color(0,0,0,0f))
                        .setEaseType(easeType)
                        .onComplete(t=>{
                            state = State.FADED_OUT;
                            gameObject.SetActive(false);
                        })
                );
            }
            break;
        }
    }
    // Use this for initialization
    void Awake () {
        // Matches the inactive object, so the first FadeIn takes the fade-in branch.
        state = State.FADED_OUT;
        gameObject.SetActive(false);
    }

	// Update is called once per frame
	void Update ()
    {
	}
}
