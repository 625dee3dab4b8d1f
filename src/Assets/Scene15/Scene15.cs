/*
 * Runs one scene as a single scripted coroutine. It fades in and plays opening lines, then waits
 * in a tap loop until the player picks WhiteBird. After that it swaps the character for a
 * transformed instance, plays the dragon and tablet sequence, records the scene as complete and
 * returns to the map. Each TalkDelayed, WalkCheck and CheckAnim loop polls once per frame and
 * moves on only when the call returns false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL_Prototype;

public class Scene15 : GameController {

    public GameObject effect;
    public GameObject effectBloomIpad;
    public GameObject sourceTransformationObj;
    public GameObject sourceIpad;
    private GameObject transformedPepa;

    private bool onScreenPressed;
    private bool choiceDone;

    public override IEnumerator Process()
    {

        StartCoroutine(StaticParams.AutoFade());
        yield return new WaitForSeconds(1.2f);

        while (dragonController.TalkDelayed("dr - 5 "))
        {
            yield return new WaitForEndOfFrame();
        }



        while (pepaController.TalkDelayed("hp - 13 "))
        {
            yield return new WaitForEndOfFrame();
        }





        Panel_Animals.instance.ShowHide(true, "WhiteBird");



        //-------------------------------------------------------
        //###################МИНИ ИГРА
        //-------------------------------------------------------
       
        while (!choiceDone)
        {
            // Input is checked only on the frame the button goes down.
            if (Input.GetMouseButtonDown(0))
            {
                Transform hit = StaticParams.InputMethod();
                if (hit)
                {
                    // The tap loop ends only after a hit on WhiteBird.
                    if (hit.name == "WhiteBird")
                    {
                        Panel_Animals.instance.ShowHide(false, "WhiteBird");
                        choiceDone = true;
                        // The talker queue is cleared first so that hint lines still queued from
                        // wrong taps do not play after the correct line.
                        Talker.instance.StopTalkingAndClearQueue();
                        pepaController.TalkQueue("hp - 38 ", false);
                        yield return new WaitWhile(() => pepaController.amITalkingSomethingNow);

                    }
                    else
                    {
                        Debug.Log("Так меня легко найдет ледяной дракон");
                        // A hint line is queued only if Pepa is silent, so repeated wrong taps do
                        // not stack lines. The wrong-answer sound plays on every miss.
                        if (!pepaController.amITalkingSomethingNow)
                        {
                            pepaController.TalkQueue("hp - 14 ",false);
                        }

                        SoundEffectsController.Play_By_Name("wrong(3)");
                    }
                }



            }
            // Yielding one frame lets GetMouseButtonDown report fresh input on the next pass.
            yield return null;
        }

      


        // The spawned effect is destroyed after 4 seconds; the same pattern is used for every
        // effect below.
        Destroy(Instantiate(effect, pepa_anim.transform.position, Quaternion.identity), 4);

        do
        {
            // MoveTowards shrinks the scale by up to deltaTime*4 per frame, so a scale of 1
            // reaches zero in about 0.25 s. It lands exactly on zero, so the exact-zero exit test
            // does end the loop.
            pepaController.transform.localScale = Vector3.MoveTowards(pepaController.transform.localScale, Vector3.zero, Time.deltaTime * 4);
            yield return new WaitForEndOfFrame();
        }
        while (Vector2.Distance(pepaController.transform.localScale, Vector3.zero) != 0);




        //Сыплем большие пузыри, включаем трансформацию персонажа
        transformedPepa = Instantiate(sourceTransformationObj, pepa_anim.transform.position, Quaternion.identity) as GameObject;
        Destroy(Instantiate(effect, transformedPepa.transform.position, Quaternion.identity), 4);

        transformedPepa.GetComponent<PlayerController>().Walk("TransPos");

        //Сведение глаз на месте
        GameObject eyes = Helpers.Find("Glaza (2)");
        // The eyes stay visible only while the dragon line plays and are hidden right after it.
        eyes.SetActive(true);

        //Фраза простреливает глаза 
        while (dragonController.TalkDelayed("dr - 22"))
        {
            yield return new WaitForEndOfFrame();
        }
        //Дез фразы - убираем глаза
        eyes.SetActive(false);

        //Плащ надет
        while (pepaController.TalkDelayed("hp - 39"))
        {
            yield return new WaitForEndOfFrame();
        }






        //***************Вывести динозаврик на ИПАДЕ*************** 

        GameObject goDinoTablet = Helpers.Find("tablet");
        Destroy(Instantiate(effectBloomIpad, goDinoTablet.transform.position, Quaternion.identity), 4);
        // Two seconds pass between the tablet bloom and the next line.
        yield return new WaitForSeconds(2);
        //Колдую
        while (pepaController.TalkDelayed("hp - 40"))
        {
            yield return new WaitForEndOfFrame();
        }
        Destroy(Instantiate(effect, goDinoTablet.transform.position, Quaternion.identity), 4);


        // The transformed instance is deactivated, not destroyed, so its position is still valid
        // for the effect spawned next.
        transformedPepa.SetActive(false);
        Destroy(Instantiate(effect, transformedPepa.transform.position, Quaternion.identity), 4);

        //красава! кричит дракончик

        while (dragonController.TalkDelayed("dr - 23"))
        {
            yield return new WaitForEndOfFrame();
        }

        dragonController.Walk("Dragon_1");
        while (dragonController.WalkCheck())
        {
            yield return new WaitForEndOfFrame();
        }

        // WalkStop sets which way the dragon faces after each walk.
        dragonController.WalkStop(WalkDirection.left);
        //Можно и мне посмотреть, что ты там надумал.
        while (dragonController.TalkDelayed("dr - 7 "))
        {
            yield return new WaitForEndOfFrame();
        }

        dragonController.Walk("Dragon_2");
        while (dragonController.WalkCheck())
        {
            yield return new WaitForEndOfFrame();
        }

        dragonController.WalkStop(WalkDirection.right);


        dragon_anim.Play("ipadGet_dino");

        // The do-while yields one frame before the first CheckAnim call, which gives the animator
        // time to enter the new state.
        do
        {
            yield return new WaitForEndOfFrame();
        } while (dragonController.CheckAnim("ipadGet_dino"));
        //А теперь смотрим...
        while (dragonController.TalkDelayed("dr - 8 ")) 
        {
            yield return new WaitForEndOfFrame();
        }
        //даёт ипад в руки
        dragon_anim.Play("ipadLook_dino");


        do
        {
            yield return new WaitForEndOfFrame();
        } while (dragonController.CheckAnim("ipadLook_dino"));


        while (pepaController.TalkDelayed("hp - 41"))
        {

            yield return new WaitForEndOfFrame();
        }


        dragon_anim.Play("Cry");
        SoundEffectsController.Play_By_Name_Delayed("plazet -динозаврик плачет");
        // A fixed 6-second pause covers the crying animation and sound.
        yield return new WaitForSeconds(6f);


        while (dragonController.TalkDelayed("dr - 24"))
        {
            yield return new WaitForEndOfFrame();
        }


        // The scene is marked complete before the preference is written and before the scene
        // switches.
        MapProgressController.SetSceneCompleted();
        yield return new WaitForSeconds(1f);
        PlayerPrefs.SetInt("Scene2Version", 1);

        if (SceneLoader.Instance)
        {
            SceneLoader.Instance.SwitchToScene(Scenes.Map);
        }
        else
        {
            // Without a SceneLoader instance, a fade that loads "Map" is used instead.
            StartCoroutine(StaticParams.AutoFade("Map", true));
        }
    }
}
