using UnityEngine;

public static class CameraExtension {

	/// <summary>
	/// The world point in the canvas's own space.
	/// </summary>
	public static Vector3 WorldToCanvasPoint (this Camera camera, RectTransform canvas, Vector3 worldPoint) {
		return canvas.InverseTransformPoint (worldPoint);
	}
}
