/*
 * Marks an object as hit by a player beam for a short window: each SetPlayerBeam resets a
 * countdown to 3 and remembers the beaming collider, and each Update lowers it by one, so
 * IsPlayerBeamed stays true for a few frames after the beam leaves.
 */
using UnityEngine;

public class PlayerBeamReciever : MonoBehaviour
{

    [HideInInspector]
    public Collider opponentCollider;

    BeamDetecter beamDetecter = new BeamDetecter();

    public bool IsPlayerBeamed
    {
        get { return beamDetecter.IsBeamed(); }
    }

    void Update()
    {
        beamDetecter.Update();
    }

    public void SetPlayerBeam(Collider collider)
    {
        beamDetecter.SetPlayerBeam();
        opponentCollider = collider;

    }

    private class BeamDetecter
    {
        int beamCount;

        public void Update()
        {
            beamCount = Mathf.Max(0,beamCount - 1);
        }

        public void SetPlayerBeam()
        {
            beamCount = 3;
        }

        public bool IsBeamed()
        {
            return beamCount > 0;
        }
    }
}
