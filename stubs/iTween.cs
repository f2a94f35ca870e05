// Stand-in for iTween, the outside tweening package: MoveBy, Stop and Hash only. A tween is a
// component that moves its object's local position frame by frame in scaled time (no rotation or
// scale here, so world and self space move alike), and ends when its object goes inactive.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	public enum EaseType { linear }

	public enum LoopType { none, pingPong }

	private Vector3 start;
	private Vector3 amount;
	private float time;
	private float elapsed;
	private bool pingPong;
	private string oncomplete;

	public static Hashtable Hash (params object[] args) {
		Hashtable hash = new Hashtable ();
		for (int i = 0; i < args.Length; i += 2) {
			hash [args [i]] = args [i + 1];
		}
		return hash;
	}

	public static void MoveBy (GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween> ();
		tween.start = target.transform.localPosition;
		tween.amount = (Vector3)args ["amount"];
		tween.time = (float)args ["time"];
		tween.pingPong = Equals (args ["looptype"], LoopType.pingPong);
		tween.oncomplete = (string)args ["oncomplete"];
	}

	public static void Stop () {
		foreach (iTween tween in FindObjectsOfType<iTween> ()) {
			Destroy (tween);
		}
	}

	public static void Stop (GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween> ()) {
			Destroy (tween);
		}
	}

	private void Update () {
		elapsed += Time.deltaTime;
		float t = pingPong ? Mathf.PingPong (elapsed / time, 1) : Mathf.Min (elapsed / time, 1);
		transform.localPosition = start + amount * t;
		// A move that doesn't loop ends here and sends its oncomplete message to its object.
		if (!pingPong && elapsed >= time) {
			Destroy (this);
			if (oncomplete != null) {
				gameObject.SendMessage (oncomplete);
			}
		}
	}

	private void OnDisable () {
		Destroy (this);
	}
}
