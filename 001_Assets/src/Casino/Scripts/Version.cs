/*
 * Two components write a version label into their TextMeshPro text at start: the world-space one
 * uses CurrentBundleVersion.version and the UI one uses Application.version.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshPro))]
public class VersionTMP : MonoBehaviour
{
    void Start()
    {
        GetComponent<TextMeshPro>().SetText(string.Format("Version {0}", CurrentBundleVersion.version));
    }
}

[RequireComponent(typeof(TextMeshProUGUI))]
public class VersionTMPUGUI : MonoBehaviour
{
    void Start()
    {
        GetComponent<TextMeshProUGUI>().SetText(string.Format("Version {0}", Application.version));
    }
}
