/*
 * Static helper that returns every hit along a ray, sorted nearest first, by copying the result of
 * Physics.RaycastAll and ordering it alongside a parallel distance list.
 */
using UnityEngine;
using System.Collections.Generic;

//レイキャスト呼ぶたびにソートするためクラスにしておく
public class RaycastManager : MonoBehaviour
{
    //近い順に返す
    public static List<RaycastHit> GetHitObjets(Ray ray)
    {
        List<RaycastHit> hitList = new List<RaycastHit>();
        List<float> distList = new List<float>();

        RaycastHit[] hitAll = Physics.RaycastAll(ray);

        foreach (var hit in hitAll)
        {
            hitList.Add(hit);
            distList.Add(hit.distance);
        }

        //ソート
        for (int i = 0; i < hitList.Count; i++)
        {
            // Swaps element i with each earlier, farther hit, which inserts it into the sorted
            // prefix; distances 3,1,2 become 1,3,2 and then 1,2,3.
            for (int j = 0; j < i; j++)
            {
                if (distList[i] < distList[j])
                {
                    var hit = hitList[i];
                    hitList[i] = hitList[j];
                    hitList[j] = hit;

                    var dist = distList[i];
                    distList[i] = distList[j];
                    distList[j] = dist;
                }
            }
        }

        return hitList;
    }
}
