/*
 * One figure of a couple. Fly tweens it by movePosition in world space over 0.8 s while its body
 * plays. iTween then calls OnMoveComplete, which passes the object to onComplete. Reset stops the
 * tween and restores the position saved in Awake, so a pooled couple starts unmoved.
 */
using UnityEngine;

public class LoverHuman : Human {

	public Vector3 movePosition;
	public TweenEvents.OnCompleteEvent onComplete;
	private Body body;

	private Vector3 initLocalPosition;

	protected override void Awake() {
		base.Awake ();
		body = transform.Find ("Body").GetComponent<Body> ();
		initLocalPosition = localPosition;
	}

	public void Fly() {
		iTween.MoveBy (gameObject, iTween.Hash ("amount", movePosition, "time", 0.8f, 
			"space", Space.World, "easetype", iTween.EaseType.linear, "oncomplete", "OnMoveComplete"));
		body.Play ();
	}

	public void OnMoveComplete() {
		if (onComplete != null) {
			onComplete.Invoke(gameObject);
		}
	}

	public void Reset() {
		iTween.Stop(gameObject);
		body.Stop ();
		localPosition = initLocalPosition;
		body.localEulerAngles = Vector3.zero;
	}
}
