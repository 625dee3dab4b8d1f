/*
 * Runs a cake scene as one coroutine script, with two mini-games inside it. ProcessFirst drives
 * the whole scene: it fades the candles in and turns on candleGame, which Update polls each frame
 * through GameCandles to let the player place five candles. It then plays dialogue and starts
 * SmallGame, a timed star-connecting puzzle. It waits on partsLeft and isSmallGameEnded, which
 * those games change. Awake must run first, because it gathers the scene objects, the
 * frozen-character records, the control mode and the scene version from PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Scene2: GameController {
	GameObject[] firesCandles;
	bool isOnCakePresed;
	bool isSmallGameEnded;
	public GameObject effect;
	public GameObject effect2;
	int sceneVersion;

	/// <summary>
	/// One record per non-player character: its freeze overlay child, that overlay's Animator and
	/// the character's own Animator, used by SmallGame and the joy animation.
	/// </summary>
	class Frozen {
		public int myFreezeTime;
		public GameObject goFreezeObj;
		public Animator animFrozen;
		public Animator animCharacter;
	}
	List<Frozen> list_Frozen = new List<Frozen>();

	bool controlSwipe;
	GameObject CakeBIG;
	GameObject[] masCharPlate;

	bool cakeGame;
	bool pressed;
	int layer;

	/// <summary>
	/// Candles still to place; starts at 5 and counts down to 0, which ends the candle game in
	/// ProcessFirst.
	/// </summary>
	int partsLeft = 5;

	bool candleGame;
	Transform hit;
	List<Scene8_VaseChild> list_Candles = new List<Scene8_VaseChild>();
	List<Scene8_VaseParent> list_CandlesPoses = new List<Scene8_VaseParent>();


	List<GameObject> list_Points = new List<GameObject>();
	LineRenderer linerenderer;

	/// <summary>
	/// Number of stars that must be tapped in order to solve SmallGame; it drops by one after each
	/// timed-out round, down to a minimum of 1.
	/// </summary>
	int attempt = 6;
	int rightActionsDone;
	float timer = 15.0f;
	bool solved;

	int freezeCounter;

	override public void Awake() {

		base.Awake();

		firesCandles = Helpers.FindAll("Candle_Fire");

		list_Points.Add(Helpers.Find("Point0"));
		list_Points.Add(Helpers.Find("Point1"));
		list_Points.Add(Helpers.Find("Point2"));
		list_Points.Add(Helpers.Find("Point3"));
		list_Points.Add(Helpers.Find("Point4"));
		list_Points.Add(Helpers.Find("Point5"));

		linerenderer = Helpers.Find("SmallGame").GetComponent<LineRenderer>();

		FindCharacters();

		CakeBIG = Helpers.Find("CakeBIG");


		masCharPlate = Helpers.FindAll("CharPlate");



		//заморозка персонажей - заполнение массива
		foreach (PlayerController allChar in GameObject.FindObjectsOfType<PlayerController>()) {
			if (allChar.playerType == PlayerType.other) {
				Frozen fr = new Frozen();
				// Includes inactive children, so a hidden FreezeCharacterR overlay is still found;
				// the first match wins.
				foreach (Transform c in allChar.GetComponentsInChildren<Transform>(true)) {
					if (c.name == "FreezeCharacterR") {
						fr.goFreezeObj = c.gameObject;
						break;
					}
				}
				fr.myFreezeTime = 0;
				fr.animFrozen = fr.goFreezeObj.GetComponent<Animator>();
				fr.animCharacter = allChar.GetComponent<Animator>();
				list_Frozen.Add(fr);
			}
		}



		// A missing key reads as 0, so drag mode is the default and any nonzero value selects tap
		// mode.
		controlSwipe = PlayerPrefs.GetInt("controlSwipe") == 0 ? true : false;

		sceneVersion = PlayerPrefs.GetInt("Scene2Version");
	}


	override public void Start() {
		base.Start();
		Helpers.Find("Cake2").SetActive(false);
		Helpers.Find("CakeBIG").SetActive(true);
		Helpers.Find("Plates").SetActive(false);

		StartCoroutine(ProcessFirst());
	}


	override public void Update() {

		GameCandles();
	}



	void GameCandles() {

		if (candleGame && partsLeft != 0) {
			if (controlSwipe) {

				if (Input.GetMouseButtonDown(0)) {
					// Swipe mode: press picks up a free candle, disables its collider so the
					// release raycast sees what lies under it, and lifts it to sorting order 100
					// while dragging.
					hit = StaticParams.InputMethod();
					if (hit && hit.name.Contains("TheCandle") && !hit.GetComponent<Scene8_VaseChild>().busyBack) {
						HelperStop();
						pressed = true;
						hit.GetComponent<BoxCollider2D>().enabled = false;
						hit.GetComponent<Scene8_VaseChild>().defaultSortingOrder = hit.GetComponent<SpriteRenderer>().sortingOrder;
						hit.GetComponent<SpriteRenderer>().sortingOrder = 100;

						SFX.Play("cake_fligh", 1);
					}
				}

				if (pressed) {
					Vector2 _mPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
					// Eases the candle toward the pointer each frame rather than snapping; at 60
					// fps it covers about 8% of the remaining gap per frame.
					hit.transform.position = (Vector3)Vector2.Lerp(hit.transform.position, _mPos, Time.deltaTime * 5.0f);

					if (Input.GetMouseButtonUp(0)) {
						pressed = false;
						RaycastHit2D hit_down = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
						if (hit_down.collider && hit_down && hit_down.collider.name.Contains("CakeBIG")) {

							// The slot is chosen by the count before decrementing, so the first
							// drop asks for slot 5 and the last for slot 1.
							Transform selected = hit_down.transform.GetComponent<Scene2_Cake>().GetCandlePos(partsLeft);

							StartCoroutine(MoveToCorrectPlace(hit.transform, selected));
							selected.GetComponent<Scene8_VaseParent>().isUsed = true;

							hit.transform.parent = hit_down.transform;

							partsLeft--;
							hit.GetComponent<Scene8_VaseChild>().placed = true;


							StartCoroutine(Say(SwitchPhrase(partsLeft)));

							SFX.Play("cake_hit-01", 1);

							RunHelper();

							PlacedCorrect(hit.GetComponent<Scene8_VaseChild>(), selected.GetComponent<Scene8_VaseParent>());
						}

						//если перетащенный объект не установлен на место, он возвращается на место
						if (!hit.GetComponent<Scene8_VaseChild>().placed) {
							hit.GetComponent<BoxCollider2D>().enabled = true;
							StartCoroutine(MoveBack(hit));
							RunHelper();
						}
					}
				}
			} else {

				if (Input.GetMouseButtonDown(0)) {
					//my tap
					Transform hit = StaticParams.InputMethod();

					if (hit && hit.name.Contains("TheCandle")) {
						pressed = true;
						layer = hit.GetComponent<SpriteRenderer>().sortingOrder;

						hit.GetComponent<SpriteRenderer>().sortingOrder = 100;

						Transform selected = CakeBIG.transform.GetComponent<Scene2_Cake>().GetCandlePos(partsLeft);

						StartCoroutine(MoveToCorrectPlace(hit.transform, selected));
						selected.GetComponent<Scene8_VaseParent>().isUsed = true;

						hit.transform.parent = CakeBIG.transform;

						partsLeft--;
						hit.GetComponent<Scene8_VaseChild>().placed = true;
						hit.GetComponent<SpriteRenderer>().sortingOrder = layer;

						hit.GetComponent<BoxCollider2D>().enabled = false;

						StartCoroutine(Say(SwitchPhrase(partsLeft)));

						RunHelper();

						PlacedCorrect(hit.GetComponent<Scene8_VaseChild>(), selected.GetComponent<Scene8_VaseParent>());


					}

					hit = null;
				}

			}
		}
	}

	/// <summary>
	/// задает свойство sortingOrder на основе значения укаказанной позиции
	/// </summary>
	/// <param name="_child">свеча</param>
	/// <param name="_parent">позиция</param>
	void PlacedCorrect(Scene8_VaseChild _child, Scene8_VaseParent _parent) {
		// Offsets every renderer in the candle, including inactive ones, by the slot's sorting
		// order; for example, a slot at 3 moves a flame at 2 up to 5, so candles on nearer slots
		// draw above farther ones.
		int _sortdefault = _parent.GetComponent<SpriteRenderer>().sortingOrder;
		foreach (Renderer ren in _child.GetComponentsInChildren<Renderer>(true)) {
			ren.sortingOrder += _sortdefault;
		}
	}

	/// <summary>
	/// определение свечи и позиции для помощника
	/// </summary>
	void RunHelper() {
		// Points the drag hint from the first unplaced candle to the first unused slot, in the
		// order ProcessFirst collected them; no hint starts when every slot is used.
		Scene8_VaseChild _child = null;
		foreach (Scene8_VaseChild child in list_Candles) {
			if (!child.placed) {
				_child = child;
				break;
			}
		}

		Scene8_VaseParent _pose = null;
		foreach (Scene8_VaseParent pose in list_CandlesPoses) {
			if (!pose.isUsed) {
				_pose = pose;
				HelperStart(HelperType.DragNDrop, _child.transform, _pose.transform.position, 2f);
				break;
			}
		}
	}

	IEnumerator ProcessFirst() {

		//Стоим, подходит Дракон - начинается игра с огнем

		//при старте все свечи невидны
		foreach (Transform tr in CakeBIG.GetComponentsInChildren<Transform>(true)) {
			if (tr.name.Contains("TheCandle")) {
				list_Candles.Add(tr.GetComponent<Scene8_VaseChild>());
			} else if (tr.name.Contains("CandlePos")) {
				list_CandlesPoses.Add(tr.GetComponent<Scene8_VaseParent>());
			}
		}
		foreach (Scene8_VaseChild child in list_Candles) {
			StaticParams.SetColor(child.gameObject, 0);
		}

		//бледный фон
		StartCoroutine(StaticParams.AutoFade());
		yield return new WaitForSeconds(1.2f);

		// Each TalkDelayed loop polls once per frame until that line of dialogue reports it is
		// finished, which keeps the script strictly sequential.
		while (pepaController.TalkDelayed("hp - 3 ") == true) {
			yield return new WaitForEndOfFrame();
		}


		//свечи подлетают
		GameObject srcEff = Resources.Load<GameObject>("Scene2/2D_PickItem_02");
		foreach (Scene8_VaseChild child in list_Candles) {
			child.gameObject.SetActive(true);
			StartCoroutine(StaticParams.LerpColor(child.gameObject, 1.0f, 1.0f));

			// The pickup effect spawned at each candle is destroyed after 5 seconds.
			Destroy(Instantiate(srcEff, child.transform.position, Quaternion.identity), 5);
		}

		//подсказка появляется
		RunHelper();
		candleGame = true;

		// Polled every half second; partsLeft reaches 0 only through GameCandles.
		while (partsLeft != 0) {
			yield return new WaitForSeconds(0.5f);
		}

		candleGame = false;
		HelperStop();
		yield return new WaitForSeconds(0.3f);


		//свечи горят
		pepaController.SetMagic();

		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(2.5f);

		// Each character starts its joy animation after its own random delay, so they do not move
		// in unison.
		foreach (Frozen frozen in list_Frozen) {
			StartCoroutine(JoyAnim(frozen.animCharacter));
		}


		foreach (GameObject c in firesCandles) {
			c.SetActive(true);
		}


		//идем на экран
		while (pepaController.TalkDelayed("hp - 5 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		GetComponent<Animator>().Play("Zoom");
		dragonController.Walk("Dragon_1");
		// Do-while gives the walk at least one frame to begin before WalkCheck is tested.
		do {
			yield return new WaitForEndOfFrame();
		} while (dragonController.WalkCheck());


		//Смотрю в ipad
		while (pepaController.TalkDelayed("hp - 6 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		while (dragonController.TalkDelayed("dr - 1 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		while (pepaController.TalkDelayed("hp - 7 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		while (dragonController.TalkDelayed("dr - 2 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		while (pepaController.TalkDelayed("hp - 8 ") == true) {
			yield return new WaitForEndOfFrame();
		}



		StartCoroutine(SmallGame());


		// SmallGame sets this flag only once it is solved, so the scene cannot go on after a
		// failed round.
		while (!isSmallGameEnded) {
			yield return new WaitForSeconds(0.5f);
		}
		//Дракон кивает
		dragon_anim.Play("Idle");

		Helpers.Find("MagicEffectPos").SetActive(true);

		pepa_anim.Play("MagicSwipe");

		// Waits at least one frame so the MagicSwipe state is active before CheckAnim is polled.
		do {
			yield return new WaitForEndOfFrame();
		} while (pepaController.CheckAnim("MagicSwipe"));

		yield return new WaitForSeconds(2.3f);

		while (pepaController.TalkDelayed("hp - 9 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		while (pepaController.TalkDelayed("hp - 10 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		while (dragonController.TalkDelayed("dr - 3 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		while (pepaController.TalkDelayed("hp - 11 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		while (dragonController.TalkDelayed("dr - 4 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		while (pepaController.TalkDelayed("hp - 12 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(0.1f);
		dragon_anim.Play("IPadSwipeEndScene");

		do {
			yield return new WaitForEndOfFrame();
		} while (dragonController.CheckAnim("IPadSwipeEndScene"));


		yield return new WaitForSeconds(0.3f);

		MapProgressController.SetSceneCompleted();
		// Marks the scene complete before leaving, then uses the scene loader if one exists and
		// otherwise falls back to a fade into the Map scene.
		if (OBTAVEL_Prototype.SceneLoader.Instance) {
			OBTAVEL_Prototype.SceneLoader.Instance.SwitchToScene(OBTAVEL_Prototype.Scenes.Map);
		} else {
			StartCoroutine(StaticParams.AutoFade("Map"));
		}
	}



	IEnumerator SmallGame() {

		//делаем видимым линию игры
		linerenderer.gameObject.SetActive(true);

		// In scene version 0 the other characters are shown frozen, and their own animators stop 3
		// seconds later.
		if (sceneVersion == 0) {

			foreach (Frozen frozen in list_Frozen) {
				frozen.goFreezeObj.SetActive(true);
				frozen.animFrozen.SetBool("freeze", true);
				StartCoroutine(StopStartAnimation(frozen.animCharacter, true));
			}
		}



		HelperStart(HelperType.Tap, list_Points[0].transform, null);

		while (solved == false) {

			dragon_anim.Play("DancingWithBuben");

			list_Points[0].SetActive(true);
			linerenderer.SetPosition(0, list_Points[0].transform.position);

			// A 15-second round in which stars must be tapped in list order; only a hit on the
			// current target star counts, and other taps are ignored.
			while (timer > 0.0f) {

				timer -= Time.deltaTime;

				Transform selectedStar = null;
				if (Input.GetMouseButtonDown(0)) {
					Vector3 clickPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					RaycastHit2D[] hits = Physics2D.RaycastAll(clickPosition, Vector2.zero);

					if (hits != null) {
						foreach (RaycastHit2D hit in hits) {
							if (hit.collider.name == list_Points[rightActionsDone].name) {
								selectedStar = hit.transform;
								HelperStop();
								break;
							}
						}

					}
				}
				if (selectedStar && selectedStar.name == list_Points[rightActionsDone].name) {
					SFX.Play("magic - магия", 1);
					selectedStar.GetComponentInChildren<ParticleSystem>().Pause(true);
					Destroy(Instantiate(effect, selectedStar.position, Quaternion.identity), 3.0f);
					// The line's last vertex moves to the tapped star, and a new vertex is added
					// there to become the next segment's start. With attempt 6, tapping Point0 to
					// Point5 brings rightActionsDone to 6 and solves the puzzle.
					linerenderer.SetPosition(rightActionsDone, selectedStar.position);
					rightActionsDone++;
					linerenderer.SetVertexCount(rightActionsDone + 1);
					linerenderer.SetPosition(rightActionsDone, selectedStar.position);

					if (rightActionsDone == attempt) {
						//ВСЕ СОЕДИНЕНО
						solved = true;
						Debug.Log("SOLVED");
						break;
					} else {
						//появились новые позиции
						list_Points[(rightActionsDone <= attempt ? rightActionsDone : 0)].SetActive(true);
					}
					yield return new WaitForEndOfFrame();
				}
				yield return null;
			}
			// On timeout, the line collapses to one vertex, progress and stars reset, and the next
			// round needs one star fewer; after one failure, Point0 to Point4 are enough.
			if (solved == false) {

				linerenderer.SetVertexCount(1);

				if (attempt > 1) {
					attempt--;
				}

				timer = 15.0f;
				rightActionsDone = 0;

				//отключаем точки
				foreach (GameObject point in list_Points) {
					point.SetActive(false);
				}

				if (sceneVersion == 0) {
					freezeCounter = 0;
				}

				while (pepaController.TalkDelayed("hp - 36") == true) {
					yield return new WaitForEndOfFrame();
				}

				Debug.Log("Again");
			}
		}



		if (solved) {

			isSmallGameEnded = true;
			linerenderer.SetVertexCount(1);

			//removing all particles
			ParticleSystem[] visParticles = GameObject.FindObjectsOfType<ParticleSystem>();
			// Every particle system in the scene is played and then stopped, which also covers the
			// star sparkles paused when tapped.
			foreach (ParticleSystem par in visParticles) {
				par.Play();
				par.Stop();
			}

			SFX.Play("Запеклось печенье", 1);
		}

		yield return null;
	}



	private IEnumerator StopStartAnimation(Animator _anim, bool _isStop) {
		if (_isStop) {
			yield return new WaitForSeconds(3.0f);
			// Disabling the Animator freezes the character in its current pose 3 seconds after the
			// freeze overlay starts.
			_anim.enabled = false;
		} else {
			_anim.enabled = true;
		}

	}

	private IEnumerator JoyAnim(Animator _anim) {
		yield return new WaitForSeconds(Random.RandomRange(0.1f, 1.0f));
		_anim.Play("Joy");
	}

	string SwitchPhrase(int _partsLeft) {
		// Maps the remaining count to the number of candles placed: 4 left gives "one" and 0 left
		// gives "five". 5 left falls to the default and returns an empty string.
		int _number = 5 - _partsLeft;
		switch (_number) {
			case 1: return "one";
			case 2: return "two";
			case 3: return "three";
			case 4: return "four";
			case 5: return "five";
			default: return string.Empty;
		}
	}
}
