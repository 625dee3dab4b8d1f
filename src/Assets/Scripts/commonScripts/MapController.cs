/*
 * Drives the level map. Each MapObjects item takes its level number from its name, collects the
 * path dots under "WayScene<number>" and starts closed unless its scene is completed.
 * MapController gathers the items, sorts them by level number, marks one as next and unlocked,
 * then one frame later plays each unlocked item's path in order. Clicking an unlocked item loads
 * its scene; so does the OnAutoStart event, raised 3 s after the next item's hint finger appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL_Prototype;
using DG.Tweening;
using OBTAVEL_Tutorials;
using UnityEngine.UI;

#region OLD WAY


/// <summary>
/// One path dot and its particle effect.
/// </summary>
public class Way{
	public GameObject point;
	public GameObject effect;
}

public class MapObjects:MonoBehaviour{
	[HideInInspector]public string curName;
	public Scenes curScene;
	public int curLevelNumber;
	public bool isUnlocked;
	public bool isNext;
	public bool isCompleted;
	public List<Way> mas_way=new List<Way>();
	
	GameObject opened;
	GameObject closed;
	Animator anim;
	GameObject effect;

	[HideInInspector]public FingerTutorial finger;
	
	public delegate void AutoStart(MapObjects _mo);
	public static event AutoStart OnAutoStart;
			
	void Awake(){
		// ZoomAll compares curName with "Scene"+index.
		curName = name;
		
		foreach(Transform t in GetComponentsInChildren<Transform>(true)){
			if(t.name == "Opened"){
				opened = t.gameObject;
			}else if(t.name == "Closed"){
				closed = t.gameObject;
			}
		}
		
		anim = GetComponent<Animator>();
		
		effect = Resources.Load<GameObject>("MapUnlockNewItem");
		
		// Every child of the WayScene object becomes a Way and needs a ParticleSystem on itself or
		// below it.
		curLevelNumber = StaticParams.GetNumberFromName(transform.name);
		GameObject goWaySceneNumb = GameObject.Find("WayScene"+curLevelNumber);
		if(goWaySceneNumb){
			foreach(Transform t in goWaySceneNumb.transform){
				Way w = new Way();
				w.point = t.gameObject;
				StaticParams.SetColor(w.point, 0);
				w.effect = t.transform.GetComponentInChildren<ParticleSystem>().gameObject;
				mas_way.Add(w);
			}
		}
		
		// Everything starts hidden; completed scenes reopen at once, so their dots show before the
		// path animation runs.
		Close();
		DisableSmallEffect();
		
		if(MapProgressController.CheckIsLevelCompleted(curScene)){
			isUnlocked = true;
			isCompleted = true;
			Open();
		}
		
	}
	
	public void Zoom(){
		anim.Play("MapScaleIco");
		// The spawned unlock effect is destroyed after 21 seconds.
		GameObject go = Instantiate(effect, transform.position, Quaternion.identity) as GameObject;
		Destroy(go, 21);
	}

	public void ZoomOnce(){
		anim.Play("MapZoomOnce");
	}
	
	public void Open(){
		opened.SetActive(true);
		closed.SetActive(false);
		isUnlocked = true;
		foreach(Way w in mas_way){
			w.point.SetActive(true);
		}
	}
	
	/// <summary>
	/// Close hides the item but leaves isUnlocked unchanged.
	/// </summary>
	public void Close(){
		opened.SetActive(false);
		closed.SetActive(true);
		foreach(Way w in mas_way){
			w.point.SetActive(false);
		}
	}

	public void DisableSmallEffect(){
		foreach(Way w in mas_way){
			w.effect.SetActive(false);
		}
	}

	public void SetMeNext(){
		isNext = true;
	}

	public void SetMeUnlocked(){
		isUnlocked = true;
	}
	
	public IEnumerator IeWayToMe(float _delay){
		
		// Dot colour lerps start without being awaited, so dots overlap. For example, 10 dots at a
		// 0.1 s delay take about 1 s; effects show only on the next item.
		foreach(Way w in mas_way){
			StartCoroutine(StaticParams.LerpColor(w.point, 1, 1));
			if(isNext){
				w.effect.gameObject.SetActive(true);			
			}
			yield return new WaitForSeconds(_delay);
		}
		
		Open();
		
		if(isNext){
			Zoom();
			StartCoroutine(IeAutoStart());
		}
	}

	/// <summary>
	/// The player gets 3 s to tap the finger hint; then OnAutoStart fires and the level loads
	/// anyway.
	/// </summary>
	IEnumerator IeAutoStart(){
		
		yield return new WaitForSeconds(3);

		finger = new FingerTutorial(new Tap(transform)
									.SetLoops(-1)		
									)
									.SetLoops(1000)
									.OnUpdate(()=>{
										Check();
									});
		finger.Play();

		yield return new WaitForSeconds(3);
		
		if(OnAutoStart != null){
			OnAutoStart(this);
		}
		
	}

	public virtual void Check(){
		// A click or touch hides the finger rather than stopping it.
		if(Input.GetMouseButtonDown(0) || Input.touchCount > 0){
			if(finger.IsPlaying){
				finger.Hide();
			}
		}
	}
}


public class MapController : MonoBehaviour {
	public List<MapObjects> list_MapItemsQueue = new List<MapObjects>();
	IEnumerator ieWay;
	public static bool isNeedUnlock;
	public static string newLevelName;
	
	void Awake(){
		FingerManager.Init();
		
		// The order is arbitrary here; Start sorts the list after every item's Awake has set
		// curLevelNumber and isCompleted.
		foreach(MapObjects mo in FindObjectsOfType(typeof(MapObjects))){
			list_MapItemsQueue.Add(mo);
		}
	}
	
	void Start () {
		list_MapItemsQueue.Sort( delegate(MapObjects us1, MapObjects us2){
			return us1.curLevelNumber.CompareTo(us2.curLevelNumber); 
		});

		// Item 0 becomes next if it is not completed; otherwise the first completed item followed
		// by an uncompleted one promotes that follower. For example, [done, done, open] makes
		// index 2 next; if every item is completed, none is next.
		for(int i=0; i<list_MapItemsQueue.Count; i++){
			if(i == 0 && !list_MapItemsQueue[i].isCompleted){
				list_MapItemsQueue[i].SetMeNext();
				list_MapItemsQueue[i].SetMeUnlocked();
				break;
			}else if(
				list_MapItemsQueue[i].isCompleted && 
				i != list_MapItemsQueue.Count-1 &&
				!list_MapItemsQueue[i+1].isCompleted)
			{
				list_MapItemsQueue[i+1].SetMeNext();
				list_MapItemsQueue[i+1].SetMeUnlocked();
				break;
			}
		}
		
		StartCoroutine(Process());
	}

	void OnEnable(){
		MapObjects.OnAutoStart += MapObjects_OnAutoStart;
	}
	
	void OnDisable(){
		MapObjects.OnAutoStart -= MapObjects_OnAutoStart;
	}

	void MapObjects_OnAutoStart(MapObjects _mo){
		LoadLevel(_mo.curScene);
	}
	
	IEnumerator Process(){
		
		// Waiting one frame lets Start on every item finish before the path runs.
		yield return null;
		DoWay();
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			// A zero-direction ray hits the collider under the click, which must carry MapObjects.
			RaycastHit2D ray = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if(ray.collider){
				if(ray.collider.GetComponent<MapObjects>().isUnlocked){
					LoadLevel(ray.collider.GetComponent<MapObjects>().curScene);
				}
			}
		}
	}
	
	IEnumerator ZoomAll(){
		yield return new WaitForSeconds(0.5f);
		for(int i=0; i<=list_MapItemsQueue.Count; i++){
			foreach(MapObjects mo in list_MapItemsQueue){
				if(mo.curName == "Scene"+i.ToString()){
					mo.ZoomOnce();
					break;
				}
			}
			yield return new WaitForSeconds(0.1f);
		}

	}
	
	void LoadLevel(Scenes _level){
		// The scene is recorded as playing before loading; without a SceneLoader it fades to the
		// scene named by the enum.
		MapProgressController.SetScenePlayingNow(_level);
		Debug.Log("Load " + _level);
		if(OBTAVEL_Prototype.SceneLoader.Instance){
			SceneLoader.Instance.SwitchToScene(_level);
		}else{
			StartCoroutine(StaticParams.AutoFade(_level.ToString(), false));
		}
	}
	
	#region WAY
	void DoWay(){

		// Restarting stops an earlier path run so two never interleave.
		if(ieWay != null){
			StopCoroutine(ieWay);
		}		

		ieWay = IeWay();
		StartCoroutine(ieWay);
	}

	IEnumerator IeWay(){

		// Items go in level order and each path finishes before the next begins; locked items are
		// skipped, already-opened ones run fast at 0.02 s per dot and the next one at 0.1 s.
		foreach(MapObjects mo in list_MapItemsQueue){
			
			if(mo.isUnlocked && !mo.isNext){
				yield return StartCoroutine(mo.IeWayToMe(0.02f));
			}else if(mo.isUnlocked && mo.isNext){
				yield return StartCoroutine(mo.IeWayToMe(0.1f));
			}
		}

	}
	#endregion
}

#endregion
