/*
 * Forwards Android activity lifecycle callbacks to static Java methods. Resume and pause go to the
 * auth class, activity results go to purchase and then auth, and restart, start and stop do
 * nothing.
 */
using UnityEngine;

public class AndroidActivityListener : AndroidJavaProxy
{
    public AndroidActivityListener() : base("com.aiming.unity.CustomUnityPlayerActivityListener") { }



    public void onResume()
    {
        AndroidJavaUtil.LinkAuth().CallStatic("onResume", AndroidJavaUtil.CurrentActivity());
    }

    public void onPause()
    {
        AndroidJavaUtil.LinkAuth().CallStatic("onPause", AndroidJavaUtil.CurrentActivity());
    }

    public void onRestart()
    {
    }

    public void onStart()
    {
    }

    public void onStop()
    {
    }

    public void onActivityResult(int requestCode, int resultCode, AndroidJavaObject data)
    {
        // The purchase handler sees the result first. If it returns true, the result is treated as
        // consumed and the auth handler is not called.
        if (AndroidJavaUtil.LinkPurchase().CallStatic<bool>("onActivityResult", AndroidJavaUtil.CurrentActivity(), requestCode, resultCode, data))
        {
            return;
        }
        AndroidJavaUtil.LinkAuth().CallStatic("onActivityResult", AndroidJavaUtil.CurrentActivity(), requestCode, resultCode, data);
    }
}
