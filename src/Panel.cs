using UnityEngine;

/// <summary>
/// A panel made from the prefab of its name in Resources.
/// </summary>
public class Panel : MonoBehaviour {

	public static void Open (string name, Transform parent = null) {
		Instantiate (Resources.Load<GameObject> (name), parent);
	}

	public void Close () {
		Destroy (gameObject);
	}
}
