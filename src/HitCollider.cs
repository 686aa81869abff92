/*
 * Tracks which colliders are in physical contact with this object's collider, keeping one
 * Collision per touching collider. A per-collider count balances repeated enter and exit calls, so
 * an entry is dropped only when its count returns to zero, and Update prunes entries whose
 * collider has been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 当たり判定を取りたいモデルに付ける
/// これは Collider にしてください
/// </summary>
public class HitCollider : MonoBehaviour
{

    public bool IsHit
    {
        get { return (hitList.Count == 0) ? false : true; }
    }
    public Collision HitCollision
    {
        // Returns the first recorded contact and throws when nothing is touching, so check IsHit
        // first.
        get { return HitCollisions[0]; }
    }
    public List<Collision> HitCollisions
    {
        get { return hitList; }
    }

    Dictionary<Collider, int> counter = new Dictionary<Collider, int>();
    List<Collision> hitList = new List<Collision>();

    void Update()
    {
        for (int i = 0; i < hitList.Count; i++){ 
            // A destroyed Unity object compares equal to null; i-- keeps the index on the element
            // shifted into the removed slot.
            if(hitList[i].collider == null){
                hitList.RemoveAt(i);
                i--;
            }
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (!counter.ContainsKey(other.collider)) { hitList.Add(other);  counter.Add(other.collider, 0); }
        counter[other.collider]++;
    }

    void OnCollisionExit(Collision other)
    {
        counter[other.collider]--;

        if (counter[other.collider] == 0)
        {
            counter.Remove(other.collider);

            for (int i = 0; i < hitList.Count; i++)
            {
                if (hitList[i].collider == other.collider)
                {
                    hitList.RemoveAt(i);
                    i--;
                }
            }
        }
    }

}
