/*
 * Turns presses on a tk2d background item into a 0 to 1 value, measured along one axis of this
 * object's renderer. While the press is held, the value follows the mouse every frame. Each change
 * of the value repositions the fill and button sprites and then raises three events. Input
 * handlers are attached in OnEnable and removed in OnDisable, so a disabled slider ignores
 * touches.
 */
using UnityEngine;

public class Slider : MonoBehaviour
{
    public event System.Action<float> OnSlideValue;
    public event System.Action<Slider> OnSlideSlider;
    public event System.Action OnSlide;

    public tk2dUIItem bgInputItem;
    public tk2dSprite slideButton;
    public tk2dSprite fill;

    public SlideDir slideDir;

    private float _value = 0.5f;

    private bool touchDown = false;

    public enum SlideDir
    {
        Horiz,
        Vert,
    }

    public float Value
    {
        get
        {
            return _value;
        }
        // Input is clamped first, and a value equal to the current one returns early, so no events
        // fire. Otherwise the visuals update before OnSlide, OnSlideSlider and OnSlideValue run,
        // in that order.
        set
        {
            var newVal = Mathf.Clamp01(value);

            if (_value == newVal)
            {
                return;
            }

            _value = newVal;
            
            SetSliderComponents();

            if (OnSlide != null)
            {
                OnSlide();
            }

            if (OnSlideSlider != null)
            {
                OnSlideSlider(this);
            }

            if (OnSlideValue != null)
            {
                OnSlideValue(_value);
            }
        }
    }

    private void OnEnable()
    {
        // The touch mapping and the sprite layout both read this renderer's bounds.
        if (this.transform.GetComponent<Renderer>() == null)
        {
            Debug.LogWarning("slider needs a renderer attached");
        }
        
        if (bgInputItem != null)
        {
            bgInputItem.OnDownUIItem += this.TouchBegan;
            bgInputItem.OnReleaseUIItem += this.TouchEnded;
        }
    }

    private void OnDisable()
    {
        if (bgInputItem != null)
        {
            bgInputItem.OnDownUIItem -= this.TouchBegan;
            bgInputItem.OnReleaseUIItem -= this.TouchEnded;
        }
    }
    
    private void Start()
    {
        // Lays out the sprites for the starting 0.5 value without raising any event.
        SetSliderComponents();
    }

    private void SetValueFromTouchPos(Vector3 vPos)
    {
        vPos -= this.transform.position;

        // The offset from the centre is divided by the half-width. For extents 2 and an offset of
        // 1 the result is 0.5, and after the remap below it becomes 0.75.
        float newValue = (vPos.x) / this.transform.GetComponent<Renderer>().bounds.extents.x;

        if (slideDir == SlideDir.Vert)
        {
            newValue = (vPos.y) / this.transform.GetComponent<Renderer>().bounds.extents.y;
        }

        newValue = Mathf.Clamp(newValue, -1,1);
        
        // Maps -1 to 1 onto 0 to 1, so the left or bottom edge gives 0 and the centre gives 0.5.
        newValue = (newValue + 1)/2;
        Value = newValue;
    }

    private void Update()
    {
        if (touchDown)
        {
            SetValueFromTouchPos(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
        else
        {
        }
    }

    private void TouchBegan(tk2dUIItem item)
    {
        // Only presses on the assigned background item start a drag.
        if (item != bgInputItem)
        {
            return;
        }
        
        touchDown = true;
        
        SetValueFromTouchPos(Camera.main.ScreenToWorldPoint(Input.mousePosition));
    }

    private void TouchEnded(tk2dUIItem item)
    {
        if (item != bgInputItem)
        {
            return;
        }

        touchDown = false;
        
        // Takes one last reading at release, so the value matches where the press ended.
        SetValueFromTouchPos(Camera.main.ScreenToWorldPoint(Input.mousePosition));
    }

    private void SetSliderComponents()
    {
        if (fill != null)
        {
            if (slideDir == SlideDir.Horiz)
            {
                // Scales the fill by the value, then shifts it so its left edge stays at the
                // slider's left edge. The shift uses the fill's renderer extents after scaling.
                fill.transform.SetLocalScaleX(_value);
                fill.transform.SetLocalPosX(-(this.transform.GetComponent<Renderer>().bounds.extents.x - fill.transform.GetComponent<Renderer>().bounds.extents.x));
            }
            else
            {
                fill.transform.SetLocalScaleY(_value);
                fill.transform.SetLocalPosY(-(this.transform.GetComponent<Renderer>().bounds.extents.y - fill.transform.GetComponent<Renderer>().bounds.extents.y));
            }
        }

        if (slideButton != null)
        {
            if (slideDir == SlideDir.Horiz)
            {
                // Value 0 puts the button at -extents, 0.5 at the centre and 1 at +extents.
                slideButton.transform.SetLocalPosX(this.transform.GetComponent<Renderer>().bounds.extents.x * ((_value * 2) - 1));
            }
            else
            {
                slideButton.transform.SetLocalPosY(this.transform.GetComponent<Renderer>().bounds.extents.y * ((_value * 2) - 1));
            }
        }
    }
}
