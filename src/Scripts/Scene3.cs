/*
 * Runs one cutscene as a single coroutine that steps through dialogue, a player choice, a
 * transformation and the dragon's reaction, then leaves for the map. Each dialogue step calls
 * TalkDelayed every frame until it returns false. Each walk or animation step polls the dragon
 * controller the same way, so every step starts only after the previous one ends. The only branch
 * driven by the player is the animal choice. After it, Pepa shrinks to zero and is replaced by a
 * fish object, and the fish is removed again once the dragon's lines end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scene3: GameController {
	public GameObject effect;
	public GameObject sourceTransformationObj;

	bool onScreenPressed;
	/// <summary>
	/// Set only when the player clicks the OrangeFox object, which ends the choice loop.
	/// </summary>
	bool choiceDone;

	#region override

	public override IEnumerator Process() {


		//бледный фон
		StartCoroutine(StaticParams.AutoFade());
		yield return new WaitForSeconds(1.2f);

		//плохой пример 
		while (dragonController.TalkDelayed("dr - 5 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		//выбор зверя
		while (pepaController.TalkDelayed("hp - 13 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		Panel_Animals.instance.ShowHide(true, "OrangeFox");

		// Clicks are polled once per frame. A hit on any other object plays the wrong sound, and
		// the hp - 14 line is queued only when Pepa is silent, so repeated misses don't stack up
		// lines.
		while (!choiceDone) {
			//player's adjust
			if (Input.GetMouseButtonDown(0)) {
				Transform hit = StaticParams.InputMethod();
				if (hit) {
					if (hit.name == "OrangeFox") {
						choiceDone = true;
						Panel_Animals.instance.ShowHide(false, string.Empty);
						// Clears any queued hint lines before the success line is queued.
						Talker.instance.StopTalkingAndClearQueue();
						pepaController.TalkQueue("hp - 20 ", false);
						yield return new WaitWhile(() => pepaController.amITalkingSomethingNow);
					} else {
						Debug.Log("Так меня легко найдет ледяной дракон");
						if (!pepaController.amITalkingSomethingNow)
							pepaController.TalkQueue("hp - 14 ", false);
						//звук не подходит
						SoundEffectsController.Play_By_Name("wrong(3)");
					}
				}
			}
			yield return null;
		}


		//пепа исчезает и появляется рыба
		Destroy(Instantiate(effect, pepa_anim.transform.position, Quaternion.identity), 4.0f);
		do {
			// The scale steps by 4 times the frame time. At 60 fps this is about 0.067 per frame,
			// so a scale of (1,1,1), whose length is about 1.73, reaches zero in about 26 frames.
			// MoveTowards clamps to its target, so the exact != 0 test ends the loop.
			pepaController.transform.localScale = Vector3.MoveTowards(pepaController.transform.localScale, Vector3.zero, Time.deltaTime * 4.0f);
			yield return new WaitForEndOfFrame();
		} while (Vector2.Distance(pepaController.transform.localScale, Vector3.zero) != 0);

		GameObject goFish = Instantiate(sourceTransformationObj, GameObject.Find("TransPos").transform.position, Quaternion.identity) as GameObject;
		Destroy(Instantiate(effect, goFish.transform.position, Quaternion.identity), 4.0f);

		//дракон удивлен
		GameObject eyes = Helpers.Find("Glaza (2)");
		eyes.SetActive(true);


		while (dragonController.TalkDelayed("dr - 6 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		eyes.SetActive(false);

		//дракон присаживается	
		dragonController.Walk("Dragon_1");
		// The do-while waits at least one frame before asking WalkCheck whether the walk is still
		// running.
		do {
			yield return new WaitForEndOfFrame();
		} while (dragonController.WalkCheck());

		dragonController.WalkStop(WalkDirection.inverse);


		while (dragonController.TalkDelayed("dr - 7 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		//подошел
		dragonController.Walk("Dragon_2");
		do {
			yield return new WaitForEndOfFrame();
		} while (dragonController.WalkCheck());

		dragonController.WalkStop(WalkDirection.inverse);

		dragon_anim.Play("ipadGet_dino");

		do {
			yield return new WaitForEndOfFrame();
		} while (dragonController.CheckAnim("ipadGet_dino"));

		while (dragonController.TalkDelayed("dr - 8 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		dragon_anim.Play("ipadLook_dino");

		do {
			yield return new WaitForEndOfFrame();
		} while (dragonController.CheckAnim("ipadLook_dino"));

		while (dragonController.TalkDelayed("dr - 12 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		//все возвращается
		Destroy(goFish);
		// Destroy takes effect at the end of the frame, so goFish's position can still be read
		// here.
		Destroy(Instantiate(effect, goFish.transform.position, Quaternion.identity), 4.0f);
		Destroy(Instantiate(effect, pepaController.transform.position, Quaternion.identity), 4.0f);
		do {
			// Grows Pepa back to her default size at the same rate she shrank.
			pepaController.transform.localScale = Vector3.MoveTowards(pepaController.transform.localScale, pepaController.defaultPlayerSize, Time.deltaTime * 4.0f);
			yield return new WaitForEndOfFrame();
		} while (Vector2.Distance(pepaController.transform.localScale, pepaController.defaultPlayerSize) != 0);


		//реплики
		while (pepaController.TalkDelayed("hp - 16 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		while (pepaController.TalkDelayed("hp - 21 ") == true) {
			yield return new WaitForEndOfFrame();
		}

		while (dragonController.TalkDelayed("dr - 11 ") == true) {
			yield return new WaitForEndOfFrame();
		}


		// The scene is marked completed before leaving. A present SceneLoader handles the switch,
		// otherwise the fade coroutine loads "Map".
		MapProgressController.SetSceneCompleted();
		if (OBTAVEL_Prototype.SceneLoader.Instance) {
			OBTAVEL_Prototype.SceneLoader.Instance.SwitchToScene(OBTAVEL_Prototype.Scenes.Map);
		} else {
			StartCoroutine(StaticParams.AutoFade("Map"));
		}
	}


	#endregion
}
