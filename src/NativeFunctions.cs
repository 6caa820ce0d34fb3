using UnityEngine;

/// <summary>
/// The phone's own features the game calls. Share opens the system share sheet with a text through
/// an Android send intent; with no phone present, the engine stand-in records the calls.
/// </summary>
public class NativeFunctions
{
    private static NativeFunctions _instance;

    public static NativeFunctions instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NativeFunctions();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Shares body (with subject, for mail apps) as mimeType through the chooser titled chooserTitle.
    /// filePath names a file to attach; the game shares text only and passes null.
    /// </summary>
    public void Share(string body, string subject, string filePath, string mimeType, string chooserTitle)
    {
        Debug.Log("Share: " + subject + " / " + body);
        using (AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent"))
        using (AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent"))
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
            intent.Call<AndroidJavaObject>("setType", mimeType);
            intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.SUBJECT", subject);
            intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", body);
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, chooserTitle);
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("startActivity", chooser);
        }
    }
}
