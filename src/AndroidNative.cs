/*
 * Calls into Android from Unity through JNI. CallStatic runs a static method of the native popup
 * bridge class on the Android UI thread. The two Redirect methods are thin wrappers that name
 * which bridge method to run with one string argument. CallSocialShare builds a plain-text share
 * intent itself and opens the system chooser from the current Unity activity.
 */
using System;
using UnityEngine;

public class AndroidNative
{
    public static void CallStatic(string methodName, params object[] args)
    {
        try
        {
            string classPath = "com.tag.nativepopup.PopupManager";
            AndroidJavaObject bridge = new AndroidJavaObject(classPath, new object[0]);

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

            // The bridge method is posted to the activity's UI thread, so it runs after this
            // method returns; the catch below covers only building the call, not the call itself.
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                bridge.CallStatic(methodName, args);
            }));
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
        }
    }

    public static void RedirectToAppStoreRatingPage(string appLink)
    {
        CallStatic("OpenAppRatingPage", appLink);
    }

    public static void RedirectToWebPage(string urlString)
    {
        CallStatic("OpenWebPage", urlString);
    }

    /// <summary>
    /// Unlike CallStatic this has no try/catch, so a JNI error reaches the caller; the Intent
    /// setters return the intent, which is why the Call&lt;AndroidJavaObject&gt; form is used.
    /// </summary>
    public static void CallSocialShare(string shareText, string subject)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", jChooser);
    }
}
