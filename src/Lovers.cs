/*
 * Holds a couple obstacle and its object pool. Create reuses a disabled couple from the stack
 * before instantiating a new one, then sets its position, index and sideways speed. Recycling
 * disables the object, and OnDisable calls Reset, so the couple's motion and both figures return
 * to their start state before reuse. Couples from index loversMoveXIndex on also slide sideways
 * each frame until they fly, get angry, or the status leaves GAME.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lovers : MonoBehaviour {

	private static Stack<Lovers> pool;

	public static Lovers Create(Transform parent, Vector3 localPosition, int index) {
		Lovers item = GetItem ();
		if (item == null) {
			item = Object.Instantiate (GameController.GetInstance ().loversPrefab);
			// worldPositionStays is false, so the prefab's local layout is kept under the parent.
			item.transform.SetParent (parent, false);
		} else {
			item.gameObject.SetActive (true);
		}
		item.localPosition = localPosition;
		item.index = index;
		item.InitMoveX ();
		return item;
	}

	private static Lovers GetItem() {
		if (pool == null || pool.Count == 0) {
			return null;
		}
		return pool.Pop ();
	}

	private static void RecycleItem(Lovers item) {
		if (pool == null) {
			pool = new Stack<Lovers> ();
		}
		item.gameObject.SetActive (false);
		pool.Push (item);
	}

	public int index { get; set; }

	public LoverHuman boy;
	public LoverHuman girl;

	private float moveXSpeed;

	public Vector3 position {
		get { return transform.position; }
		set { transform.position = value; }
	}

	public Vector3 localPosition {
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	public float width {
		get {
			RectTransform rectTransform = (RectTransform)transform;
			return rectTransform.rect.width;
		}
	}

	public float height {
		get {
			RectTransform rectTransform = (RectTransform)transform;
			return rectTransform.rect.height;
		}
	}

	public Vector2 center {
		get { return transform.localPosition;  }
	}

	public float top {
		get {
			return center.y + height / 2;
		}
	}

	public float bottom {
		get {
			return center.y - height / 2;
		}
	}

	private Move move;

	private void Awake() {
		move = GetComponent<Move> ();
	}

	// Run on every Create, so a pooled couple gets the speed and direction of its new index and x.
	private void InitMoveX () {
		// Speed grows linearly with the index past loversMoveXIndex and is then clamped. For
		// example, min 2, max 6, acceleration 0.1 and loversMoveXIndex 40 give 3 at index 50 and 6
		// from index 80 on.
		moveXSpeed = GameController.GetInstance ().loversMoveXMinSpeed + (index - GameController.GetInstance ().loversMoveXIndex) * GameController.GetInstance ().loversMoveXAcceleration;
		moveXSpeed = Mathf.Clamp (moveXSpeed, GameController.GetInstance ().loversMoveXMinSpeed, GameController.GetInstance ().loversMoveXMaxSpeed);
		// A couple spawned right of center moves left, and one at or left of center moves right.
		if (center.x > 0) {
			moveXSpeed = -moveXSpeed;
		}
	}

	private bool moveX = true;

	private void Update () {
		if (GameController.GetInstance().gameStatus != GameController.GameStatus.GAME) {
			// Once cleared, moveX stays false until Reset, so a pause or a revive ends this
			// couple's sideways slide.
			moveX = false;
		}

		if (moveX && index >= GameController.GetInstance ().loversMoveXIndex) {
			// The offset is added per frame rather than scaled by deltaTime, so the distance
			// covered per second depends on the frame rate.
			transform.localPosition = transform.localPosition + new Vector3 (moveXSpeed, 0, 0);
		}
	}

	public void Fly() {
		move.Stop ();
		moveX = false;
		boy.Fly ();
		girl.Fly ();
	}

	public void Recycle() {
		RecycleItem (this);
	}

	public void OnMoveComplete() {
		Recycle ();
	}

	private void OnDisable() {
		Reset ();
	}

	public void Reset() {
		move.Play ();
		moveX = true;
		boy.Reset ();
		girl.Reset ();
	}

	public void Angry() {
		move.Stop ();
		moveX = false;
		boy.Angry ();
		girl.Angry ();
	}
}
