using UnityEngine;

public class SceneMover : MonoBehaviour {
	public string nextSceneName;

	HitTrigger hittrigger;

	// Use this for initialization
	void Start () {
		hittrigger = GetComponent<HitTrigger> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (hittrigger.IsHit) {
			// Checked every frame, so loading starts as soon as IsHit is true.
			Application.LoadLevel (nextSceneName);
		}
	}
}
