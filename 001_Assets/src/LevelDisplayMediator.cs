/*
 * Writes ExpManager's current level into the attached text every frame, so level changes show
 * immediately.
 */
using UnityEngine;

[RequireComponent(typeof(TextContainer))]
public class LevelDisplayMediator : MonoBehaviour
{
    private TextContainer text;

	void Start () 
	{
	    text = GetComponent<TextContainer>();
	}
	
	void Update () 
	{
        if (text != null)
        {
            text.SetText(ExpManager.Level.ToString());
        }
	}
}
