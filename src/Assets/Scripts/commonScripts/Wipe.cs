using UnityEngine;

namespace OBTAVEL_Tutorials {

	//the finger rubs back and forth about a point
	public class Wipe : TutorialStep {
		Vector3 at;

		public Wipe(Vector3 _at){
			at = _at;
		}

		protected override float Duration {
			get { return 1; }
		}

		protected override void Move(Transform _finger){
			_finger.position = at + new Vector3(0.5f * (float)System.Math.Sin(time * 2 * System.Math.PI), 0, 0);
			Press(_finger, true);
		}
	}
}
