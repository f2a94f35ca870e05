using UnityEngine;
using UnityEngine.EventSystems;

public static class EventSystemExtension {

	/// <summary>
	/// True while the current touch is over a UI object.
	/// </summary>
	public static bool IsPointerOverUIObject (this EventSystem eventSystem) {
		return Input.touchCount > 0 && eventSystem.IsPointerOverGameObject (Input.GetTouch (0).fingerId);
	}
}
