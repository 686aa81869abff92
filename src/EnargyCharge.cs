using UnityEngine;

public class EnargyCharge : MonoBehaviour
{
    public HitTrigger playerHit;

	// Update is called once per frame
	void Update () {
        // Recharges every frame while inside; the first collider must carry PlayerMain.
        if (playerHit.IsHit) { 
            PlayerMain playerMain= playerHit.HitCollider.GetComponent<PlayerMain>();
            playerMain.EnargyCharge();
        }
	}
}
