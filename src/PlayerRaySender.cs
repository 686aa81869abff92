/*
 * Each physics step casts a ray from the screen centre of the main camera, keeps the
 * PlayerRayReciever components hit within their own recieveDistance, and compares that set with
 * the previous step's. Newly hit receivers get CallStart, every current one gets CallUpdate, and
 * those no longer hit get CallEnd, in that order. The nested Detecter holds the previous set and
 * computes the entered and left lists by GameObject identity.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerRaySender : MonoBehaviour
{

    Detecter<PlayerRayReciever> detecter = new Detecter<PlayerRayReciever>();

    void FixedUpdate()
    {
        int width = Screen.width / 2;
        int height = Screen.height / 2;

        //画面中央からRayを発射する
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(width, height, Input.mousePosition.z));

        // Hits come nearest first, so start and update calls follow distance order.
        List<RaycastHit> list = RaycastManager.GetHitObjets(ray);
        List<PlayerRayReciever> raySendList = new List<PlayerRayReciever>();
        foreach (var r in list)
        {
            var co = r.collider.gameObject;
            var a = co.GetComponent<PlayerRayReciever>();
            // The distance filter is per receiver, e.g. one with recieveDistance 4 hit at 5 units
            // counts as not hit and may receive CallEnd.
            if (a != null && a.recieveDistance >= r.distance)
            {
                raySendList.Add(a);
            }
        }

        // Must run before the start and end lists are read, since each Update call rebuilds them.
        detecter.Update(raySendList);

        //新たに当たった時
        foreach (var a in detecter.GetStartObject())
        {
            a.CallStart();
        }
        //updateした時は常に呼ぶ
        foreach (var a in raySendList)
        {
            a.CallUpdate();
        }

        //外れた時
        foreach (var a in detecter.GetEndObject())
        {
            a.CallEnd();
        }
    }

    class Detecter<T> where T : MonoBehaviour
    {

        List<T> prevObject = new List<T>();
        List<T> startObject = new List<T>();
        List<T> endObject = new List<T>();


        /// <summary>
        /// Duplicates are not collapsed, e.g. two hit colliders on one receiver's GameObject put it
        /// twice into startObject.
        /// </summary>
        public void Update(List<T> currentObject)
        {
            startObject.Clear();
            endObject.Clear();


            foreach (var co in currentObject)
            {
                if (IsContain(prevObject, co) == false){
                    startObject.Add(co);
                }
            }
            foreach (var a in prevObject)
            {
                if (IsContain(currentObject,a) == false)
                {
                    endObject.Add(a);
                }
            }

            prevObject.Clear();
            // Copies the caller's list instead of keeping it, so the next step compares against
            // this step's contents.
            prevObject.AddRange(currentObject);
        }

        public List<T> GetStartObject()
        {
            return startObject;
        }
        public List<T> GetEndObject()
        {
            return endObject;
        }

        bool IsContain(List<T> all, T data)
        {
            foreach (var co in all)
            {
                // Compares GameObjects rather than component references.
                if (co.gameObject == data.gameObject){
                    return true;
                }
            }
            return false;
        }
    }
}
