/*
 * A one-second finger-hint step. The finger slides in from one unit right of and below the spot,
 * lands at 0.4 s, stays pressed until 0.7 s, then rests. The spot is either a transform followed
 * each frame or a fixed point.
 */
using UnityEngine;

namespace OBTAVEL_Tutorials {

	//the finger comes to the target and presses it
	public class Tap : TutorialStep {
		Transform target;
		Vector3 point;
		Transform parent;

		public Tap(Transform _target){
			target = _target;
		}

		public Tap(Transform _target, bool _unused){
			target = _target;
		}

		public Tap(Vector3 _position){
			point = _position;
		}

		//the finger follows that parent
		public Tap SetParent(Transform _parent){
			parent = _parent;
			return this;
		}

		protected override float Duration {
			get { return 1; }
		}

		internal override void Begin(Transform _finger){
			if(parent){
				_finger.parent = parent;
			}
			base.Begin(_finger);
		}

		protected override void Move(Transform _finger){
			// A live target wins. With no target, or once it is destroyed, the point is used,
			// which is zero when a transform was given.
			Vector3 at = target ? target.position : point;
			float away = 1 - Mathf.Clamp01(time / 0.4f);
			_finger.position = at + new Vector3(away, -away, 0);
			Press(_finger, time >= 0.4f && time < 0.7f);
		}
	}
}
