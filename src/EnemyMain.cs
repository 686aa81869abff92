/*
 * Enemy that stays idle until the player enters a trigger, then walks on the ground plane toward
 * the main camera and kills any PlayerMain touching its kill trigger while it moves. It halts
 * while a player beam hits its own body, or hits a no-entry zone whose beam source lies on the
 * camera side of the enemy.
 */
using UnityEngine;

public class EnemyMain : MonoBehaviour
{
    public float speed = 2;

    public HitTrigger playerHitTirigger;
    public PlayerBeamReciever notEntryReciever;
    public HitTrigger killTrigger;

    Rigidbody rigidbody;
    PlayerBeamReciever bodyReciever;
    bool moveStart = false;

	void Start () {
        rigidbody = GetComponent<Rigidbody>();
        bodyReciever = GetComponent<PlayerBeamReciever>();
	}
	
	void Update () {
        if (moveStart)
        {
			bool isMove = true;
            if (bodyReciever.IsPlayerBeamed)
            {
                isMove = false;
            }
            if (notEntryReciever.IsPlayerBeamed)
            {
                //投げ込んだ物体と、自分が対面していたら
                Vector3 p1 = notEntryReciever.opponentCollider.transform.position;//投げ込んだ奴
                Vector3 p2 = this.transform.position;//こっち
                Vector3 p1p2 = p1 - p2;
                Vector3 p2player = Camera.main.transform.position - this.transform.position;
                // A positive dot product means the beam source sits on the camera's side of this
                // enemy; a source between the enemy and the camera gives a positive value and
                // stops it.
                if (Vector3.Dot(p1p2,p2player) > 0)
                {
                    isMove = false;
                }
            }

            if (isMove)
            {
                DoMove();
                // Kills are only checked on frames where the enemy moves, so a stopped enemy never
                // kills.
                if (killTrigger.IsHit)
                {
                    PlayerMain playerMain = killTrigger.HitCollider.GetComponent<PlayerMain>();
                    if (playerMain != null)
                    {
                        playerMain.Kill();
                    }
                }
            }
            else { 
                DoStop();
            }
        }
        else
        {
            // The |= latch keeps movement enabled after the player leaves the start trigger.
            moveStart |= playerHitTirigger.IsHit;
        }
	}

    void DoStop()
    {
        rigidbody.velocity = new Vector3(0,0,0);
    }
    void DoMove()
    {
        Vector3 dist = Camera.main.transform.position - this.transform.position;
        dist.y = 0;
        // Dividing by the magnitude gives a unit direction, so the speed does not depend on how
        // far away the camera is.
        Vector3 vec = dist / dist.magnitude * speed;
        rigidbody.velocity = vec;
    }
}
