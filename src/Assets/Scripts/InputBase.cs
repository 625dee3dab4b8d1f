/*
 * A base component whose touch handler returns false unless a subclass overrides it.
 */
using UnityEngine;

public class InputBase : MonoBehaviour {
	public virtual bool OnTouchDown(Vector2 point) {
		return false;
	}
}
