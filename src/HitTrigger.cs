/*
 * Trigger-volume version of contact tracking: each collider inside this trigger is listed once,
 * with an enter count so it leaves the list only after matching exits bring the count to zero.
 * HitCollider returns the first collider still inside and throws when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitTrigger : MonoBehaviour
{

    public bool IsHit
    {
        get { return (hitList.Count == 0) ? false : true; }
    }
    public Collider HitCollider
    {
        get { return HitColliders[0]; }
    }
    public List<Collider> HitColliders
    {
        get { return hitList; }
    }
    Dictionary<Collider, int> counter = new Dictionary<Collider, int>();
    List<Collider> hitList = new List<Collider>();

    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (! counter.ContainsKey(other)) { hitList.Add(other); counter.Add(other, 0); }
        counter[other]++;
    }

    void OnTriggerExit(Collider other)
    {
        counter[other]--;

        if (counter[other] == 0)
        {
            counter.Remove(other);
            hitList.Remove(other);
        }
    }
}
