/*
 * After StartTalk, steps through scripted lines on each Space press and draws the current speaker
 * and line with OnGUI. Entries starting with '#' set the speaker name and are skipped, and IsEnd
 * becomes true once the index passes the last entry.
 */
using UnityEngine;

public class Talk : MonoBehaviour
{

    public string[] talks;
    string nowTalker = "";
    string nextText = "";
    int talkCount = 0;
    bool started = false;
    int startFrame;

    void Update()
    {
        //スタートしていたら
        if (started)
        {
            // A Space press on the frame the talk started does not advance it.
            if (Input.GetKeyDown(KeyCode.Space) && Time.frameCount != startFrame)
            {
                talkCount++;
            }
            // Consumes consecutive '#' entries, e.g. '#A' sets nowTalker to 'A'; an empty entry
            // stops the loop and is shown as a line.
            while(talkCount < talks.Length){
                string t = talks[talkCount];
                if(t.Length == 0 || t[0] != '#'){
                    break;
                }
                nowTalker = t.Substring(1);
                talkCount++;
            }
            
            if(talkCount < talks.Length){
                nextText = talks[talkCount];
            }
        }
    }

    public void StartTalk(){
        started = true;
        startFrame = Time.frameCount;
    }

    public bool IsEnd()
    {
        return talks.Length <= talkCount;
    }
    void OnGUI()
    {


        if (started && !IsEnd())
        {
            GUI.Label(new Rect(100, Screen.height - 50, 100, 100), nowTalker);
            GUI.Label(new Rect(100, Screen.height - 30, 100, 100), nextText);
        }
    }


}
