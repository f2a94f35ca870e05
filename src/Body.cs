using UnityEngine;

/// <summary>
/// The body under a lover's animator, spun while the lover flies off.
/// </summary>
public class Body : MonoBehaviour {

	public float spinSpeed = 720;

	private bool spinning;

	public Vector3 localEulerAngles {
		get { return transform.localEulerAngles; }
		set { transform.localEulerAngles = value; }
	}

	private void Update () {
		if (spinning) {
			localEulerAngles = localEulerAngles + new Vector3 (0, 0, spinSpeed * Time.deltaTime);
		}
	}

	public void Play () {
		spinning = true;
	}

	public void Stop () {
		spinning = false;
	}
}
