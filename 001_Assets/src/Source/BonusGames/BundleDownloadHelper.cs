/*
 * Keeps this object alive across scene loads by flagging it in Awake.
 */
using UnityEngine;

public class BundleDownloadHelper : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
#pragma warning disable 618 // warning about obsoleted code, it says, just keep using it
        DontDestroyOnLoad(gameObject);
#pragma warning restore 618
	}
}
