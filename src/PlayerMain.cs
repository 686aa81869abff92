/*
 * Player state: torch energy that drains once enabled, the lights it powers, a one-shot kill that
 * shows a game-over object, and start and stop of CharacterController movement. Energy stays at
 * its initial 1 with lights off until SetEnargy enables it; after that each Update drains it and
 * keeps the lights off exactly while it is at zero.
 */
using UnityEngine;

public class PlayerMain : MonoBehaviour
{
    [System.Serializable]
    public class Enargy
    {
        public float enargyDownSpeed;

        [HideInInspector]
        public bool enable = false;
        [HideInInspector]
        public float enargy = 1;

        public void Update()
        {
            // Drains enargyDownSpeed per second and clamps at 0, e.g. speed 0.1 empties a full
            // charge in 10 seconds.
            enargy = Mathf.Max(0f, enargy - enargyDownSpeed * Time.deltaTime);
        }
        public void Charge()
        {
            // A charge refills to full whatever the current level.
            enargy = 1;
        }
        public bool IsZero()
        {
            return enargy <= 0.0f;
        }
    }


    //死んでたらトーチオフ
    public Enargy enargy;

    public GameObject lightsObject;//全部を保持する親
    public GameObject cameraObject;//ずれた時
    public GameObject gameOverObject;


    bool killed = false;

    CharacterController playerController;
    void Start()
    {
        lightsObject.active = false;
        playerController = GetComponent<CharacterController>();
        gameOverObject.active = false;
    }

    void Update()
    {
        if (HasEnargy())
        {
            enargy.Update();

            if (enargy.IsZero())
            {
                lightsObject.active = false;
            }
            else
            {
                lightsObject.active = true;
            }
        }
    }

    public bool HasEnargy()
    {
        return enargy.enable;
    }
    public void SetEnargy()
    {
        enargy.enable = true;
        lightsObject.active = true;
    }
    public float GetEnargy()
    {
        return enargy.enargy;
    }

    public void EnargyCharge()
    {
        enargy.Charge();
    }
    public void Kill()
    {

        // Only the first Kill shows the game-over object; later calls just keep killed true.
        if (killed == false)
        {
            gameOverObject.active = true;
        }
        killed = true;
    }

    public bool IsKilled()
    {
        return killed;
    }

    public void MoveStop()
    {
        playerController.enabled = false;
    }
    public void MoveStart() {
        playerController.enabled = true;
    }
}
