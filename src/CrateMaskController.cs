/*
 * Swaps this mask crate for a real crate the first time the player steps on it, climbs onto or off
 * it, or it finishes moving, and lets undo reverse the swap. All four trigger messages share the
 * isPlaying flag, so only the first one starts UnveilMask. DoRecord pushes that same flag for each
 * undo step and DoUndo pops it. The mask is parked far away instead of being destroyed, so undo
 * can return it to the position captured in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrateMaskController : MonoBehaviour, UndoInterface
{
    public UVAnimationController unveilMaskEffect;
    public string realCrate;

    /// <summary>
    /// One boxed bool per recorded undo step, newest on top; it tells DoUndo whether the unveil had
    /// already started at that step.
    /// </summary>
    private Stack mUndoDatas = new Stack();
    private Vector3 mPos;

    private bool isPlaying = false;
    private GameObject realCrateObj;
    private BonusController bonusController;

    void Awake()
    {
    }

    void Start()
    {
        mPos = transform.position;
        bonusController = gameObject.GetComponentInChildren<BonusController>();
        UndoManager.instance.AddObj(this);
    }

    void OnPlayerFootOn()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            StartCoroutine(UnveilMask());
        }
    }

    void OnPlayerClimbUp()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            StartCoroutine(UnveilMask());
        }
    }

    void OnPlayerClimbDown()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            StartCoroutine(UnveilMask());
        }
    }

    void OnCrateMoveEnd()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            StartCoroutine(UnveilMask());
        }
    }

    IEnumerator UnveilMask()
    {
        //Stop Record
        UndoManager.instance.Enable = false;
        // Picking is blocked for the rest of the sequence, and with recording off no undo step can
        // capture the swap halfway through.
        gameObject.GetComponent<CrateAnimation>().CanPick = false;

        yield return new WaitForSeconds(0.3f);
        unveilMaskEffect.Play();
        Vector3 pos = transform.position;
        SoundManager.instance.PlayCrateUnveilMask(pos);

        yield return new WaitForSeconds(0.2f);

        if (realCrateObj != null)
        {
            Debug.Log("UnveilMask Fall realCrateObj!=null");
        }

        // The real crate is only built when none exists. After an undo clears realCrateObj, the
        // next unveil builds a fresh one. A bonus child that is still alive is copied onto it at
        // the same local offset.
        if (realCrateObj == null)
        {
            realCrateObj = LevelManager.GetInstance().CreateCrateWithPrefab(realCrate, transform.position);
            if (bonusController && !bonusController.IsDead)
            {
                GameObject bonusObj = (GameObject)Instantiate(bonusController.gameObject);
                bonusObj.transform.parent = realCrateObj.transform;
                bonusObj.transform.localPosition = bonusController.transform.localPosition;
            }
        }
        
        // A C5 crate has its CrateBoltController switched on right after creation; this expects
        // the prefab to carry that component.
        if (realCrate == "C5")
        {
            CrateBoltController boltController = realCrateObj.gameObject.GetComponent<CrateBoltController>();
            boltController.Enable(true, 0);
        }

        yield return new WaitForSeconds(0.2f);

        // The new crate checks whether it should drop after a further 0.2 s, so the whole sequence
        // takes about 0.7 s.
        if (realCrateObj)
        {
            realCrateObj.SendMessage("checkFallDown", SendMessageOptions.DontRequireReceiver);
        }

        //Move Clone Crate out
        gameObject.transform.position = new Vector3(-1000, -1000, -1000);

        //Reset Mask Color
        Color color = renderer.material.color;
        // Alpha is set back to fully opaque so a mask that undo brings back is drawn solid.
        color.a = 1;
        renderer.material.color = color;

        //Start Record
        UndoManager.instance.Enable = true;
    }

    public void DoRecord()
    {
        mUndoDatas.Push(isPlaying);
    }

    public void DoUndo()
    {
        if (mUndoDatas.Count > 0)
        {
            // Popping false means the step was recorded before the unveil: the mask goes back to
            // mPos, and the real crate is destroyed after 0.1 s and forgotten so a later trigger
            // can unveil again. Popping true keeps the mask parked. With an empty stack nothing
            // happens.
            isPlaying = (bool)mUndoDatas.Pop();
            if (isPlaying)
            {
                gameObject.transform.position = new Vector3(-1000, -1000, -1000);
            }
            else
            {
                gameObject.transform.position = mPos;
                if (realCrateObj)
                {
                    Destroy(realCrateObj, 0.1f);
                    realCrateObj = null;
                }
            }
        }
    }
}
