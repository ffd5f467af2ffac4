/*
 * Forwards this object's trigger entries to target as its own OnTriggerEnter message.
 */
using UnityEngine;

public class TriggerSender : MonoBehaviour {

    public GameObject target = null;

    void OnTriggerEnter(Collider other)
    {
        if(target)
        {
            target.SendMessage("OnTriggerEnter", other);
        }
    }
}
