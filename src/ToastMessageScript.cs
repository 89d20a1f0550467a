using UnityEngine;

public class ToastMessageScript : MonoBehaviour
{
    /// <summary>
    /// Shows an Android toast with the message. The toast is made on the activity's UI thread.
    /// </summary>
    public void showToastOnUiThread(string message)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
            AndroidJavaObject toast = toastClass.CallStatic<AndroidJavaObject>("makeText", activity, message, toastClass.GetStatic<int>("LENGTH_SHORT"));
            toast.Call("show");
        }));
    }
}
