/*
 * Play makes a sprite object drawn at sorting order 500, starts its TutorialStep on it and
 * registers with FingerManager, whose per-frame call advances the step. Each time the step reports
 * its loops done, one run is counted and the step restarts, until the hint's own loop count is
 * met; a negative count repeats forever. Stop unregisters the hint and destroys the finger.
 */
using System;
using UnityEngine;

namespace OBTAVEL_Tutorials {

	//a finger (blank art) that runs its step loop after loop
	public class FingerTutorial {
		TutorialStep step;
		int loops = 1;
		int loopsDone;
		Action onUpdate;
		GameObject finger;

		public bool IsPlaying { get; private set; }

		public FingerTutorial(TutorialStep _step){
			step = _step;
		}

		public FingerTutorial SetLoops(int _loops){
			loops = _loops;
			return this;
		}

		public FingerTutorial OnUpdate(Action _action){
			onUpdate = _action;
			return this;
		}

		public void Play(){
			if(IsPlaying){
				return;
			}
			IsPlaying = true;
			loopsDone = 0;
			finger = new GameObject("Finger");
			finger.AddComponent<SpriteRenderer>().sortingOrder = 500;
			step.Begin(finger.transform);
			FingerManager.Add(this);
		}

		public void Stop(){
			IsPlaying = false;
			FingerManager.Remove(this);
			if(finger){
				UnityEngine.Object.Destroy(finger);
			}
		}

		public void Hide(){
			finger.SetActive(false);
		}

		public void Show(){
			finger.SetActive(true);
		}

		public void NextStep(){
			step.NextLoop();
		}

		internal void Update(){
			// The finger is not kept across loads while FingerManager is. So a finger destroyed
			// with its scene, or anywhere else, ends the hint.
			if(!finger){
				Stop();
				return;
			}
			if(onUpdate != null){
				onUpdate();
			}
			if(IsPlaying && step.Update(Time.deltaTime, finger.transform)){
				loopsDone++;
				if(loops >= 0 && loopsDone >= loops){
					Stop();
				}else{
					step.Begin(finger.transform);
				}
			}
		}
	}
}
