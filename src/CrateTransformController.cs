/*
 * Teleports the player to TargetPos when they step on, climb onto or climb down from this crate.
 * Each of the three messages starts its own StartTransform coroutine with the level's player, and
 * nothing here stops a second one from starting while the first is still running. For the roughly
 * 2.1 s sequence, player input and undo recording are off and InGameData.isTraveling is set. All
 * three are restored at the end.
 */
using UnityEngine;
using System.Collections;

public class CrateTransformController : MonoBehaviour {

    /// <summary>
    /// Destination crate position; the player lands one unit above it.
    /// </summary>
    public Vector3 TargetPos { get; set; }

    // Use this for initialization
    void Start()
    {
    }

    void OnPlayerFootOn()
    {
        GameObject player = LevelManager.GetInstance().player;
        StartCoroutine(StartTransform(player));
    }

    void OnPlayerClimbUp()
    {
        GameObject player = LevelManager.GetInstance().player;
        StartCoroutine(StartTransform(player));
    }

    void OnPlayerClimbDown()
    {
        GameObject player = LevelManager.GetInstance().player;
        StartCoroutine(StartTransform(player));
    }

    IEnumerator StartTransform(GameObject player)
    {      
        player.GetComponent<PlayerController>().EnableInput = false;
        UndoManager.instance.Enable = false;

        yield return new WaitForSeconds(0.3f);

        InGameData.instance.isTraveling = true;

        player.GetComponent<PlayerEffectController>().PlayTransformIn();
        player.SendMessage("PlayerStartTransportIn", SendMessageOptions.DontRequireReceiver);
        // Every portal sound plays at this crate's position, not at the destination.
        SoundManager.instance.PlayPortalIn(transform.position);

        yield return new WaitForSeconds(0.5f);
        SoundManager.instance.PlayPortal(transform.position);
        player.transform.position = TargetPos + Vector3.up;

        // Looks straight down from the new position for a crate and tells it the player arrived;
        // if there is none, it only logs.
        Transform downCrate = RayHitChecker.GetAroundCrate(player.transform.position, Vector3.down);
        if (downCrate)
        {
            downCrate.SendMessage("OnPlayerTeleportOn", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.Log("Teleport End And not crate in following!");
        }

        yield return new WaitForSeconds(0.5f);

        player.GetComponent<PlayerEffectController>().PlayTransformOut();
        player.SendMessage("PlayerStartTransportOut", SendMessageOptions.DontRequireReceiver);
        SoundManager.instance.PlayPortalOut(transform.position);

        yield return new WaitForSeconds(0.8f);

        InGameData.instance.isTraveling = false;
        player.GetComponent<PlayerController>().EnableInput = true;
        UndoManager.instance.Enable = true;
    }
}
