/*
 * Tracks colliders inside this object's 2D trigger, listing each collider once and counting its
 * enter events. A collider leaves the list only when its exits balance its enters.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// トリガーに対する衝突検出
/// </summary>
public class Test2_HitTrigger : MonoBehaviour {
	Dictionary<Collider2D, int> counter = new Dictionary<Collider2D, int>();
	List<Collider2D> hitList = new List<Collider2D>();
	
	public bool IsHit {
		get {
			return hitList.Count == 0 ? false : true;
		}
	}
	
	public Collider2D HitCollider {
		// Index 0 is the earliest entrant still inside, and an empty list throws here, so check
		// IsHit first.
		get { return HitColliders[0]; }
	}
	
	public List<Collider2D> HitColliders {
		get { return hitList; }
	}
	
	void Update(){
	}
	
	void OnTriggerEnter2D(Collider2D other){
		if (!counter.ContainsKey(other)){
			hitList.Add(other); // ヒットしたコリジョンの記録
			counter.Add(other, 0); // ヒットしたコリジョンの参照カウンタ
		}
		++counter[other];
	}
	
	void OnTriggerExit2D(Collider2D other){
		--counter[other];
		if (counter[other] == 0){ // 参照が無くなったら消去
			counter.Remove(other);
			hitList.Remove(other);
		}
	}
}
