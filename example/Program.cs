// The start: a short host doing Unity's part for the first minutes of play. It builds the scenes it walks
// through as the game's scene files would hold them, hands in blank placeholder clips, advances frames and taps
// the 2+ age button; the game's own code does the rest, from the preloader to the map and back from Scene1.
using System;
using OBTAVEL_Prototype;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// A new named object, placed under parent when one is given, else at the root of the scene
    /// being built.
    /// </summary>
    static GameObject Make(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// Registers a mono clip with no sound data set, at 44100 samples a second, under
    /// Sounds/folder/name in Resources. For example, 30 seconds gives 1,323,000 samples.
    /// </summary>
    static void Clip(string folder, string name, float seconds)
    {
        Host.Resource("Sounds/" + folder + "/" + name, AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false));
    }

    static int Main()
    {
        // The ads manager is taken out of the scene as a prefab and stored as the Resources asset
        // GoogleManager, so it exists only as an asset that Instantiate can copy.
        GameObject ads = Host.Prefab(new GameObject("GoogleManager"));
        ads.AddComponent<ManagerGoogle>();
        Host.Resource("GoogleManager", ads);
        Clip("NonLanguage", "music", 30);
        Clip("English", "n - 1", 3);
        Clip("English", "hp - 1 ", 2);
        Clip("English", "hp - 2 ", 2);

        // Each builder runs every time its scene loads and lays out the objects and components
        // found there. The Preloader object also carries the SceneLoader that later loads go
        // through.
        Host.Scene("Preloader", () =>
        {
            GameObject go = Make("Preloader");
            go.AddComponent<Preloader>();
            go.AddComponent<SceneLoader>();
        });
        Host.Scene("MainMenu", () =>
        {
            Make("Sounds").AddComponent<SoundEffectsController>();
            GameObject menu = Make("Canvas");
            menu.AddComponent<ButtonsInMenu>();
            menu.AddComponent<MainMenuController>();
            Transform panel = Make("PanelMenu", menu.transform).transform;
            // Each menu button gets a Button and an Image. The tap below finds ButtonPlay2Age by
            // this name.
            foreach (string name in new[] { "ButtonPlay2Age", "ButtonPlay5Age", "Button_Settings", "ButtonLanguage", "ButtonRateMe", "ButtonNoAds", "ButtonExit", "ButtonSound", "ButtonWebSite" })
            {
                Make(name, panel).AddComponent<Button>().gameObject.AddComponent<Image>();
            }
            // These panels start inactive, as closed menus do.
            foreach (string name in new[] { "PanelSettings", "LanguageScrollBar", "RateMePanel" })
            {
                Make(name, menu.transform).SetActive(false);
            }
        });
        Host.Scene("Map", () =>
        {
            Make("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
            Make("MapController").AddComponent<MapController>();
            // Sixteen level markers set in a zigzag. Scene i sits at x = -7 + 0.8i, from -6.2 for
            // Scene1 to 5.8 for Scene16, and at y 1 for odd i and 0 for even i. Each has a 0.6
            // square collider and its Scenes value parsed from its name.
            for (int i = 1; i <= 16; i++)
            {
                GameObject level = Make("Scene" + i);
                level.transform.position = new Vector3(-7 + i * 0.8f, i % 2, 0);
                level.AddComponent<Animator>();
                level.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
                level.AddComponent<MapObjects>().curScene = (Scenes)Enum.Parse(typeof(Scenes), "Scene" + i);
                Make("Opened", level.transform);
                Make("Closed", level.transform);
            }
        });
        Host.Scene("Scene1", () =>
        {
            GameObject cam = Make("Main Camera");
            cam.transform.position = new Vector3(0, 0, -10);
            cam.AddComponent<Camera>();
            cam.AddComponent<Animator>();
            cam.AddComponent<Scene1>();
            Make("pepa").AddComponent<Animator>().gameObject.AddComponent<PlayerController>().playerType = PlayerType.pepa;
            Make("dragon").AddComponent<Animator>().gameObject.AddComponent<PlayerController>().playerType = PlayerType.dragon;
            Make("Talker").AddComponent<Talker>();
        });

        // The Preloader loads at once. Each later load happens at the end of a frame.
        Host.LoadScene("Preloader");
        // Allows up to 5 seconds of frames for the menu to appear, then runs one more second
        // before the tap.
        Host.RunUntil(() => Application.loadedLevelName == "MainMenu", 5);
        Host.Run(1);
        Console.WriteLine("> tap: ButtonPlay2Age");
        // The button's click handlers are invoked directly instead of pressing the pointer on it.
        GameObject.Find("ButtonPlay2Age").GetComponent<Button>().onClick.Invoke();
        // RunUntil's results are not checked here; only the map state below decides the outcome.
        Host.RunUntil(() => Application.loadedLevelName == "Scene1", 20);
        Host.RunUntil(() => Application.loadedLevelName == "Map", 60);
        Host.Run(1);

        MapObjects scene1 = GameObject.Find("Scene1").GetComponent<MapObjects>();
        MapObjects scene2 = GameObject.Find("Scene2").GetComponent<MapObjects>();
        // Success means Scene1 is completed and Scene2 is both the next level and unlocked; the
        // exit code is then 0, otherwise 1.
        bool ok = scene1.isCompleted && scene2.isNext && scene2.isUnlocked;
        Console.WriteLine(ok ? "> back on the map: Scene1 open, Scene2 next" : "> the walk did not reach its end");
        return ok ? 0 : 1;
    }
}
