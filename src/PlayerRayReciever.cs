/*
 * Lets other scripts subscribe to ray events: PlayerRaySender calls CallStart, CallUpdate and
 * CallEnd, each invoking its delegate only when one is set. recieveDistance is the farthest hit
 * distance the sender accepts.
 */
using UnityEngine;

//レイを当てるとイベントを発生させるスクリプト
public class PlayerRayReciever : MonoBehaviour
{

    public System.Action StartEvent;
    public System.Action EndEvent;
    public System.Action UpdateEvent;

    public float recieveDistance = 4;

    public void CallStart(){
        if (StartEvent != null) {
            StartEvent();
        }
    }

    public void CallEnd()
    {
        if (EndEvent != null)
        {
            EndEvent();
        }
    }

    public void CallUpdate()
    {
        if (UpdateEvent != null)
        {
            UpdateEvent();
        }
    }
}
