/*
 * For each physics step a collider stays in this trigger, tells any PlayerBeamReciever on it that
 * this object's collider is beaming it.
 */
using UnityEngine;

public class PlayerBeam : MonoBehaviour
{

    Collider myCollider;

    // Use this for initialization
    void Start()
    {
        myCollider = GetComponent<Collider>();
    }

    void OnTriggerStay(Collider collider)
    {
        //RecieverクラスがもつColliderかどうか判別 
        var reciever = collider.GetComponent<PlayerBeamReciever>();
        if (reciever != null)
        {
            reciever.SetPlayerBeam(myCollider);
        }
    }
}
