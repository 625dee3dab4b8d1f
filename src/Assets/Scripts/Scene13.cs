/*
 * Plays a scripted scene as one coroutine in which each step polls a check every frame before
 * moving on. After a fade-in and two dialogue lines, the player must tap the "BrownLizard" entry
 * on the animal panel, and every other tap gets a hint line and an error sound. The correct choice
 * shrinks the character away and spawns a transformation object at "TransPos", while the dragon
 * speaks, walks two waypoints and plays two animations. The object is then removed, the character
 * regrows to its default size, closing lines play, completion is recorded and the map loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using OBTAVEL_Prototype;

public class Scene13 : GameController
{

    /// <summary>
    /// Particle prefab used at each transformation moment. Each spawned copy is destroyed after 4
    /// seconds.
    /// </summary>
    public GameObject effect;

    public GameObject sourceTransformationObj;

    private bool onScreenPressed;

    /// <summary>
    /// Becomes true only on a tap on "BrownLizard", which ends the choice loop.
    /// </summary>
    private bool choiceDone;

    public override IEnumerator Process()
    {
        StartCoroutine(StaticParams.AutoFade());
        yield return new WaitForSeconds(1.2f);
        // Each dialogue step blocks by polling TalkDelayed once per frame until it returns false.
        while (dragonController.TalkDelayed("dr - 5 "))
        {
            yield return new WaitForEndOfFrame();
        }
        while (pepaController.TalkDelayed("hp - 13 "))
        {
            yield return new WaitForEndOfFrame();
        }
        Panel_Animals.instance.ShowHide(true, "BrownLizard");
        // The yield at the end of each pass keeps this loop to one input check per frame.
        while (!choiceDone)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Transform hit = StaticParams.InputMethod();
                if (hit)
                {
                    if (hit.name == "BrownLizard")
                    {
                        choiceDone = true;
                        Panel_Animals.instance.ShowHide(false, "BrownLizard");
                        // The queue is cleared so a pending wrong-choice hint cannot play before
                        // the confirmation line.
                        Talker.instance.StopTalkingAndClearQueue();
                        pepaController.TalkQueue("hp - 32 ");
                        yield return new WaitWhile(() => pepaController.amITalkingSomethingNow);
                    }
                    else
                    {
                        Debug.Log("Так меня легко найдет ледяной дракон");
                        // The hint is queued only when silent, so repeated wrong taps don't pile
                        // up lines. The error sound still plays on each one.
                        if (!pepaController.amITalkingSomethingNow)
                        {
                            pepaController.TalkQueue("hp - 14 ");
                        }
                        SoundEffectsController.Play_By_Name("wrong(3)");
                    }
                }
            }
            yield return null;
        }
        Destroy(Instantiate(effect, pepa_anim.transform.position, Quaternion.identity), 4.0f);
        do
        {
            // The scale shrinks at up to 4 units per second, about 0.43 s from (1,1,1). Only x and
            // y are compared, and MoveTowards reaches zero exactly, so the loop ends.
            pepaController.transform.localScale = Vector3.MoveTowards(pepaController.transform.localScale, Vector3.zero, Time.deltaTime * 4.0f);
            yield return new WaitForEndOfFrame();
        }
        while(Vector2.Distance(pepaController.transform.localScale, Vector3.zero) != 0.0f);
        GameObject goFish = (GameObject)Instantiate(sourceTransformationObj, GameObject.Find("TransPos").transform.position, Quaternion.identity);
        Destroy(Instantiate(effect, goFish.transform.position, Quaternion.identity), 4.0f);
        // These eyes are shown only for the dragon's next line.
        GameObject eyes = Helpers.Find("Glaza (2)");
        eyes.SetActive(true);
        while (dragonController.TalkDelayed("dr - 6 "))
        {
            yield return new WaitForEndOfFrame();
        }
        eyes.SetActive(false);
        // The walk uses the default speed argument. WalkCheck is polled until the walk ends, and
        // then the dragon is stopped with the inverse direction.
        dragonController.Walk("Dragon_1");
        do
        {
            yield return new WaitForEndOfFrame();
        }
        while(dragonController.WalkCheck());
        dragonController.WalkStop(WalkDirection.inverse);
        while (dragonController.TalkDelayed("dr - 7 "))
        {
            yield return new WaitForEndOfFrame();
        }
        dragonController.Walk("Dragon_2");
        do
        {
            yield return new WaitForEndOfFrame();
        }
        while(dragonController.WalkCheck());
        dragonController.WalkStop(WalkDirection.inverse);
        // The animation plays until CheckAnim stops reporting it, and only then does the next line
        // start.
        dragon_anim.Play("ipadGet_dino");
        do
        {
            yield return new WaitForEndOfFrame();
        }
        while(dragonController.CheckAnim("ipadGet_dino"));
        while (dragonController.TalkDelayed("dr - 8 "))
        {
            yield return new WaitForEndOfFrame();
        }
        dragon_anim.Play("ipadLook_dino");
        do
        {
            yield return new WaitForEndOfFrame();
        }
        while(dragonController.CheckAnim("ipadLook_dino"));
        while (dragonController.TalkDelayed("dr - 20 "))
        {
            yield return new WaitForEndOfFrame();
        }
        // Destroy is applied at the end of the frame, so the object's position can still be read
        // for the effect below.
        Destroy(goFish);
        Destroy(Instantiate(effect, goFish.transform.position, Quaternion.identity), 4.0f);
        Destroy(Instantiate(effect, pepaController.transform.position, Quaternion.identity), 4.0f);
        do
        {
            // The character grows back toward defaultPlayerSize at the same rate and stops exactly
            // on it.
            pepaController.transform.localScale = Vector3.MoveTowards(pepaController.transform.localScale, pepaController.defaultPlayerSize, Time.deltaTime * 4.0f);
            yield return new WaitForEndOfFrame();
        }
        while(Vector2.Distance(pepaController.transform.localScale, pepaController.defaultPlayerSize) != 0.0f);
        while (pepaController.TalkDelayed("hp - 16 "))
        {
            yield return new WaitForEndOfFrame();
        }
        while (pepaController.TalkDelayed("hp - 33 "))
        {
            yield return new WaitForEndOfFrame();
        }
        while (dragonController.TalkDelayed("dr - 21 "))
        {
            yield return new WaitForEndOfFrame();
        }
        // Completion is saved, then SceneLoader switches to the map, or AutoFade loads "Map" when
        // no loader instance exists.
        MapProgressController.SetSceneCompleted();
        if (SceneLoader.Instance)
        {
            SceneLoader.Instance.SwitchToScene(Scenes.Map);
        }
        else
        {
            StartCoroutine(StaticParams.AutoFade("Map", true));
        }
    }

}
