/*
 * Overrides OnTouchDown to return true for every touch point, whatever its position.
 */
using UnityEngine;

public class TouchBlocker : InputBase {
	public override bool OnTouchDown(Vector2 point) {
		return true;
	}
}
