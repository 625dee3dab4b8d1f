/*
 * Plays one of two scripted sequences for this scene, picked in Awake from the stored
 * "Scene1Version" preference: 0 runs the first, any other value the second. Both start a fade,
 * seat every character and then wait frame by frame on sound or dialogue calls before leaving. The
 * first marks the scene completed and goes to the map. The second resets the preference to 0 and
 * goes to the main menu. Each uses SceneLoader when an instance exists and otherwise falls back to
 * a fade that loads the scene by name.
 */
using System.Collections;
using UnityEngine;
using OBTAVEL_Tutorials;
using DG.Tweening;
using UnityEngine.SceneManagement;
using OBTAVEL_Prototype;

public class Scene1 : GameController
{
    int sceneVersion = 0;
    public override void Awake()
    {
        FindCharacters();
        // GetInt gives 0 when the key has never been set, so a fresh install plays the first
        // sequence.
        sceneVersion = PlayerPrefs.GetInt("Scene1Version");
    }
    public override void Start()
    {
        if (sceneVersion == 0)
        {
            StartCoroutine(ProcessFirst());
        }
        else
        {
            StartCoroutine(ProcessSecond());
        }
    }

    IEnumerator ProcessSecond()
    {
        foreach (var item in list_AllPlayers)
        {
            item.SetSit(true);
        }
        // With the Animator off, the camera position and size below are set directly instead of
        // through the "Zoom" state the first sequence plays.
        GetComponent<Animator>().enabled = false;
        transform.position = new Vector3(-0.25f, -0.89f, -10);
        Camera.main.orthographicSize = 2.522766f;
        foreach (var item in Helpers.FindAll("FreezeCharacter"))
        {
            item.SetActive(false);
        }
        StartCoroutine(StaticParams.AutoFade());
        yield return new WaitForSeconds(1.2f);


        // Each of these loops polls once per frame and moves on only when the call returns false.
        while (pepaController.TalkDelayed("hp - 44"))
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(3);

        // Resetting to 0 makes the next visit run the first sequence again unless the value is set
        // elsewhere.
        PlayerPrefs.SetInt("Scene1Version", 0);
        if (SceneLoader.Instance)
        {
            SceneLoader.Instance.SwitchToScene(Scenes.MainMenu);
        }
        else
            StartCoroutine(StaticParams.AutoFade("MainMenu", true));
    }
    IEnumerator ProcessFirst()
    {
        StartCoroutine(StaticParams.AutoFade());
        foreach (var item in list_AllPlayers)
        {
            item.SetSit(true);
        }
        yield return new WaitForSeconds(1.2f);
        GetComponent<Animator>().Play("Zoom");
        int tmpHash = SoundEffectsController.Play_By_Name_Delayed("n - 1");

        while (SoundEffectsController.IsThisClipEnded(tmpHash))
        { yield return new WaitForEndOfFrame(); }

        while (pepaController.TalkDelayed("hp - 1 "))
        {
            yield return new WaitForEndOfFrame();
        }
        while (pepaController.TalkDelayed("hp - 2 "))
        {
            yield return new WaitForEndOfFrame();
        }


        MapProgressController.SetSceneCompleted();
        if (SceneLoader.Instance)
        {
            SceneLoader.Instance.SwitchToScene(Scenes.Map);
        }
        else
            StartCoroutine(StaticParams.AutoFade("Map", true));
    }
}
