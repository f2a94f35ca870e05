using UnityEngine;

/// <summary>
/// Moves its object back and forth by offset, looping, until stopped.
/// </summary>
public class TweenMove : MonoBehaviour {

	public Vector3 offset;
	public float time = 0.05f;

	public void Play () {
		iTween.MoveBy (gameObject, iTween.Hash ("amount", offset, "time", time, "space", Space.Self, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
	}

	/// <summary>
	/// Stops only this object's movement, leaving other tweens running.
	/// </summary>
	public void Stop () {
		iTween.Stop (gameObject);
	}
}
