// The tests' host: it does Unity's part (scenes built as the game's scene files would hold them, clips handed in)
// through UnityEngine.Host, and puts the game's own statics back at their start between tests.
using System;
using OBTAVEL_Prototype;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    /// <summary>
    /// Host.Echo is turned off before the reset, so the reset itself logs nothing.
    /// </summary>
    public static void Reset()
    {
        Host.Echo = false;
        Host.Reset();
        // These lists and flags are statics that outlive a test, so without this a test would see
        // clips, queues and sound settings left by the one before.
        SoundEffectsController.list_sound_effects.Clear();
        SoundEffectsController.list_PlayQueue.Clear();
        SoundEffectsController.list_PlayQueue_SoundTrack.Clear();
        StaticParams.isSound = StaticParams.isMusic = true;
        MapProgressController.scenePlayingNow = Scenes.Sample;
    }

    public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>An object with a 1x1 box at (x, y), and the component T.</summary>
    public static T Box<T>(string name, Transform parent, float x, float y) where T : Component
    {
        GameObject go = Make(name, parent, x, y);
        go.AddComponent<BoxCollider2D>();
        // T may already be on the object (a Transform, or the BoxCollider2D just added), so the
        // existing one is given back rather than a second one added.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static GameObject Camera()
    {
        GameObject cam = Make("Main Camera");
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
        return cam;
    }

    public static PlayerController Character(string name, PlayerType type, float x = 0)
    {
        GameObject go = Make(name, null, x, -2);
        go.AddComponent<Animator>();
        PlayerController pc = go.AddComponent<PlayerController>();
        pc.playerType = type;
        return pc;
    }

    /// <summary>A blank placeholder clip put into Resources, and into the loaded sounds.</summary>
    public static AudioClip Clip(string name, float seconds = 1, string folder = "English")
    {
        // 1000 samples a second at 1000 Hz make the length equal to seconds: 0.2 gives 200 samples
        // and 0.2 s.
        AudioClip clip = AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
        Host.Resource("Sounds/" + folder + "/" + name, clip);
        // A clip whose name holds "music" goes only into Resources, not into the sound-effect
        // list.
        if (!name.Contains("music")) SoundEffectsController.list_sound_effects.Add(clip);
        return clip;
    }

    public static GameObject Prefab(string name)
    {
        return Host.Prefab(new GameObject(name));
    }

    /// <summary>Boots with a SceneLoader, as the preloader scene holds it.</summary>
    public static void Boot()
    {
        Host.Scene("Boot", () => Make("SceneLoader").AddComponent<SceneLoader>());
        Host.LoadScene("Boot");
    }

    /// <summary>Builds the level's scene (camera with T, pepa, dragon, Talker, then build) and loads it as the map does.</summary>
    public static T Level<T>(Scenes scene, Action<T> build) where T : GameController
    {
        Host.Scene(scene.ToString(), () =>
        {
            GameObject cam = Camera();
            cam.AddComponent<Animator>();
            T level = cam.AddComponent<T>();
            Character("pepa", PlayerType.pepa, -3);
            Character("dragon", PlayerType.dragon, 3);
            Make("Talker").AddComponent<Talker>();
            Make("Dragon_1", null, 4, -2);
            Make("Dragon_2", null, 2, -2);
            build(level);
        });
        // Boot comes first so SceneLoader.Instance exists for SwitchToScene.
        Boot();
        MapProgressController.SetScenePlayingNow(scene);
        SceneLoader.Instance.SwitchToScene(scene);
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == scene.ToString(), 3));
        // The scene is built only when it loads, so the level is looked up after loading rather
        // than taken from build.
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static bool Loaded(string scene, float seconds)
    {
        return Host.RunUntil(() => Application.loadedLevelName == scene, seconds);
    }

    public static void Click(string button)
    {
        (Helpers.Find(button, typeof(Button)) as Button).onClick.Invoke();
    }

    public static bool Logged(string line)
    {
        return Host.Log.Contains(line);
    }

    public static void NoExceptions()
    {
        // Debug.LogException writes lines that start with "Exception".
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }
}
