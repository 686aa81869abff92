/*
 * Switch box that reacts to the player's centre-screen ray: while aimed at, it shows a prompt
 * text, and pressing Space turns on its light objects, plays its audio and latches onceHit. Start
 * subscribes to the PlayerRayReciever events and hides the text and lights; OnceHitted lets other
 * scripts poll whether it has ever been switched on.
 */
using UnityEngine;

public class RecierverTestBox : MonoBehaviour
{
    public GameObject[] lightObjects;
    public GameObject text;

    //中にライトが入っているから
    PlayerRayReciever reciever;
    AudioSource audio;
    bool isHit = false;
    bool onceHit = false;

    // Use this for initialization
    void Start()
    {

        reciever = GetComponent<PlayerRayReciever>();
        reciever.StartEvent += StartEvent;
        reciever.EndEvent += EndEvent;
        text.active = false;
        SetLightInActive();
        audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isHit)
        {
            // Space can be pressed repeatedly while aimed, replaying the sound each time, and
            // nothing here turns the lights back off.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                SetLightActive();
                onceHit = true;
                audio.Play();
            }
        }
    }

    void StartEvent()
    {
        isHit = true;
        text.active = true;
    }
    void EndEvent()
    {
        isHit = false;
        text.active = false;
    }

    void SetLightActive()
    {

        for (int i = 0; i < lightObjects.Length; i++)
        {
            lightObjects[i].SetActive(true);
        }

    }
    void SetLightInActive()
    {

        for (int i = 0; i < lightObjects.Length; i++)
        {
            lightObjects[i].SetActive(false);
        }

    }

    public bool OnceHitted()
    {
        return onceHit;
    }

}
