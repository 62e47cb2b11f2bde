/*
 * Scales a tk2d sprite once, at Start and also in edit mode, so that it covers the whole main
 * camera view while keeping its aspect.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(tk2dSprite))]
public class ScaleAnchor : MonoBehaviour {

    float width;
    float height;
	// Use this for initialization
	void Start () {
        UpdateTransform();
	}
	
	// Update is called once per frame
	void Update () {
	}

    void UpdateTransform()
    {
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        Bounds spriteBounds = sprite.GetBounds();
        height = Mathf.Abs((Camera.main.ViewportToWorldPoint(new Vector3(0, 0)) - Camera.main.ViewportToWorldPoint(new Vector3(1, 1))).y);
        // Dividing the bounds by the current scale gives the sprite's size at scale 1.
        float heightScale = Mathf.Abs(height / (spriteBounds.size.y / sprite.scale.y));
        width = Mathf.Abs((Camera.main.ViewportToWorldPoint(new Vector3(0, 0)) - Camera.main.ViewportToWorldPoint(new Vector3(1, 1))).x);
        float widthScale = Mathf.Abs(width / (spriteBounds.size.x / sprite.scale.x));

        float actualscale;
        // Example: a view 10 units tall and 16 wide with a sprite of 4 by 5 at scale 1 gives
        // widthScale 4 and heightScale 2; the larger, 4, covers both axes and lets the height
        // overflow.
        if(widthScale > heightScale)
        {
            actualscale = widthScale;
        }
        else
        {
            actualscale = heightScale;
        }
        
        sprite.scale = new Vector3(actualscale, actualscale, 1);
    }
}
