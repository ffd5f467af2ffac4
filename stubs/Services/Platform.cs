// Stand-ins for the Android screen plug-in (LightsOutMode), the social posting plug-in
// (SocialNetworkManager, ResultLogger) and the P31Soil utility namespace: calls are logged and do
// nothing else.
using System.Collections;
using UnityEngine;

namespace P31Soil
{
    /// <summary>Marks the namespace the scripts import; none of its members are called.</summary>
    public static class Soil { }
}

public static class LightsOutMode
{
    public static void Dim() { }
    /// <summary>Dims the system bars again a frame later.</summary>
    public static IEnumerator wait()
    {
        yield return null;
        Dim();
    }
}

public static class ResultLogger
{
    public static void logObject(object result) { Debug.Log("[Result] " + result); }
}

public static class SocialNetworkManager
{
    public static void Init() { Debug.Log("[Social] Init"); }
    public static void PostTwitterMessage(string language, string message) { Debug.Log("[Social] Twitter " + message); }
    public static void PostFacebookMessage(string language, string message) { Debug.Log("[Social] Facebook " + message); }
    public static void BackButtonClicked() { Debug.Log("[Social] Back"); }
    public static void SwitchButtonClicked() { Debug.Log("[Social] Switch user"); }
    public static void AcceptButtonClicked() { Debug.Log("[Social] Accept"); }
    public static void SkipButtonClicked() { Debug.Log("[Social] Skip"); }
}
