// Stand-ins for the Android screen plug-in (LightsOutMode), the social posting plug-in
// (SocialNetworkManager, ResultLogger), the P31Soil utility namespace and the game service
// (leaderboards and achievements, GameService): calls are logged and do nothing else, and the game
// service reports ready at start as it does once signed in.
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

/// <summary>The game service's plug-in object: at start it tells the listener object that the
/// service is ready, as the service does once the player is signed in.</summary>
public class GameService : MonoBehaviour
{
    public string listener = "MainMenuController";

    void Start()
    {
        GameObject go = GameObject.Find(listener);
        if (go != null) go.SendMessage("serviceReadyEvent");
    }
}
