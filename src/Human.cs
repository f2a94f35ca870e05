/*
 * Base class for the runner and for each couple's figures. center returns the local position as a
 * 2D point for the position checks, OnEnable picks a random skin from 0 to 2 on every enable, and
 * Angry sets the animator flag.
 */
using UnityEngine;

public class Human : MonoBehaviour {

	protected Animator animator;

	public Vector3 position {
		get { return transform.position; }
		set { transform.position = value; }
	}

	public Vector3 localPosition {
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	public Vector2 center {
		get { return transform.localPosition;  }
	}

	protected virtual void Awake() {
		animator = transform.Find ("Body").GetComponent<Animator> ();
	}

	private void OnEnable() {
		if (animator != null) {
			animator.SetInteger ("skin", Random.Range(0, 3));
		}
	}

	public void Angry() {
		if (animator != null) {
			animator.SetBool ("angry", true);
		}
	}
}
