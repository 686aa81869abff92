/*
 * Drives a character through a sequence: Start disables its Friend follower, StartAnimation sets
 * the Yorokobi flag, EndAnimation swaps to the walk controller and arms walking, and EndWalkStart
 * disarms walking while re-enabling Friend.
 */
using UnityEngine;

public class MiyamoriMain : MonoBehaviour
{

    public RuntimeAnimatorController walkAnimator;

    Friend friend;
    Animator anim;

    void Start()
    {

        friend = GetComponent<Friend>();
        friend.enabled = false;
        anim = GetComponent<Animator>();
    }

    void Update()
    {
    }

    public void StartAnimation()
    {
        anim.SetBool("Yorokobi", true);
    }
    public void EndAnimation()
    {
        anim.runtimeAnimatorController = walkAnimator;
        friend.StartWalkMode();
    }
    public void EndWalkStart()
    {
        friend.EndWalkMode();
        friend.enabled = true;
    }
}
