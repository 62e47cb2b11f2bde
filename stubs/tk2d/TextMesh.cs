// Stand-in for 2D Toolkit's tk2dTextMesh: keeps the text, colour and character limit; Commit() has no mesh to rebuild.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string m_Text = "";
	[SerializeField] Color m_Color = Color.white;
	[SerializeField] int m_MaxChars = 16;
	[SerializeField] bool m_Recolorable = true;

	public string text
	{
		get => m_Text;
		set => m_Text = value ?? "";
	}

	public Color color
	{
		get => m_Color;
		set => m_Color = value;
	}

	public int maxChars
	{
		get => m_MaxChars;
		set => m_MaxChars = value;
	}

	// Whether colour changes over a whole hierarchy (ColorContainer, Fader) reach this text.
	public bool recolorable
	{
		get => m_Recolorable;
		set => m_Recolorable = value;
	}

	public void Commit()
	{
	}
}
