/*
 * Applies one color to a tk2d text mesh or sprite on this object and, optionally, to everything
 * below it. Awake caches the object's own text mesh and sprite. The color setter and the Red,
 * Green, Blue and Alpha setters write to the text mesh if there is one, otherwise to the sprite.
 * When ChangeChildren is set, they then also write to child text meshes marked recolorable and to
 * every child sprite. The getters read only the object's own components.
 */
using UnityEngine;

public class ColorContainer : MonoBehaviour {
	
	/// <summary>
	/// Cached in Awake; when both exist, the text mesh takes precedence over the sprite.
	/// </summary>
	tk2dTextMesh myText;
	tk2dBaseSprite mySprite;
	// Use this for initialization
	void Awake () {
		myText = GetComponent<tk2dTextMesh>();
		mySprite = GetComponent<tk2dBaseSprite>();
	}
	/// <summary>
	/// Unity's GetComponentsInChildren also returns this object's own components, so with this set
	/// they are written a second time.
	/// </summary>
	public bool ChangeChildren = true;
	public Color color
	{
		set
		{
			if (myText != null)
				myText.color = value;
			else if (mySprite != null)
				mySprite.color = value;
			if(ChangeChildren)
			{
				tk2dTextMesh[] lines = GetComponentsInChildren<tk2dTextMesh>();
				foreach(tk2dTextMesh line in lines)
				{
					// Text meshes not flagged recolorable keep their color, while sprites below
					// are recolored without any check.
					if(line.recolorable)
						line.color = value;
				}
				tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>();
				foreach(tk2dBaseSprite sprite in sprites)
				{
					sprite.color = value;
				}
			}
		}
		get 
		{
			if (myText != null)
				return myText.color;
			else if (mySprite != null)
				return mySprite.color;

			// White comes back when neither component was found, so Red, Green, Blue and Alpha
			// then read 1.
			return Color.white;
		}
	}
	public float Red
	{
		set
		{
			// Only the red channel of each component is replaced, so each child keeps its own
			// green, blue and alpha.
			if (myText != null)
				myText.color = GetR(myText.color, value);
			else if (mySprite != null)
				mySprite.color = GetR(mySprite.color, value);
			if (ChangeChildren)
			{
				tk2dTextMesh[] lines = GetComponentsInChildren<tk2dTextMesh>();
				foreach (tk2dTextMesh line in lines)
				{
					if (line.recolorable)
						line.color = GetR(line.color, value);
				}
				tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>();
				foreach (tk2dBaseSprite sprite in sprites)
				{
					sprite.color = GetR(sprite.color, value);
				}
			}
		}
		get { return color.r; }
	}
	public float Green
	{
		set
		{
			if (myText != null)
				myText.color = GetG(myText.color, value);
			else if (mySprite != null)
				mySprite.color = GetG(mySprite.color, value);
			if (ChangeChildren)
			{
				tk2dTextMesh[] lines = GetComponentsInChildren<tk2dTextMesh>();
				foreach (tk2dTextMesh line in lines)
				{
					if (line.recolorable)
						line.color = GetG(line.color, value);
				}
				tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>();
				foreach (tk2dBaseSprite sprite in sprites)
				{
					sprite.color = GetG(sprite.color, value);
				}
			}
		}
		get { return color.g; }
	}
	public float Blue
	{
		set
		{
			if (myText != null)
				myText.color = GetB(myText.color, value);
			else if (mySprite != null)
				mySprite.color = GetB(mySprite.color, value);
			if (ChangeChildren)
			{
				tk2dTextMesh[] lines = GetComponentsInChildren<tk2dTextMesh>();
				foreach (tk2dTextMesh line in lines)
				{
					if (line.recolorable)
						line.color = GetB(line.color, value);
				}
				tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>();
				foreach (tk2dBaseSprite sprite in sprites)
				{
					sprite.color = GetB(sprite.color, value);
				}
			}
		}
		get { return color.b; }
	}
	public float Alpha
	{
		set
		{
			if (myText != null)
				myText.color = GetA(myText.color, value);
			else if (mySprite != null)
				mySprite.color = GetA(mySprite.color, value);
			if (ChangeChildren)
			{
				tk2dTextMesh[] lines = GetComponentsInChildren<tk2dTextMesh>();
				foreach (tk2dTextMesh line in lines)
				{
					if (line.recolorable)
						line.color = GetA(line.color, value);
				}
				tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>();
				foreach (tk2dBaseSprite sprite in sprites)
				{
					sprite.color = GetA(sprite.color, value);
				}
			}
		}
		get { return color.a; }
	}
	/// <summary>
	/// Each helper returns c with one channel replaced; for example, GetA((0.2, 0.4, 0.6, 1), 0.5)
	/// gives (0.2, 0.4, 0.6, 0.5).
	/// </summary>
	private Color GetR(Color c, float val)
	{ return new Color(val, c.g, c.b, c.a); }

	private Color GetG(Color c, float val)
	{ return new Color(c.r, val, c.b, c.a); }

	private Color GetB(Color c, float val)
	{ return new Color(c.r, c.g, val, c.a); }

	private Color GetA(Color c, float val)
	{ return new Color(c.r, c.g, c.b, val); }

}
