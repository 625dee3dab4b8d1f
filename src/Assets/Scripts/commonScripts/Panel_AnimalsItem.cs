/*
 * Drives a clickable item's Animator: a click plays a sound and fires "Pressed", while ShowHide
 * sets the "Show" bool.
 */
using UnityEngine;
using DG.Tweening;

public class Panel_AnimalsItem : MonoBehaviour {

	Animator anim;

	void Awake(){
		anim = GetComponent<Animator>();
	}

	private void OnMouseUpAsButton()
	{
		SFX.Play("Button - Click");
		anim.SetTrigger("Pressed");
	}

	public void ShowHide(bool _show){
		anim.SetBool("Show", _show);
	}
}
