/*
 * Base controller for a scene. On Awake it finds every PlayerController, keeps the pepa and dragon
 * ones with their Animators, and finds Panel_Animals; on Start it runs Process, which subclasses
 * override to script the scene. The coroutines ease objects into place, speak a phrase through the
 * pepa controller and fade in a matching "_True" sprite. The hint helpers share finger and
 * ieHelper: HelperStart stops any running hint, waits 4 s, then keeps a looping FingerTutorial
 * alive every 3 s, and Check stops it on a click or touch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using OBTAVEL_Tutorials;

public class GameController : MonoBehaviour {
	[HideInInspector]public Animator pepa_anim;
	[HideInInspector]public Animator dragon_anim;
	
	[HideInInspector]public PlayerController pepaController;
	[HideInInspector]public PlayerController dragonController;
	
	public List<PlayerController> list_AllPlayers = new List<PlayerController>();

	[HideInInspector]public GameObject goPanel_Animals;

	[HideInInspector]public FingerTutorial finger;
	IEnumerator ieHelper;

	/// <summary>
	/// Subclasses that override Awake must call the base, or finger setup and character lookup are
	/// skipped.
	/// </summary>
	public virtual void Awake(){
		FingerManager.Init();
		FindCharacters();
	}	
	
	public virtual void Start () {
		StartCoroutine(Process());
	}

	public virtual void Update () {
		
	}

	//перемещает объект в начальное положение
	public virtual IEnumerator MoveBack(Transform _objectToMove){

		// The object must carry a Scene8_VaseChild; busyBack stays true only while the move runs.
		_objectToMove.GetComponent<Scene8_VaseChild>().placed = false;
		_objectToMove.GetComponent<Scene8_VaseChild>().busyBack = true;
		_objectToMove.GetComponent<SpriteRenderer>().sortingOrder = _objectToMove.GetComponent<Scene8_VaseChild>().defaultSortingOrder;
		// Each frame closes a share of the gap (deltaTime*5, about 0.083 at 60 fps, so a 1-unit
		// gap becomes about 0.917), which eases out. The loop stops within 0.05 units without
		// snapping, and the Vector2 result sets z to 0.
		do{
			_objectToMove.transform.position = Vector2.Lerp(_objectToMove.transform.position, _objectToMove.GetComponent<Scene8_VaseChild>().defaultPosition, Time.deltaTime*5);
			yield return new WaitForEndOfFrame();
		}while(Vector2.Distance(_objectToMove.transform.position, _objectToMove.GetComponent<Scene8_VaseChild>().defaultPosition) > 0.05f);
		
		_objectToMove.GetComponent<Scene8_VaseChild>().busyBack = false;
	}

	//перемещает объект в правильное положение
	public virtual IEnumerator MoveToCorrectPlace(Transform _from, Transform _to){
		// Same easing as MoveBack at factor 4; it stops within 0.05 units and flattens z to 0.
		do{
			_from.position = Vector2.Lerp(_from.position, _to.position, Time.deltaTime*4);
			yield return new WaitForEndOfFrame();
		}while(Vector2.Distance(_from.position, _to.position) > 0.05f);
	}

	//говорит фразу через пепу с паузой
	public virtual IEnumerator Say(string _phrase){
		// Sound effects stop first; the coroutine then waits frame by frame until TalkDelayed
		// returns false.
		SoundEffectsController.StopAll();
		while(pepaController.TalkDelayed(_phrase)){
			yield return new WaitForEndOfFrame();
		}
	}

	public virtual IEnumerator ChangeColor(GameObject _go){
		// Alpha rises by deltaTime per frame, so a sprite starting at alpha 0 takes about one
		// second; MoveTowards lands exactly on 1, which ends the loop.
		GameObject goTrue = GameObject.Find(_go.name + "_True");
		SpriteRenderer srTrue = goTrue.GetComponent<SpriteRenderer>();
		SpriteRenderer srFail = _go.GetComponent<SpriteRenderer>();
		float _aTrue = srTrue.color.a; 
		do{
			_aTrue = Mathf.MoveTowards(_aTrue, 1, Time.deltaTime);
			Color clTrue = new Color(srTrue.color.r, srTrue.color.g, srTrue.color.b, _aTrue);
			srTrue.color = clTrue;
			yield return new WaitForEndOfFrame();
		}while(_aTrue != 1);
	}

	public virtual IEnumerator Process(){
		// The base version only waits 1.2 s.
		yield return new WaitForSeconds(1.2f);
	}

	public virtual void FindCharacters(){
		// Clearing first keeps repeated calls from adding duplicates. Players of any other type
		// still go in the list, and if two share a type, the last one found wins.
		list_AllPlayers.Clear();
		foreach(PlayerController pc in FindObjectsOfType(typeof(PlayerController))){
			if(pc.playerType == PlayerType.pepa){
				pepaController = pc;
				pepa_anim = pc.GetComponent<Animator>();
			}else if(pc.playerType == PlayerType.dragon){
				dragonController = pc;
				dragon_anim = pc.GetComponent<Animator>();
			}
			list_AllPlayers.Add(pc);
		}
		
		goPanel_Animals = Helpers.Find("Panel_Animals");		
	}	

	public virtual void Check(){
		// Any click or any active touch stops the hint; it runs through the finger's OnUpdate, so
		// finger is set by then.
		if(Input.GetMouseButtonDown(0) || Input.touchCount > 0){
			if(finger.IsPlaying){
				finger.Stop();
			}
		}
	}

	#region HELPERS TRANSFORM

	/// <summary>
	/// Stops both the visible hint and the coroutine that would rebuild it; it does nothing when
	/// neither exists.
	/// </summary>
	public void HelperStop(){
		if(finger != null){
			if(finger.IsPlaying){
				finger.Stop();
			}
		}
		if(ieHelper != null){
			StopCoroutine(ieHelper);
		}	
	}

	public void HelperStart(HelperType _ht, Transform _startPos, Vector2 _endPos, float _duration = 2){
		
		HelperStop();
		
		// Tap ignores _endPos and _duration; only DragNDrop uses them.
		switch(_ht){
			case HelperType.Tap:
				ieHelper = IeHelperTap(_startPos, null);
			break;

			case HelperType.DragNDrop:
				ieHelper = IeHelperDragNDrop(_startPos, _endPos, _duration);
			break;

			case HelperType.Wipe:
			break;
		}
		StartCoroutine(ieHelper);
	}

	public void HelperStart(HelperType _ht, Transform _startPos, Transform _parent = null){
		HelperStop();
		switch(_ht){
			case HelperType.Tap:
				ieHelper = IeHelperTap(_startPos, _parent);
			break;

			case HelperType.DragNDrop:
			break;

			case HelperType.Wipe:
			break;
		}
		StartCoroutine(ieHelper);
	}

	/// <summary>
	/// After 4 s it rebuilds the finger whenever none is playing, attached to _parent if one was
	/// given, and calls Play on every 3 s pass.
	/// </summary>
	IEnumerator IeHelperTap(Transform _startPos, Transform _parent = null){
		
		yield return new WaitForSeconds(4);
		
		if(finger != null){
			if(finger.IsPlaying){
				finger.Stop();
			}
		}
		
		while(true){
			if(finger == null || !finger.IsPlaying){
				if(_parent){
					finger = new FingerTutorial(new Tap(_startPos)
											  	.SetParent(_parent)		
											  	.SetLoops(-1)		
											  )
											  .SetLoops(1000)
											  .OnUpdate(()=>{
												Check();
											  });
				}else{
					finger = new FingerTutorial(new Tap(_startPos, true)
											  	.SetLoops(-1)		
											  )
											  .SetLoops(1000)
											  .OnUpdate(()=>{
												Check();
											  });
				}
				
			}
			
			finger.Play();
			yield return new WaitForSeconds(3);
		}

	}

	IEnumerator IeHelperDragNDrop(Transform _startPos, Vector2 _endPos, float _duration){
		
		yield return new WaitForSeconds(4);
		
		if(finger != null){
			if(finger.IsPlaying){
				finger.Stop();
			}
		}
		
		while(true){
			if(finger == null || !finger.IsPlaying){
				// _startPos.position is read at each rebuild, so a moved start object moves the
				// hint; Play is called only after a rebuild.
				finger = new FingerTutorial(new DragNDrop(_startPos.position, _endPos, _duration)
										  	.SetLoops(-1, LoopType.Restart)		
										  )
										  .SetLoops(1000)
										  .OnUpdate(()=>{
											Check();
										  });
				finger.Play();
			}
			yield return new WaitForSeconds(3);
		}

	}

	#endregion
}
