/*
 * Declares a serializable event type that passes a GameObject to its listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class TweenEvents {

	[Serializable]
	public class OnCompleteEvent : UnityEvent<GameObject> {
	}
}
