/*
 * Sets, reads and colors text on either a tk2dTextMesh or a Unity TextMesh on the same GameObject,
 * using the tk2d one when both exist. Attach looks the components up on first use, and every
 * public method calls it first. SetText also passes the text and the recolor flag on to an
 * optional dropShadow container.
 */
using UnityEngine;

public class TextContainer : MonoBehaviour
{
    public bool localize = true;

    public TextContainer dropShadow;
    public bool recolorDropShadow;

    tk2dTextMesh tkMesh;
    TextMesh regularMesh;

    private void Awake()
    {
        if (localize)
        {
            // When the mesh already holds this text it is left as is, so this mainly passes the
            // existing text and recolor flag on to dropShadow.
            SetText(GetText());
        }
    }

    void Attach()
    {
        // The lookup runs again only while neither component has been found.
        if (tkMesh == null && regularMesh == null)
        {
            tkMesh = this.GetComponent<tk2dTextMesh>();
            regularMesh = this.GetComponent<TextMesh>();
        }
    }

    private void Update()
    {
    }

    public void SetText(string text)
    {
        Attach();

        if (tkMesh != null)
        {
            if (tkMesh.text != text)
            {
                // Capacity grows to the text length before the text is assigned so no characters
                // are cut off; it never shrinks.
                if (tkMesh.maxChars < text.Length)
                {
                    tkMesh.maxChars = text.Length;
                }

                tkMesh.text = text;
                // tk2d meshes need Commit to rebuild after a text or color change; TextMesh does
                // not.
                tkMesh.Commit();
            }
        }
        else if (regularMesh != null)
        {
            if (regularMesh.text != text)
            {
                regularMesh.text = text;
            }
        }
        else
        {
            Debug.LogError("TextContainer: Missing Text field");
        }

        if (dropShadow != null)
        {
            dropShadow.SetText(text);
            dropShadow.SetRecolorable(recolorDropShadow);
        }
    }

    public void SetRecolorable(bool recolorable)
    {
        Attach();

        // Only tk2d meshes have this flag; with a plain TextMesh the call does nothing.
        if (tkMesh != null)
        {
            tkMesh.recolorable = recolorable;
        }
    }

    public void SetColor(Color color)
    {
        Attach();

        if (tkMesh != null)
        {
            if (tkMesh.color != color)
            {
                tkMesh.color = color;
                tkMesh.Commit();
            }
        }
        else if (regularMesh != null)
        {
            if (regularMesh.color != color)
            {
                regularMesh.color = color;
            }
        }
    }

    public string GetText()
    {
        Attach();

        if (tkMesh != null)
        {
            return tkMesh.text;
        }
        else if (regularMesh != null)
        {
            return regularMesh.text;
        }

        return string.Empty;
    }
}
