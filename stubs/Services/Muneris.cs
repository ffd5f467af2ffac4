// Stand-in for the Muneris ads and analytics service and its ChartBoost plug-in: every call is
// logged and does nothing else. The remote cargo values come from the settings GAME_CARGO_CHARTBOOST,
// GAME_CARGO_DW and GAME_CARGO_AC (0 when unset).
using System;
using UnityEngine;

public enum AdAlignment { TopCenter, BottomCenter }

public interface AdListener
{
    void OnBannerClosed();
    void OnBannerFailed(string error);
    void OnBannerLoaded();
}

public static class Muneris
{
    static int Cargo(string name)
    {
        int v;
        return int.TryParse(Environment.GetEnvironmentVariable("GAME_CARGO_" + name), out v) ? v : 0;
    }

    public static void LoadAds(string zone, AdListener listener, AdAlignment alignment)
    {
        Debug.Log("[Muneris] LoadAds " + zone + " " + alignment);
        listener.OnBannerLoaded();
    }
    public static void CloseAds() { Debug.Log("[Muneris] CloseAds"); }
    public static void CompleteAction(string action) { Debug.Log("[Muneris] CompleteAction " + action); }
    public static void LogEvent(string name) { Debug.Log("[Muneris] LogEvent " + name); }
    public static void ShowMoreApps() { Debug.Log("[Muneris] ShowMoreApps"); }
    public static int getCargoChartboost() { return Cargo("CHARTBOOST"); }
    public static int getCargoDW() { return Cargo("DW"); }
    public static int getCargoAC() { return Cargo("AC"); }
}

public static class ChartBoostAndroid
{
    public static void init(string appId, string appSignature) { Debug.Log("[ChartBoost] init"); }
    public static void onStart() { Debug.Log("[ChartBoost] onStart"); }
    public static void cacheInterstitial(string location) { Debug.Log("[ChartBoost] cacheInterstitial"); }
    public static void showInterstitial(string location) { Debug.Log("[ChartBoost] showInterstitial"); }
}
