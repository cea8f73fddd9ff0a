/*
 * Gives the Android Java interop handles the game uses: the current Unity activity, read as a
 * static field of the Unity player class, and the authentication and purchase plugin classes.
 */
using UnityEngine;

/// <summary>
/// Android の Java クラス取得
/// </summary>
public static class AndroidJavaUtil
{
    /// <summary>Unity のアクティビティ</summary>
    public static AndroidJavaObject CurrentActivity()
    {
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Each call builds a new class handle; nothing is cached.
        return player.GetStatic<AndroidJavaObject>("currentActivity");
    }

    /// <summary>Link 認証プラグイン</summary>
    public static AndroidJavaClass LinkAuth()
    {
        return new AndroidJavaClass("com.aiming.link.auth.unity.LinkAuthPlugin");
    }

    /// <summary>Link 課金プラグイン</summary>
    public static AndroidJavaClass LinkPurchase()
    {
        return new AndroidJavaClass("com.aiming.link.purchase.unity.LinkPurchasePlugin");
    }
}
