// Stand-in for iTween, the outside tweening package: a tween is a component that moves its object
// frame by frame in scaled time, and ends when its object goes inactive.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	public enum EaseType { linear }

	public enum LoopType { pingPong }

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

	/// <summary>
	/// Only amount, time, looptype and oncomplete are read; easetype and space are ignored, so
	/// motion is always linear in local position, where iTween applies the ease it is given.
	/// </summary>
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
		float t = pingPong ? 1 - Math.Abs (elapsed / time % 2 - 1) : Math.Min (elapsed / time, 1);
		transform.localPosition = start + amount * t;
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
