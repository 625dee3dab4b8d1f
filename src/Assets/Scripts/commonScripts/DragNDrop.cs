/*
 * A finger-hint step that holds on the start point, glides to the end point, then lets go.
 */
using UnityEngine;

namespace OBTAVEL_Tutorials {

	//the finger presses at from and drags to to over duration
	public class DragNDrop : TutorialStep {
		Vector3 from;
		Vector2 to;
		float duration;

		public DragNDrop(Vector3 _from, Vector2 _to, float _duration){
			from = _from;
			to = _to;
			duration = _duration;
		}

		protected override float Duration {
			get { return duration + 0.6f; }
		}

		protected override void Move(Transform _finger){
			// Vector2.Lerp clamps its factor. So with duration 1 (a 1.6 s loop), the finger rests
			// pressed at from until 0.3 s, reaches to at 1.3 s, and stays there released until 1.6
			// s.
			Vector2 at = Vector2.Lerp(from, to, (time - 0.3f) / duration);
			_finger.position = new Vector3(at.x, at.y, from.z);
			Press(_finger, time < duration + 0.3f);
		}
	}
}
