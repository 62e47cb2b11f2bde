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
        if (!string.IsNullOrEmpty(URL_ANDROID))
        {
            URL = URL_ANDROID;
        }

        Debug.LogFormat("Opening URL {0}", URL);
        Application.OpenURL(URL);
	}


    public void SetUrl(string url)
    {
        URL_ANDROID = url;
    }

}
