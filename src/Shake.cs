/*
 * Starts at minus half of shakePosition and ping-pongs by the full shakePosition, so the object
 * swings evenly around its origin; Stop halts the tweening and recentres it.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

	public Vector3 shakePosition;
	public float time = 0.1f;

	void Start () {
		
	}

	private void OnEnable() {
		transform.localPosition = -shakePosition / 2;
		iTween.MoveBy (gameObject, iTween.Hash ("amount", shakePosition, "time", time, "space", Space.Self, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
	}

	public void Stop() {
		iTween.Stop ();
		transform.localPosition = Vector3.zero;
	}

	void Update () {
		
	}
}
