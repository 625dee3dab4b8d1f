/*
 * One object, made on the first Init or Add and kept across scene loads, calls Update on each
 * registered finger hint every frame. FingerTutorial registers itself in Play and leaves in Stop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL_Tutorials {

	//the one host, kept across loads, that drives the playing finger hints each frame
	public class FingerManager : MonoBehaviour {
		static FingerManager instance;
		readonly List<FingerTutorial> list_Playing = new List<FingerTutorial>();

		public static void Init(){
			if(instance){
				return;
			}
			GameObject go = new GameObject("FingerManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<FingerManager>();
		}

		internal static void Add(FingerTutorial _tutorial){
			Init();
			instance.list_Playing.Add(_tutorial);
		}

		internal static void Remove(FingerTutorial _tutorial){
			if(instance){
				instance.list_Playing.Remove(_tutorial);
			}
		}

		void Update(){
			// A copy is walked because a hint's Update can Stop it, which removes it from the list
			// in the middle of the loop.
			foreach(FingerTutorial tutorial in list_Playing.ToArray()){
				tutorial.Update();
			}
		}
	}
}
