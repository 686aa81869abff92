/*
 * Tracks which colliders are touching this object through 2D collision events. It keeps one
 * Collision2D record per collider, plus a count of enter events for that collider. A record is
 * dropped only when every enter has a matching exit. Update also prunes records whose collider has
 * been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Test2_HitCollider : MonoBehaviour {
	Dictionary<Collider2D, int> counter = new Dictionary<Collider2D, int>();
	List<Collision2D> hitList = new List<Collision2D>();
	
	public bool IsHit {
		get {
			return hitList.Count == 0 ? false : true;
		}
	}

	public Collision2D HitCollision {
		get { return HitCollisions[0]; }
	}

	public List<Collision2D> HitCollisions {
		get { return hitList; }
	}

	void Update(){
		for (int i = 0; i < hitList.Count; ++i){
			if (hitList[i].collider == null){
				// コリジョン削除済み
				hitList.RemoveAt(i);
				// Stepping back keeps the element that shifted into slot i from being skipped.
				--i;
			}
		}
	}

	void OnCollisionEnter2D(Collision2D other){
		if (!counter.ContainsKey(other.collider)){
			hitList.Add(other); // ヒットしたコリジョンの記録
			counter.Add(other.collider, 0); // ヒットしたコリジョンの参照カウンタ
		}
		++counter[other.collider];
	}

	void OnCollisionExit2D(Collision2D other){
		--counter[other.collider];
		if (counter[other.collider] == 0){ // 参照が無くなったら消去
			counter.Remove(other.collider);

			for (int i = 0; i < hitList.Count; ++i){ // 記録から削除
				if (hitList[i].collider == other.collider){
					hitList.RemoveAt(i);
					--i;
				}
			}
		}
	}
}
