// Stand-in for the Google Play billing plug-in and its event listener. Every purchase is answered
// unpaid: the listener hands the failure on, through SendMessage("onPurchaseFailed", product), to
// the game's receiver on the listener's own object. Nothing here answers paid.
using System;
using UnityEngine;

public static class GoogleIAB
{
    public static event Action<string> purchaseFailedEvent;

    public static void enableLogging(bool enable) { }
    public static void init(string publicKey) { Debug.Log("[GoogleIAB] init"); }
    public static void unbindService() { Debug.Log("[GoogleIAB] unbindService"); }
    public static void purchaseProduct(string productId)
    {
        Debug.Log("[GoogleIAB] purchaseProduct " + productId + ": not paid");
        if (purchaseFailedEvent != null) purchaseFailedEvent(productId);
    }
}

public class GoogleIABEventListener : MonoBehaviour
{
    /// <summary>True while a failed purchase is being handed on.</summary>
    public static bool isFailed;
    /// <summary>Purchases are never restored here.</summary>
    public static bool isRestored;

    void OnEnable() { GoogleIAB.purchaseFailedEvent += purchaseFailed; }
    void OnDisable() { GoogleIAB.purchaseFailedEvent -= purchaseFailed; }

    void purchaseFailed(string productId)
    {
        isFailed = true;
        gameObject.SendMessage("onPurchaseFailed", productId, SendMessageOptions.DontRequireReceiver);
        isFailed = false;
    }
}
