/*
 * A loader kept across scene loads. SwitchToScene records the target, fades a black overlay in
 * over about a second, then loads the scene named after the target's Scenes value and makes it
 * current. Instance points to the last loader awoken.
 */
using System.Collections;
using UnityEngine;

namespace OBTAVEL_Prototype
{
    public class SceneLoader : MonoBehaviour
    {
        public static SceneLoader Instance;

        Scenes targetScene = Scenes.Sample;
        Scenes currentScene = Scenes.Sample;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void SwitchToScene(Scenes _scene)
        {
            SetTargetScene(_scene);
            StartCoroutine(Switch());
        }

        //the target is read after the fade: a target set during the fade wins
        IEnumerator Switch()
        {
            yield return StartCoroutine(StaticParams.LerpColor(StaticParams.FadeOverlay(0), 1, 1));
            // The current scene changes only here, so during the fade GetCurrentScene still gives
            // the scene being left.
            currentScene = targetScene;
            Application.LoadLevel(targetScene.ToString());
        }

        public Scenes GetTargetScene()
        {
            return targetScene;
        }

        public void SetTargetScene(Scenes _scene)
        {
            targetScene = _scene;
        }

        public Scenes GetCurrentScene()
        {
            return currentScene;
        }
    }
}
