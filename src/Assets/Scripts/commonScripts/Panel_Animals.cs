/*
 * Shows and hides a panel of animal items and points a tap hint at one target. ShowHide restarts
 * the show coroutine. On show it activates the panel, waits 3 s and reveals items one by one,
 * lingering 3 s after the target; on hide it hides all items, waits 1 s and deactivates the panel.
 * A helper coroutine places a looping finger on the target 6 s after showing, and its update
 * toggles or advances the finger on input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using OBTAVEL_Tutorials;
using UnityEngine.UI;

public class Panel_Animals : MonoBehaviour {

	List<Panel_AnimalsItem> list_Panel_AnimalsItem;
	public static Panel_Animals instance;
	Transform Panel_AnimalsObj;

	FingerTutorial finger;
	IEnumerator ieHelper;
	IEnumerator ieShow;
	
	void Awake(){
		FingerManager.Init();
		// The most recently awakened panel becomes instance; the child named "Panel_AnimalsObj"
		// must exist, because Show activates it.
		instance = this;
		list_Panel_AnimalsItem = new List<Panel_AnimalsItem>(GetComponentsInChildren<Panel_AnimalsItem>(true));
		foreach(Transform child in GetComponentsInChildren<Transform>(true)){
			if(child.name == "Panel_AnimalsObj"){
				Panel_AnimalsObj = child;
				child.gameObject.SetActive(false);
			}
		}
	}
	
	public void ShowHide(bool _show, string _targetName = ""){
		if(ieShow != null){
			StopCoroutine(ieShow);
		}
		ieShow = Show(_show, _targetName);
		StartCoroutine(ieShow);
		if(_show){
			SetHelper(_targetName);
		}else if(ieHelper != null){
			StopCoroutine(ieHelper);
		}

		if(!_show && finger != null){
			if(finger.IsPlaying){
				finger.Stop();
			}
		}
	}

	IEnumerator Show(bool _show, string _targetName){

		if(_show){
			Panel_AnimalsObj.gameObject.SetActive(_show);
			yield return new WaitForSeconds(3);
			foreach(Panel_AnimalsItem child in list_Panel_AnimalsItem){
				child.ShowHide(_show);		
				// The target is matched by GameObject name.
				if(child.name == _targetName){
					yield return new WaitForSeconds(3);				
				}else{
					yield return new WaitForSeconds(0.2f);				
				}
			}
		}else{
			foreach(Panel_AnimalsItem child in list_Panel_AnimalsItem){
				child.ShowHide(_show);			
			}
			yield return new WaitForSeconds(1);	
			Panel_AnimalsObj.gameObject.SetActive(_show);
		}
	}
	

	public void SetHelper(string _targetName){
		
		if(ieHelper != null){
			StopCoroutine(ieHelper);
		}		
		
		ieHelper = IeHelper(_targetName);
		StartCoroutine(ieHelper);
	}

	public IEnumerator IeHelper(string _targetName){
		
		yield return new WaitForSeconds(6);

		foreach(Panel_AnimalsItem child in list_Panel_AnimalsItem){
			// Only the first item with a matching name gets the finger; with no match, no finger
			// appears.
			if(child.name == _targetName){

				finger = new FingerTutorial(new Tap(child.transform.position)
											.SetLoops(-1)		
											)
											.SetLoops(1000)
											.OnUpdate(()=>{
												Check();
											});
				finger.Play();		

				break;
			}
		}
	}

	void Check(){
		if(Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)){
			if(finger.IsPlaying){
				finger.Hide();
			}else{
				finger.Show();
			}
		}
		// A right click advances the hint; a new touch meets both conditions, so it toggles the
		// finger and also advances it.
		if(Input.GetMouseButtonDown(1) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)){
			finger.NextStep();
		}
	}
}
