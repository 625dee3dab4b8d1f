/*
 * Runs the scene in three stages, driven by one coroutine. The characters start frozen, the player
 * solves a timed tap-the-points mini game, and then places five cake pieces on plates.
 * SecondProcess moves between stages by polling flags that other methods change: SmallGame sets
 * isSmallGameEnded, and GameCake runs each frame from Update and lowers partsLeft only while
 * cakeGame is true. Awake must collect the points, plates, freeze overlays and cake pieces before
 * Start launches the sequence. At the end it writes scene-version preferences, marks the scene
 * complete and loads Scene1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OBTAVEL_Prototype;

public class Scene16 : GameController
{
	private GameObject[] firesCandles;  
	private bool isOnCakePresed, isSmallGameEnded;
	/// <summary>
	/// Pairs a character's freeze overlay animator with the character's own animator, so the freeze
	/// and thaw steps can switch both together.
	/// </summary>
	private class Frozen
	{
		public int myFreezeTime;
		public GameObject goFreezeObj;
		public Animator animFrozen;
		public Animator animCharacter;
	}
	public GameObject effect;
	public GameObject effect2;
	List<Frozen> list_Frozen = new List<Frozen> ();
	private int sceneVersion;
	private bool controlSwipe;
	private GameObject CakeBIG;
	private GameObject[] masCharPlate;
	List<Scene8_VaseChild> list_CharCakes;
	bool cakeGame, pressed;
	/// <summary>
	/// partsLeft counts the cake pieces still to place, starting at 5. In tap mode it also indexes
	/// masCharPlate, so the plates fill from index 4 down to 0.
	/// </summary>
	int layer, partsLeft = 5;
	bool candleGame;
	/// <summary>
	/// hit is the piece being dragged in swipe mode. It stays set after release so the placement or
	/// MoveBack can still use it.
	/// </summary>
	Transform hit;
	LineRenderer linerenderer;
	/// <summary>
	/// rightActionsDone counts the points tapped in order during the current try. It is also the
	/// index of the next expected point and of the next line vertex.
	/// </summary>
	int rightActionsDone;
	bool solved;
	int freezeCounter;
	/// <summary>
	/// attempt is the number of correct taps needed to solve the mini game. It starts at 6 and
	/// drops by one after each failed try, down to a minimum of 1.
	/// </summary>
	int attempt = 6;
	List<GameObject> list_Points = new List<GameObject> ();
	float timer = 15f;

	public override void Awake ()
	{
		base.Awake ();
		firesCandles = Helpers.FindAll("Candle_Fire");
		list_Points.Add (Helpers.Find ("Point0"));
		list_Points.Add (Helpers.Find ("Point1"));
		list_Points.Add (Helpers.Find ("Point2"));
		list_Points.Add (Helpers.Find ("Point3"));
		list_Points.Add (Helpers.Find ("Point4"));
		list_Points.Add (Helpers.Find ("Point5"));
		linerenderer = Helpers.Find ("SmallGame").GetComponent<LineRenderer>();
		FindCharacters ();

		CakeBIG = Helpers.Find ("CakeBIG");
		masCharPlate = Helpers.FindAll ("CharPlate");
		// Each non-player character needs a FreezeCharacterR child, which may be inactive, because
		// that child's Animator is read right after the search.
		foreach(var item in FindObjectsOfType<PlayerController>())
		{
			if (item.playerType == PlayerType.other)
			{
				Frozen struc = new Frozen();
				foreach(var i in item.GetComponentsInChildren<Transform>(true))
				{
					if (i.name == "FreezeCharacterR") { struc.goFreezeObj = i.gameObject; break; }
				}
				struc.myFreezeTime = 0;
				struc.animFrozen = struc.goFreezeObj.GetComponent<Animator>();
				struc.animCharacter = item.GetComponent<Animator>();
				list_Frozen.Add(struc);
			}
		}
		// PlayerPrefs.GetInt returns 0 for a missing key, so drag mode is the default and only a
		// nonzero stored value selects tap mode.
		controlSwipe = PlayerPrefs.GetInt("controlSwipe") == 0 ? true : false;
		list_CharCakes = new List<Scene8_VaseChild>();
		foreach(var i in GameObject.Find("Cake2").GetComponentsInChildren<Scene8_VaseChild>())
		{
			list_CharCakes.Add(i);
		}
	}
	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		Debug.Log (Application.loadedLevelName);
		Helpers.Find ("Cake2").SetActive (true);
		Helpers.Find ("CakeBIG").SetActive (false);
		Helpers.Find ("Plates").SetActive (true);
		foreach (var item in Helpers.FindAll("Cake_")) {
			// Each piece's default sorting order is stored as one above its scene order.
			item.GetComponent<Scene8_VaseChild>().defaultSortingOrder = item.GetComponent<SpriteRenderer>().sortingOrder + 1;
		}
		StartCoroutine (SecondProcess ());
	}

	// Update is called once per frame
	public override void Update ()
	{
		GameCake ();
	}

	private void GameCake()
	{
		// Input is handled only between the moment SecondProcess sets cakeGame and the moment
		// partsLeft reaches 0.
		if (cakeGame && partsLeft != 0) {
			if (controlSwipe) {
				if (Input.GetMouseButtonDown (0)) {
					hit = StaticParams.InputMethod ();
					if (hit && hit.name.Contains ("Cake")) {
						pressed = true;
						hit.GetComponent<BoxCollider2D> ().enabled = false;
						layer = hit.GetComponent<SpriteRenderer> ().sortingOrder;
						hit.GetComponent<SpriteRenderer> ().sortingOrder = 100;
						SFX.Play ("cake_hit-01");
					}
				}

				if (pressed) {
					Vector2 pos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					// Lerp with Time.deltaTime * 5 makes the piece trail the pointer instead of
					// snapping to it.
					hit.transform.position = Vector2.Lerp (hit.transform.position, pos, Time.deltaTime * 5);

					if (Input.GetMouseButtonUp (0)) {
						pressed = false;
						Vector3 screenPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
						// A zero-direction ray returns every collider under the release point, and
						// the first one whose name contains "Plate" takes the piece. That plate's
						// collider is then disabled, so it cannot take a second piece.
						RaycastHit2D[] hit2D = Physics2D.RaycastAll (screenPos, Vector2.zero);
						if (hit2D != null) {
							foreach (var item in hit2D) {
								if (item.collider.name.Contains ("Plate")) {
									StartCoroutine (MoveToCorrectPlace (hit.transform, item.transform));
									item.collider.GetComponent<Scene8_VaseParent> ().isUsed = true;
									hit.GetComponent<Scene8_VaseChild> ().placed = true;
									hit.transform.parent = item.transform;
									partsLeft--;
									hit.GetComponent<Scene8_VaseChild> ().placed = true;
									item.transform.GetComponent<BoxCollider2D> ().enabled = false;
									hit.GetComponent<SpriteRenderer>().sortingOrder = 5;
									SFX.Play ("cake_fligh");
									RunHelper ();
									break;
								}
							}
						}

						// If no plate was hit, the piece's collider is turned back on and MoveBack
						// returns it.
						if (!hit.GetComponent<Scene8_VaseChild> ().placed) {
							hit.GetComponent<BoxCollider2D> ().enabled = true;
							StartCoroutine (MoveBack (hit));
							RunHelper ();
						}
					}
				}
			} else {
				// In tap mode, tapping any piece sends it straight to the next free plate.
				// partsLeft is lowered first, so the first tap goes to masCharPlate[4].
				if (Input.GetMouseButtonDown (0)) {
					Transform tr = StaticParams.InputMethod ();
					if (tr && tr.name.Contains ("Cake")) {
						hit = tr;
						pressed = true;
						layer = hit.GetComponent<SpriteRenderer> ().sortingOrder;
						hit.GetComponent<SpriteRenderer> ().sortingOrder = 100;

						hit.GetComponent<Scene8_VaseChild> ().placed = true;
						partsLeft--;
						StartCoroutine (MoveToCorrectPlace (hit.transform, masCharPlate [partsLeft].transform));
						masCharPlate [partsLeft].GetComponent<Scene8_VaseParent> ().isUsed = true;
						hit.transform.parent = masCharPlate [partsLeft].transform;
						hit.GetComponent<Scene8_VaseChild> ().placed = true;
						masCharPlate [partsLeft].transform.GetComponent<BoxCollider2D> ().enabled = false;
						hit.GetComponent<SpriteRenderer> ().sortingOrder = 5;
						hit.GetComponent<BoxCollider2D> ().enabled = false;
						hit = null;
						SFX.Play ("cake_fligh");
						RunHelper ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows a hint for the first unplaced piece in list_CharCakes. In swipe mode the hint is a
	/// drag toward the first plate not yet used; in tap mode it is a tap on the piece.
	/// </summary>
	void RunHelper()
	{
		Scene8_VaseChild curChar = null;
		foreach (var item in list_CharCakes) {
			if (!item.placed) {
				curChar = item;
				break;
			} else {
				continue;
			}
		}
		if (controlSwipe) {
			Scene8_VaseParent plate = null;
			foreach (var item in masCharPlate) {
				if (item.GetComponent<Scene8_VaseParent>().isUsed == false) {
					plate = item.GetComponent<Scene8_VaseParent>();
					HelperStart (HelperType.DragNDrop, curChar.transform, plate.transform.position);
					break;
				}
			}
		} else {
			if (curChar) {
				HelperStart (HelperType.Tap, curChar.transform);
			}
		}
	}

	private IEnumerator SecondProcess()
	{
		foreach (var item in list_Frozen) {
			item.goFreezeObj.SetActive(true);
			item.animCharacter.enabled = false;
			item.animFrozen.SetBool ("freeze", true);
			item.animFrozen.SetTrigger ("freezeImmediate");
		}
		StartCoroutine (StaticParams.AutoFade ());
		yield return new WaitForSeconds(1.2f);
		// Each of these loops waits while TalkDelayed keeps returning true for the given line.
		while (pepaController.TalkDelayed ("hp - 42")) {
			yield return new WaitForEndOfFrame ();
		}
		StartCoroutine (SmallGame ());
		while (!isSmallGameEnded) {
			yield return new WaitForSeconds (0.5f);
		}
		Helpers.Find ("MagicEffectPos").SetActive (true);
		pepaController.SetMagic ();
		yield return new WaitForEndOfFrame ();
		// The do-while waits at least one frame, so the MagicSwipe animation has begun before
		// CheckAnim is polled.
		do {
			yield return new WaitForEndOfFrame ();
		} while (pepaController.CheckAnim ("MagicSwipe"));
		yield return new WaitForSeconds (1.7f);

		foreach (var item in list_Frozen) {
			item.animFrozen.SetBool ("freeze", false);
			item.animCharacter.enabled = true;
		}
		foreach (var item in list_Frozen) {
			StartCoroutine (JoyAnim (item.animCharacter));
		}
		//CAKE GAME
		while (pepaController.TalkDelayed ("hp - 43")) {
			yield return new WaitForEndOfFrame();
		}
		// Setting cakeGame opens GameCake's input; this coroutine then polls partsLeft every half
		// second.
		cakeGame = true;
		RunHelper ();
		while (partsLeft != 0) {
			yield return new WaitForSeconds (0.5f);
		}

		cakeGame = false;
		HelperStop ();
		yield return new WaitForSeconds (1.5f);
		Debug.Log ("end");
		PlayerPrefs.SetInt ("Scene1Version", 1);
		PlayerPrefs.SetInt ("Scene2Version", 0);
		yield return new WaitForSeconds (0.3f);
		foreach (var item in list_Frozen) {
			StartCoroutine (JoyAnim (item.animCharacter));
		}
		StartCoroutine (JoyAnim (pepaController.animPlayer));
		yield return new WaitForSeconds (2f);
		MapProgressController.SetSceneCompleted ();
        // Without a SceneLoader instance, Scene1 is loaded through a fade instead.
        if (SceneLoader.Instance != null)
        {
            SceneLoader.Instance.SwitchToScene(Scenes.Scene1);
        }
        else
        {
            StartCoroutine(StaticParams.AutoFade("Scene1", true));
        }
	}

	/// <summary>
	/// Each try gives 15 seconds to tap the points in order, starting at Point0. The line renderer
	/// draws the path between the points already tapped.
	/// </summary>
	private IEnumerator SmallGame()
	{
		linerenderer.gameObject.SetActive (true);
		if (sceneVersion == 0) {
			HelperStart (HelperType.Tap, list_Points [0].transform);
		}
		while (!solved) {
			dragon_anim.Play("DancingWithBuben");
			list_Points [0].SetActive (true);
			linerenderer.SetPosition (0, list_Points [0].transform.position);
			while(timer > 0)  
			{   
				timer -= Time.deltaTime;
				Transform tr = null;
				if(Input.GetMouseButtonDown(0))
					
				{
					Vector3 clickPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					RaycastHit2D[] hits = Physics2D.RaycastAll(clickPosition, Vector2.zero);
					if (hits != null) {
						foreach (var item in hits) {
							// Only a collider whose name matches the expected point counts, so
							// out-of-order taps are ignored.
							if (item.collider.name == list_Points [rightActionsDone].name) {
								HelperStart (HelperType.Tap, list_Points[rightActionsDone].transform);
								tr = item.transform;
								break;
							}
						}
					}
				}
				if (tr && tr.name == list_Points[rightActionsDone].name) {
					SFX.Play ("magic - магия");
					tr.GetComponentInChildren<ParticleSystem> ().Pause(true);
					Destroy (Instantiate (effect, tr.position, Quaternion.identity), 3f);
					// Example: tapping Point0 sets vertex 0 and raises the count to 1. The line
					// then gets 2 vertices, and vertex 1 starts at the same spot, ready for the
					// next segment.
					linerenderer.SetPosition (rightActionsDone, tr.position);
					rightActionsDone++;
					linerenderer.SetVertexCount (rightActionsDone + 1);
					linerenderer.SetPosition (rightActionsDone, tr.position);
					if (rightActionsDone < list_Points.Count) {
						HelperStart (HelperType.Tap, list_Points[rightActionsDone].transform);
					}
					// With attempt at 6, all six points are needed. After one failed try attempt
					// is 5, so Point0 to Point4 are enough.
					if (rightActionsDone == attempt) {							   
						solved = true;
						Debug.Log ("SOLVED");
						HelperStop ();
						break;
					}

					list_Points [rightActionsDone <= attempt ? rightActionsDone : 0].SetActive (true);
					yield return new WaitForEndOfFrame ();
				}
				yield return null;
			}

			// After a timeout, the line, the timer, the progress and the visible points are reset,
			// and a line is spoken before the next try.
			if (!solved) {
				linerenderer.SetVertexCount (1);
				if (attempt > 1) { attempt--; }
				timer = 15f;
				rightActionsDone = 0;
				foreach (var item in list_Points) {
					item.SetActive (false);
				}
				if (sceneVersion == 0) {
					freezeCounter = 0;
				}
				while (pepaController.TalkDelayed ("hp - 36")) {
					yield return new WaitForEndOfFrame ();
				}

				Debug.Log ("Again");
			}
		}

		if (solved) {
			isSmallGameEnded = true;
			linerenderer.SetVertexCount (1);
			// Play followed by Stop is called on every particle system in the scene.
			foreach (var item in FindObjectsOfType<ParticleSystem>()) {
				item.Play ();
				item.Stop ();
			}
			SFX.Play ("Запеклось печенье");
		} 
        yield return null;
	}

	/// <summary>
	/// Disables the animator after 3 seconds, or enables it at once when _isStop is false.
	/// </summary>
	IEnumerator StopStartAnimation(Animator _anim, bool _isStop)
	{
		if (_isStop) {
			yield return new WaitForSeconds (3f);
			_anim.enabled = false;
		} else
			_anim.enabled = true;
	}

	IEnumerator JoyAnim(Animator _anim)
	{
		// Each Joy animation starts after a random delay of 0.1 to 1 second, so the characters
		// start cheering at different times.
		yield return new WaitForSeconds (Random.RandomRange (0.1f, 1f));
		_anim.Play ("Joy");
	}

	/// <summary>
	/// Maps placed pieces to a word: partsLeft 3 gives 2 placed, which returns "two". partsLeft 5,
	/// or any value outside 0 to 4, returns an empty string.
	/// </summary>
	string SwitchPhrase(int _partsLeft)
	{
		int num = 5 - _partsLeft;
		switch (num) {
		case 1:
			return "one";
		case 2:
			return "two";
		case 3:
			return "three";
		case 4:
			return "four";
		case 5:
			return "five";
		default:
			return string.Empty;
		}
	}
}
