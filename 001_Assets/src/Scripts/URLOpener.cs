using UnityEngine;

public class URLOpener : MonoBehaviour {

	[SerializeField]
	private string URL;
    [SerializeField]
    private string URL_IOS;
    [SerializeField]
    private string URL_ANDROID;

    public void OpenURL()
    {
        string url = URL;
#if UNITY_IOS
        if (!string.IsNullOrEmpty(URL_IOS))
        {
            url = URL_IOS;
        }
#else
        if (!string.IsNullOrEmpty(URL_ANDROID))
        {
            url = URL_ANDROID;
        }
#endif

        Debug.LogFormat("Opening URL {0}", url);
        Application.OpenURL(url);
	}


    public void SetUrl(string url)
    {
        URL_ANDROID = url;
    }

}
