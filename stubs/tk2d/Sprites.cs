// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dClippedSprite), their collection and definition, and tk2dAnimationAdapter: they keep the sprite name, colour, scale and clip rect; nothing is drawn.
using UnityEngine;

// The sprite collection a sprite takes its art from; here only a named holder.
public class tk2dSpriteCollectionData : MonoBehaviour
{
}

// The sprite a tk2d sprite shows; only its name is kept.
public class tk2dSpriteDefinition
{
	public string name = "";
}

// The mesh size lives in the MeshRenderer's Size (local units, sprite scale included), so the renderer's bounds and GetBounds agree.
[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor
	{
		LowerLeft, LowerCenter, LowerRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		UpperLeft, UpperCenter, UpperRight
	}

	[SerializeField] tk2dSpriteCollectionData m_Collection;
	[SerializeField] string m_SpriteName = "";
	[SerializeField] Color m_Color = Color.white;
	[SerializeField] Vector3 m_Scale = Vector3.one;

	public tk2dSpriteCollectionData Collection
	{
		get => m_Collection;
		set => m_Collection = value;
	}

	/// <summary>
	/// Each read builds a new definition holding only the name, whereas tk2d returns the
	/// collection's shared definition object.
	/// </summary>
	public tk2dSpriteDefinition CurrentSprite => new tk2dSpriteDefinition { name = m_SpriteName };

	public Color color
	{
		get => m_Color;
		set => m_Color = value;
	}

	public Vector3 scale
	{
		get => m_Scale;
		set
		{
			var r = GetComponent<Renderer>();
			if (r != null)
			{
				var size = r.Size;
				r.Size = new Vector3(Rescale(size.x, m_Scale.x, value.x), Rescale(size.y, m_Scale.y, value.y), Rescale(size.z, m_Scale.z, value.z));
			}
			m_Scale = value;
		}
	}

	static float Rescale(float size, float from, float to) => from == 0f ? to : size / from * to;

	public void SetSprite(string spriteName)
	{
		m_SpriteName = spriteName ?? "";
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		m_Collection = newCollection;
		SetSprite(spriteName);
	}

	// Local-space bounds of the sprite's mesh, centred on its pivot.
	public Bounds GetBounds()
	{
		var r = GetComponent<Renderer>();
		return new Bounds(Vector3.zero, r != null ? r.Size : m_Scale);
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Rect m_ClipRect = new Rect(0f, 0f, 1f, 1f);

	// The shown part of the sprite, in 0..1 of its width and height.
	public Rect ClipRect
	{
		get => m_ClipRect;
		set => m_ClipRect = value;
	}
}

// Pushes MyColor onto the sprite and text mesh of its object whenever it changes (as an animation would drive it).
public class tk2dAnimationAdapter : MonoBehaviour
{
	public Color MyColor = Color.white;
	Color m_Applied;

	void Awake()
	{
		m_Applied = MyColor;
	}

	void LateUpdate()
	{
		if (MyColor == m_Applied) return;
		m_Applied = MyColor;
		var sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null) sprite.color = MyColor;
		var text = GetComponent<tk2dTextMesh>();
		if (text != null) text.color = MyColor;
	}
}
