/*
 * Shows a caption for time seconds after StartTeropp, measuring from the Time.time recorded at
 * start; OnGUI draws it only while started and not yet past the duration.
 */
using UnityEngine;

public class Teropp : MonoBehaviour
{

    public string text = "HOGEをHOGEHOGE";
    public float time = 1;

    bool isStarted = false;
    float startTime;

    public void StartTeropp(){
        isStarted = true;
        startTime = Time.time;
    }

    public bool isEnd(){
        return Time.time - startTime > time;
    }

    void OnGUI()
    {
        if(isStarted && ! isEnd()){
            GUI.Label(new Rect(50, 100, 200, 200), text);
        }
    }
}
