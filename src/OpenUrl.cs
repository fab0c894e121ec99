using UnityEngine;

public class OpenUrl : MonoBehaviour
{
    // Attach your url to this var
    // If android - android url
    public string andoidURL;
    // If ios - ios url
    public string iosURL;

    /// <summary>
    /// NGUI calls this on click, and it opens iosURL on iOS, else andoidURL.
    /// </summary>
    void OnClick()
    {
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? iosURL : andoidURL);
    }
}
