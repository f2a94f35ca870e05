/*
 * Slides its object upward by moveSpeed local units per second of scaled time, only while the
 * status is GAME or REVIVE; Stop and Play just toggle that slide.
 */
using UnityEngine;

public class Move : MonoBehaviour {

	public float moveSpeed;

	private bool moving = true;

	private void Update () {
		if (GameController.GetInstance().gameStatus != GameController.GameStatus.GAME && GameController.GetInstance().gameStatus != GameController.GameStatus.REVIVE) {
			return;
		}

		if (moving) {
			float dy = Time.deltaTime * moveSpeed;
			transform.localPosition = transform.localPosition + new Vector3 (0, dy, 0);
		}
	}

	public void Play() {
		moving = true;
	}

	public void Stop() {
		moving = false;
	}
}
