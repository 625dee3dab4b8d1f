using DG.Tweening;
using UnityEngine;

namespace OBTAVEL_Tutorials {

	//what the finger does in one loop; -1 loops: endless
	public abstract class TutorialStep {
		int loops = 1;
		int loopsDone;
		protected float time;

		public TutorialStep SetLoops(int _loops, LoopType _type = LoopType.Restart){
			loops = _loops;
			return this;
		}

		protected abstract float Duration { get; }

		//puts the finger where the step has it at this time of the loop
		protected abstract void Move(Transform _finger);

		internal virtual void Begin(Transform _finger){
			loopsDone = 0;
			time = 0;
			Move(_finger);
		}

		internal void NextLoop(){
			time = Duration;
		}

		//true once the step's loops are done
		internal bool Update(float _deltaTime, Transform _finger){
			time += _deltaTime;
			if(time >= Duration){
				time = 0;
				loopsDone++;
				if(loops >= 0 && loopsDone >= loops){
					return true;
				}
			}
			Move(_finger);
			return false;
		}

		protected static void Press(Transform _finger, bool _pressed){
			_finger.localScale = _pressed ? new Vector3(0.8f, 0.8f, 1) : new Vector3(1, 1, 1);
		}
	}
}
