/*
 * Fades a tk2d text mesh or sprite on this object, together with its child sprites and recolorable
 * text meshes, by multiplying each one's original alpha by Opacity. When LateUpdate first sees
 * Opacity differ from the applied factor, it records every object's current alpha in AlphaTable.
 * While fading, each change of Opacity rewrites the alphas from that table. Clearing fading sets
 * the factor back to 1, which puts the recorded alphas back.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Fader : MonoBehaviour {

	public bool fading;
	bool wasfading;
	Dictionary<GameObject, float> AlphaTable;


	tk2dTextMesh myText;
	tk2dBaseSprite mySprite;
		
	private float fadeT = 1f;
	public float Opacity = 1f;

	void LateUpdate()
	{
		// Any mismatch forces fading on; this method never sets it back to false.
		if (!Mathf.Approximately(fadeT, Opacity))
			fading = true;


        // Acts only on transitions, so the alpha snapshot is taken once per fade, before any alpha
        // has been changed.
        if (wasfading != fading)
        {
            wasfading = fading;
            if (fading)
            {
                AlphaTable = new Dictionary<GameObject, float>();
                if (myText != null)
                    AlphaTable.Add(gameObject, myText.color.a);
                else if (mySprite != null)
                    AlphaTable.Add(gameObject, mySprite.color.a);


                tk2dTextMesh[] lines = GetComponentsInChildren<tk2dTextMesh>();
                foreach (tk2dTextMesh line in lines)
                {
                    if (line.recolorable)
                        AlphaTable[line.gameObject] = line.color.a;
                }
                tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>();
                foreach (tk2dBaseSprite sprite in sprites)
                {
                    AlphaTable[sprite.gameObject] = sprite.color.a;
                }
            }
            else
            {
                fadeT = 1f;
                UpdateObjects();
            }
        }

        if (fading && !Mathf.Approximately(fadeT, Opacity))
        {
            // Example: Opacity 1.4 is applied as factor 1, so a sprite recorded at alpha 0.8 stays
            // at 0.8.
            fadeT = Mathf.Clamp01(Opacity);
            UpdateObjects();
        }
	}

    void Start()
    {
        myText = GetComponent<tk2dTextMesh>();
        mySprite = GetComponent<tk2dBaseSprite>();
    }

    private void UpdateObjects()
    {
        if (myText != null)
        {
            myText.color = GetA(myText.color, gameObject);
        }
        else if (mySprite != null)
        {
            mySprite.color = GetA(mySprite.color, gameObject);
        }

        tk2dTextMesh[] lines = GetComponentsInChildren<tk2dTextMesh>();
        foreach (tk2dTextMesh line in lines)
        {
            if (line.recolorable)
            {
                line.color = GetA(line.color, line.gameObject);
            }
        }
        tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>();
        foreach (tk2dBaseSprite sprite in sprites)
        {
            sprite.color = GetA(sprite.color, sprite.gameObject);
        }
    }

    private Color GetA(Color c, GameObject obj)
    {
        // Objects found after the snapshot take their current alpha as their original one.
        if (!AlphaTable.ContainsKey(obj))
        {
            Debug.LogWarningFormat("Object {0} was added as a child of fader {1} partway thorught the fade, assuming default alpha is {2}", obj.name, gameObject.name, c.a);
            AlphaTable.Add(obj, c.a);
        }
        float val = AlphaTable[obj] * fadeT;

        return new Color(c.r, c.g, c.b, val);
    }
}
