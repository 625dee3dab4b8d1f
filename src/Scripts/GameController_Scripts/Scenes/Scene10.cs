/*
 * Runs the scene as one coroutine. It fades in, waits out an opening voice line and zooms in. It
 * then enables the wiping game until MaskCamera reports the task done, shows a win effect and
 * zooms out. After a closing line it walks the dragon to a point, waits for its end animation,
 * marks the scene complete and returns to the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using OBTAVEL_Tutorials;
using DG.Tweening;
using OBTAVEL_Prototype;

public class Scene10 : GameController
{
    MaskCamera maskCamera;
    public GameObject winEffect;
    public override void Awake()
    {
        base.Awake();
        FindCharacters();
        maskCamera = FindObjectOfType<MaskCamera>();
    }
    public override IEnumerator Process()
    {


        StartCoroutine(StaticParams.AutoFade());

        yield return new WaitForSeconds(1.2f);
        // Loops one frame at a time while TalkDelayed returns true. On false, TalkDelayed clears
        // its stored sound hash, so the next call starts a new clip.
        while (pepaController.TalkDelayed("hp - 28"))
        {
            yield return new WaitForEndOfFrame();
        }
        GetComponent<Animator>().Play("ZoomIN");
        yield return new WaitForSeconds(1.5f);


        maskCamera.isGameStarted = true;
        Scene10_Moch.instance.SetEnableDisable(true);
        // The tutorial finger repeats a wipe gesture at the WipeFingerTutor object's position and
        // calls Check on every update.
        finger = new FingerTutorial(new Wipe(GameObject.Find("WipeFingerTutor").transform.position).SetLoops(-1)).
              SetLoops(1000).OnUpdate(() =>
              {
                  Check();
              });
        finger.Play();
        while (!maskCamera.isTaskCompleted)
        {
            yield return new WaitForEndOfFrame();
        }
        Destroy(Instantiate(winEffect, GameObject.Find("Elements").transform.position, Quaternion.identity), 5f);
        Scene10_Moch.instance.SetEnableDisable(false);
        yield return new WaitForSeconds(3);

        GetComponent<Animator>().Play("ZoomOut");
        while (pepaController.TalkDelayed("hp - 19"))
        {
            yield return new WaitForEndOfFrame();
        }

        dragonController.Walk("Dragon_1");
        while (dragonController.WalkCheck())
        {
            yield return new WaitForEndOfFrame();
        }

        dragon_anim.Play("IPadSwipeEndScene");
        // The do-while always waits one frame first, so the animator has entered the new state
        // before CheckAnim reads it; a plain while could see the old state and exit at once.
        do
        {
            yield return new WaitForEndOfFrame();
        } while (dragonController.CheckAnim("IPadSwipeEndScene"));
        yield return new WaitForSeconds(1);
        MapProgressController.SetSceneCompleted();


        // Falls back to a direct fade to the map scene when no SceneLoader instance exists.
        if (SceneLoader.Instance)
        {
            SceneLoader.Instance.SwitchToScene(Scenes.Map);
        }
        else
            StartCoroutine(StaticParams.AutoFade("Map", true));
    }
}
