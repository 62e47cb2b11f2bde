/*
 * On Awake, writes the bundle version, formatted through formatString, into the TextContainer that
 * GetOuterOfType finds.
 */
using UnityEngine;

[RequireComponent(typeof(TextContainer))]
public class VersionNumber : MonoBehaviour
{
    [SerializeField]
    private string formatString = "{0}";

    private void Awake()
    {
        TextContainer parentText = this.transform.GetOuterOfType<TextContainer>();
        if (parentText != null)
        {
            parentText.SetText(string.Format(formatString, CurrentBundleVersion.version));
        }
    }
}
