/*
 * Holds a street tile and its per-prefab pool. Create picks a random prefab, reuses a disabled
 * tile with the same name or instantiates one, and places it. Each tile recycles itself once its
 * top drops below the bottom edge of the canvas, and an AspectRatioFitter added in Awake makes its
 * height follow its width.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Street : MonoBehaviour {

	private static List<Street> pool;

	public static Street Create(Transform parent, Vector3 localPosition) {
		Street prefab = GameController.GetInstance ().streetPrefab;

		Street item = GetItem (prefab.name);
		if (item == null) {
			item = Object.Instantiate (prefab);
			item.transform.SetParent (parent, false);
			// Naming the copy after the prefab drops Unity's "(Clone)" suffix, so GetItem can
			// match pooled tiles by prefab name.
			item.name = prefab.name;
		} else {
			item.gameObject.SetActive (true);
		}
		item.localPosition = localPosition;
		return item;
	}

	private static Street GetItem(string name) {
		if (pool == null || pool.Count == 0) {
			return null;
		}
		// The first match wins, and tiles of other prefabs stay pooled.
		for (int i = 0; i < pool.Count; i++) {
			if (pool [i].name == name) {
				Street item = pool [i];
				pool.RemoveAt (i);
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Empties only the list; the pooled objects themselves are not destroyed here.
	/// </summary>
	public static void Clear() {
		if (pool != null) {
			pool.Clear ();
		}
	}

	private static void RecycleItem(Street item) {
		if (pool == null) {
			pool = new List<Street> ();
		}
		item.gameObject.SetActive (false);
		pool.Add (item);
	}

	public float nativeWidth;
	public float nativeHeight;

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

	public float top {
		get {
			// The canvas y of the tile's world position, plus its height.
			return GameController.GetInstance ().WorldToCanvasPoint (transform.position).y + height;
		}
	}

	private void Awake() {
		AspectRatioFitter aspectRatioFitter = gameObject.AddComponent<AspectRatioFitter> ();
		aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
		// For example, a native size of 720 by 360 gives ratio 2, so a tile 1080 wide is 540 high.
		aspectRatioFitter.aspectRatio = nativeWidth / nativeHeight;
	}

	private void Start () {
	
	}

	private void Update () {
		// Below minus half the canvas height means wholly under the bottom edge.
		if (top < -GameController.GetInstance().screenSize.y / 2) {
			Recycle ();
		}
	}

	public void Recycle() {
		RecycleItem (this);
	}
}
