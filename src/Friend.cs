/*
 * Makes a companion follow a point held at a fixed offset in the player object's right and forward
 * axes, moving it by setting Rigidbody velocity on the ground plane. Walking uses hysteresis: it
 * starts when the target is farther than walkStartDistance and stops when closer than
 * walkEndDistance or when the companion moved less than moveDetectThreshold since the last frame.
 * StartWalkMode and EndWalkMode gate the whole update, and the Animator's Speed parameter follows
 * the velocity.
 */
using UnityEngine;


public class Friend : MonoBehaviour
{

    public Vector3 targetPlayerDiff;
    public GameObject playerObject;

    public float walkStartDistance = 3;
    public float walkEndDistance = 1;
    public float speedMax = 3;
    public float moveDetectThreshold = 1.2f;//フレーム毎の移動速度がこの値以下だと止まっているとみなす

    Vector3 prevPosition;//フレーム毎の位置を記録
    bool isWalkStarted = false;
    Rigidbody rigidbody;
    bool isWalkMode = false;
    Animator anim;

    void Start()
    {
        StartWalkMode();
        rigidbody = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (isWalkStarted)
        {
            Vector3 playerRight = playerObject.transform.right * targetPlayerDiff.x;
            Vector3 playerForward = playerObject.transform.forward * targetPlayerDiff.z;
            Vector3 playerTarget = playerObject.transform.position + playerRight + playerForward;
            playerTarget.y = 0;
            Vector3 thisPosition = this.transform.position;
            thisPosition.y = 0;
            Vector3 distance = playerTarget - thisPosition;

            if (isWalkMode)
            {
                if (distance.magnitude < walkEndDistance)
                {
                    isWalkMode = false;
                }
                else
                {
                    // Speed is capped at speedMax but falls with distance, e.g. 2 units away with
                    // speedMax 3 gives speed 2.
                    Vector3 vec = distance / distance.magnitude * Mathf.Min(distance.magnitude, speedMax);
                    rigidbody.velocity = vec;
                }
                //方向
                this.transform.rotation = Quaternion.Euler(0, Mathf.Atan2(distance.z, -distance.x) / Mathf.PI * 180 - 90, 0);

                // prevPosition starts at zero, so on the first walking frame this measures
                // distance from the origin.
                if ((this.transform.position - prevPosition).magnitude < moveDetectThreshold)
                {
                    isWalkMode = false;
                }
            }
            if (!isWalkMode)
            {
                if (distance.magnitude > walkStartDistance)
                {
                    // This check also runs on the frame walking stopped, so a target still beyond
                    // walkStartDistance restarts walking at once.
                    isWalkMode = true;
                }
            }
            anim.SetFloat("Speed", rigidbody.velocity.magnitude);

            // Recorded after the stall test so the next frame measures a single frame's
            // displacement.
            prevPosition = this.transform.position;
        }
    }

    public void StartWalkMode()
    {
        isWalkStarted = true;
    }
    public void EndWalkMode()
    {
        isWalkStarted = false;
    }
}
