using UnityEngine;

public class ImmersiveMode : MonoBehaviour
{
    private bool immersiveMode = false;

    /// <summary>
    /// Bit flags with Android's View.SYSTEM_UI_FLAG values, combined with bitwise OR.
    /// </summary>
    private const int SYSTEM_UI_FLAG_IMMERSIVE = 2048;
    private const int SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 4096;
    // Hide the nav bar
    private const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 2;
    // Hide the status bar
    private const int SYSTEM_UI_FLAG_FULLSCREEN = 4;
    private const int SYSTEM_UI_FLAG_LAYOUT_STABLE = 256;     
    // Draw screen under the nav bar.
    private const int SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 512;
    // Draw screen under the status bar.
    private const int SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 1024; 

    private AndroidJavaObject decorView; 

    public void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Check Android operating system version
            if (new AndroidJavaClass("android.os.Build$VERSION").GetStatic<int>("SDK_INT") >= 19)
            {
                // Yes - This is an operating system that supports immersive mode.
                immersiveMode = true;
            }//if
        }

        // decorView is only obtained here; on every other platform or version it stays null, so
        // TurnImmersiveModeOn must not be called then.
        if (immersiveMode)
        {
            // Create an instance of the current Android Activity
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            // Create an instance of the Android Window
            AndroidJavaObject window = currentActivity.Call<AndroidJavaObject>("getWindow");

            // Get a reference to the Window's content view
            decorView = window.Call<AndroidJavaObject>("getDecorView");

            TurnImmersiveModeOn();
        }//if 
    }

    void Start()
    {
    }

    /// <summary>
    /// Android can show the bars again while the app is in the background, so the flags are
    /// reapplied whenever focus returns.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus && immersiveMode)
        {
            TurnImmersiveModeOn();
        }  
    }

    public void TurnImmersiveModeOn()
    {
        // Sticky immersive hides both bars; a swipe shows them briefly, then they hide again.
        decorView.Call("setSystemUiVisibility", 0
                                           | SYSTEM_UI_FLAG_IMMERSIVE_STICKY
                                           | SYSTEM_UI_FLAG_FULLSCREEN
                                           | SYSTEM_UI_FLAG_HIDE_NAVIGATION);
    }

    private void TurnImmersiveModeOff()
    {
        decorView.Call("setSystemUiVisibility", 0
                                                | SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN
                                                | SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION
                                                | SYSTEM_UI_FLAG_LAYOUT_STABLE);
    }

    void OnDestroy()
    {
        // decorView exists only when immersive mode was enabled in Awake.
        if (immersiveMode)
        {
            decorView.Dispose();
        }
    }

}
