/*
 * A scripted scene runs as one coroutine. It fades in, plays two lines, then opens an animal panel
 * and waits for the player to click the YellowChicken entry. Wrong clicks play a sound and may
 * queue a hint. After the right choice, pepa shrinks away and an object appears at "TransPos". The
 * dragon then walks, animates and talks, the object is removed and pepa grows back. The scene ends
 * with more lines and an optional rating dialogue, then is marked complete and loads the map.
 */
using System.Collections;
using RateMePlugin;
using UnityEngine;
using Random = UnityEngine.Random;

public class Scene9 : GameController
{
    public GameObject effect;
    public GameObject sourceTransformationObj;
    bool onScreenPressed;
    bool choiceDone = false;

    public override IEnumerator Process()
    {
        // AutoFade runs as its own coroutine, and the 1.2 second wait gives it time before any
        // dialogue starts.
        StartCoroutine(StaticParams.AutoFade());
        yield return new WaitForSeconds(1.2f);

        // Each of these loops polls TalkDelayed once per frame and moves on only when it returns
        // false, so the steps run strictly one after another.
        while (dragonController.TalkDelayed("dr - 5 "))
        {
            yield return new WaitForEndOfFrame();
        }

        while (pepaController.TalkDelayed("hp - 13 "))
        {
            yield return new WaitForEndOfFrame();
        }

        // при выборе правильного сразу переходим
        // при 1 неправильном говорим hp-14 - там на выбери подсказку
        Panel_Animals.instance.ShowHide(true, "YellowChicken");

        // The loop checks for a click once per frame, and a click that hits nothing is ignored.
        while (!choiceDone)
        {
            if (Input.GetMouseButtonDown(0))
            {
                var hit = StaticParams.InputMethod();
                if (hit)
                {
                    if (hit.name == "YellowChicken")
                    {
                        choiceDone = true;
                        Panel_Animals.instance.ShowHide(false, string.Empty);
                        // Clearing the queue stops a pending hint line from playing over the
                        // success line.
                        Talker.instance.StopTalkingAndClearQueue();
                        pepaController.TalkQueue("hp - 26 ");
                        // The choice loop is left only after the success line stops.
                        yield return new WaitWhile(() => pepaController.amITalkingSomethingNow);
                    }
                    else
                    {
                        Debug.Log("Так меня легко найдет ледяной дракон");

                        // Checking whether pepa is already talking stops repeated wrong clicks
                        // from piling up hint lines.
                        if (!pepaController.amITalkingSomethingNow)
                            pepaController.TalkQueue("hp - 14 ");
                        SoundEffectsController.Play_By_Name("wrong(3)");
                    }
                }
            }

            yield return null;
        }

        // Each spawned effect is destroyed after 4 seconds.
        Destroy(Instantiate(effect, pepa_anim.transform.position, Quaternion.identity), 4);

        // MoveTowards steps the scale toward zero by Time.deltaTime * 4 per frame. A scale of
        // (1,1,1) is about 1.73 long, so it reaches zero in roughly 0.43 s, and MoveTowards lands
        // exactly on the target, so the equality test ends the loop.
        do
        {
            pepaController.transform.localScale = Vector3.MoveTowards(pepaController.transform.localScale, Vector3.zero,
                Time.deltaTime * 4);
            yield return new WaitForEndOfFrame();
        } while (Vector2.Distance(pepaController.transform.localScale, Vector3.zero) != 0);

        // GameObject.Find returns null if no "TransPos" object exists, so this line throws if it
        // is missing.
        GameObject goFish = Instantiate(sourceTransformationObj, GameObject.Find("TransPos").transform.position,
            Quaternion.identity);
        Destroy(Instantiate(effect, goFish.transform.position, Quaternion.identity), 4);

        // This object is shown only while the next line plays.
        GameObject eyes = Helpers.Find("Glaza (2)");
        eyes.SetActive(true);
        while (dragonController.TalkDelayed("dr - 6 "))
        {
            yield return new WaitForEndOfFrame();
        }

        eyes.SetActive(false);
        // Walk starts the move and WalkCheck is polled until it reports the walk has ended.
        dragonController.Walk("Dragon_1");
        do
        {
            yield return new WaitForEndOfFrame();
        } while (dragonController.WalkCheck());

        dragonController.WalkStop(WalkDirection.inverse);
        while (dragonController.TalkDelayed("dr - 7 "))
        {
            yield return new WaitForEndOfFrame();
        }

        dragonController.Walk("Dragon_2");
        do
        {
            yield return new WaitForEndOfFrame();
        } while (dragonController.WalkCheck());

        dragonController.WalkStop(WalkDirection.inverse);
        // CheckAnim is polled each frame, so the next line waits until this animation stops.
        dragon_anim.Play("ipadGet_dino");
        do
        {
            yield return new WaitForEndOfFrame();
        } while (dragonController.CheckAnim("ipadGet_dino"));

        while (dragonController.TalkDelayed("dr - 8 "))
        {
            yield return new WaitForEndOfFrame();
        }

        dragon_anim.Play("ipadLook_dino");
        do
        {
            yield return new WaitForEndOfFrame();
        } while (dragonController.CheckAnim("ipadLook_dino"));

        while (dragonController.TalkDelayed("dr - 16 "))
        {
            yield return new WaitForEndOfFrame();
        }


        // Destroy takes effect at the end of the frame, so goFish's position can still be read on
        // the next line.
        Destroy(goFish);
        Destroy(Instantiate(effect, goFish.transform.position, Quaternion.identity), 4);
        Destroy(Instantiate(effect, pepaController.transform.position, Quaternion.identity), 4);
        // pepa grows back to defaultPlayerSize at the same rate it shrank.
        do
        {
            pepaController.transform.localScale = Vector3.MoveTowards(pepaController.transform.localScale,
                pepaController.defaultPlayerSize, Time.deltaTime * 4);
            yield return new WaitForEndOfFrame();
        } while (Vector2.Distance(pepaController.transform.localScale, pepaController.defaultPlayerSize) != 0);

        while (pepaController.TalkDelayed("hp - 16 "))
        {
            yield return new WaitForEndOfFrame();
        }

        while (pepaController.TalkDelayed("hp - 27 "))
        {
            yield return new WaitForEndOfFrame();
        }

        while (dragonController.TalkDelayed("dr - 17 "))
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.3f);

        // The rating dialogue is shown only when a RateMeModule instance exists.
        if (RateMeModule.Instance)
        {
            RateMeModule.Instance.ShowDialogue(true);
        }

        yield return new WaitForSeconds(0.3f);

        // The scene is marked complete before any scene switch starts.
        MapProgressController.SetSceneCompleted();

        if (OBTAVEL_Prototype.SceneLoader.Instance)
        {
            OBTAVEL_Prototype.SceneLoader.Instance.SwitchToScene(OBTAVEL_Prototype.Scenes.Map);
        }
        else
        {
            // When there is no SceneLoader instance, the scene falls back to a fade into "Map".
            StartCoroutine(StaticParams.AutoFade("Map", true));
        }
    }
}
