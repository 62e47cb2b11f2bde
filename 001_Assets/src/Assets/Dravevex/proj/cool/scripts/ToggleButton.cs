/*
 * Shows or hides ToggleObject when the attached tk2dUIItem is clicked, and raises OnToggled only
 * when its active state actually changes. Awake applies StartValue before any click.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour
{
    public event System.Action<ToggleButton> OnToggled;

    public GameObject ToggleObject;

    public bool StartValue;
    
    private void Awake()
    {
        tk2dUIItem myItem = this.GetComponent<tk2dUIItem>();

        if (myItem != null)
        {
            myItem.OnClick += this.HandleOnClick;
        }

        // If ToggleObject already matches StartValue, SetToggle changes nothing and raises no
        // event.
        SetToggle(StartValue);
    }

    public void SetToggle(bool b)
    {
        // Without a ToggleObject, toggling does nothing and ToggledOn reads false.
        if (ToggleObject != null && ToggleObject.activeSelf != b)
        {
            ToggleObject.gameObject.SetActive(b);

            if (OnToggled != null)
            {
                OnToggled(this);
            }
        }
    }

    public bool ToggledOn
    {
        get
        {
            return ToggleObject != null && ToggleObject.gameObject.activeSelf;
        }
    }

    private void HandleOnClick()
    {
        if (ToggleObject != null)
        {
            this.SetToggle(!ToggleObject.gameObject.activeSelf);
        }
    }
}
