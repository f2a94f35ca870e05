/*
 * Counts down whole seconds from time, showing time minus the seconds elapsed, and fires
 * finishEvent when the count reaches (int)time.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ReviveTime : MonoBehaviour {

	public Text text;
	public float time;
	public UnityEvent finishEvent;

	private float elapsedTime;
	private int count;

	private void Start() {
		text.text = time.ToString ();
	}

	private void Update () {
		elapsedTime += Time.deltaTime;

		if (elapsedTime > 1) {
			// Keeping the remainder spaces the ticks one second apart on average.
			elapsedTime -= 1;
			count++;

			text.text = (time - count).ToString ();

			// count keeps rising after the match, so this holds on one tick only.
			if (count == (int)time) {
				if (finishEvent != null) {
					finishEvent.Invoke ();
				}
			}
		}
	}
}
