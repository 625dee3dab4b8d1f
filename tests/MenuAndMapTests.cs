/*
 * Covers the boot sequence, main menu, map, purchase screen and keyboard shortcuts. The builders
 * MainMenu, Preloader, Map and PurchaseScene register scenes with Host. The tests load those
 * scenes, click buttons by name, tap at world positions, and check PlayerPrefs, static flags,
 * active objects and the log. In the boot tests the main menu is registered along with the
 * preloader, because loading the preloader should go on to it. The map tests seed the
 * SceneN_completed keys, and the purchase test reads the attempt counter that Scene8's setup also
 * seeds.
 */
using System;
using System.Collections.Generic;
using OBTAVEL_Prototype;
using OBTAVEL_Prototype.PurchaseDialogue;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuAndMapTests
{
    /// <summary>
    /// Each name becomes a child of PanelMenu with a Button and an Image.
    /// </summary>
    static readonly string[] menuButtons = { "ButtonPlay2Age", "ButtonPlay5Age", "Button_Settings", "ButtonLanguage", "ButtonRateMe", "ButtonNoAds", "ButtonExit", "ButtonSound", "ButtonWebSite" };

    static void MainMenu()
    {
        Host.Scene("MainMenu", () =>
        {
            Game.Make("Sounds").AddComponent<SoundEffectsController>();
            GameObject canvas = Game.Make("Canvas");
            ButtonsInMenu menu = canvas.AddComponent<ButtonsInMenu>();
            // The language sprite is named Russian. ChangeLanguage on an object named
            // ButtonRussian should store that name and show this sprite on ButtonLanguage.
            Sprite russian = new Sprite { name = "Russian" };
            menu.list_langSprites.Add(russian);
            canvas.AddComponent<MainMenuController>();
            Transform panel = Game.Make("PanelMenu", canvas.transform).transform;
            foreach (string name in menuButtons)
            {
                Game.Make(name, panel).AddComponent<Button>().gameObject.AddComponent<Image>();
            }
            foreach (string name in new[] { "PanelSettings", "LanguageScrollBar", "RateMePanel" })
            {
                // These panels start inactive, which GameObject.Find would miss, so the tests read
                // them through Helpers.Find.
                Game.Make(name, canvas.transform).SetActive(false);
            }
            Game.Make("SoundOn", canvas.transform).AddComponent<Image>();
            Game.Make("SoundOff", canvas.transform).AddComponent<Image>().enabled = false;
        });
    }

    static void Preloader()
    {
        GameObject ads = Game.Prefab("GoogleManager");
        ads.AddComponent<ManagerGoogle>();
        // The prefab is registered under GoogleManager, from which the preloader is expected to
        // create ManagerGoogle.
        Host.Resource("GoogleManager", ads);
        Host.Scene("Preloader", () =>
        {
            GameObject go = Game.Make("Preloader");
            go.AddComponent<Preloader>();
            go.AddComponent<SceneLoader>();
        });
    }

    [Fact]
    public void Boot_MakesTheAdsManagerOnceAndLoadsTheMainMenu()
    {
        Game.Reset();
        Preloader();
        MainMenu();
        Host.LoadScene("Preloader");
        Assert.True(Game.Loaded("MainMenu", 2));
        Assert.True(ManagerGoogle.Instance);
        // Loading the preloader a second time must not add a second ManagerGoogle, so a single
        // manager survives scene loads.
        Host.LoadScene("Preloader");
        Assert.True(Game.Loaded("MainMenu", 2));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ManagerGoogle>());
        Game.NoExceptions();
    }

    [Fact]
    public void AgeButtons_SaveTheControlModeAndGoToTheMap()
    {
        Game.Reset();
        Preloader();
        MainMenu();
        Host.LoadScene("Preloader");
        Assert.True(Game.Loaded("MainMenu", 2));
        Host.Step();
        // In the main menu the small banner should be hidden after one frame.
        Assert.True(ManagerGoogle.Instance.smallBannerHidden);

        // ButtonPlay5Age stores controlSwipe 0, drag mode, and ButtonPlay2Age stores 1, tap mode;
        // both open the map.
        Game.Click("ButtonPlay5Age");
        Assert.True(Game.Loaded("Map", 2));
        Assert.Equal(0, PlayerPrefs.GetInt("controlSwipe", -1));

        Host.LoadScene("MainMenu");
        Game.Click("ButtonPlay2Age");
        Assert.True(Game.Loaded("Map", 2));
        Assert.Equal(1, PlayerPrefs.GetInt("controlSwipe"));
        Game.NoExceptions();
    }

    [Fact]
    public void SettingsButtons_DoWhatTheMenuDefines()
    {
        Game.Reset();
        // Two clips share one name, a default one and a Russian one, so the clip the talker picks
        // after the language change shows which set it used.
        Game.Clip("hp - 1 ");
        AudioClip russian = Game.Clip("hp - 1 ", 1, "Russian");
        // The static sound effect list is cleared first because it can still hold entries from
        // earlier tests.
        SoundEffectsController.list_sound_effects.Clear();
        MainMenu();
        Host.LoadScene("MainMenu");
        List<bool> shown = new List<bool>();
        ButtonsInMenu.Callback onShown = s => shown.Add(s);
        // OnSettingsShown is static, so the handler is removed in finally. Otherwise it would stay
        // subscribed into later tests whenever an assertion here fails.
        ButtonsInMenu.OnSettingsShown += onShown;
        try
        {
            // Opening settings disables the other menu buttons but not the settings button, so a
            // second click can close the panel. The handler receives true, then false.
            Game.Click("Button_Settings");
            Assert.True(Helpers.Find("PanelSettings").activeSelf);
            Assert.False(GameObject.Find("ButtonPlay2Age").GetComponent<Button>().interactable);
            Assert.True(GameObject.Find("Button_Settings").GetComponent<Button>().interactable);
            Game.Click("Button_Settings");
            Assert.False(Helpers.Find("PanelSettings").activeSelf);
            Assert.True(GameObject.Find("ButtonPlay2Age").GetComponent<Button>().interactable);
            Assert.Equal(new[] { true, false }, shown);
        }
        finally
        {
            ButtonsInMenu.OnSettingsShown -= onShown;
        }

        Game.Click("ButtonLanguage");
        Assert.True(Helpers.Find("LanguageScrollBar").activeSelf);
        UnityEngine.Object.FindObjectOfType<ButtonsInMenu>().ChangeLanguage(new GameObject("ButtonRussian"));
        Assert.Equal("Russian", PlayerPrefs.GetString("languageManual"));
        Assert.False(Helpers.Find("LanguageScrollBar").activeSelf);
        Game.Make("Talker").AddComponent<Talker>().TalkQueue("hp - 1 ");
        Assert.Same(russian, UnityEngine.Object.FindObjectOfType<SoundTrack>().AudioSrc.clip);
        Assert.Equal("Russian", GameObject.Find("ButtonLanguage").GetComponent<Image>().overrideSprite.name);

        // Turning sound off stores 1 under isMusic and sets StaticParams.isMusic false, the
        // inverse of the stored value. The second click turns sound back on.
        Game.Click("ButtonSound");
        Assert.Equal(1, PlayerPrefs.GetInt("isMusic"));
        Assert.False(StaticParams.isMusic);
        Assert.True(Helpers.Find("SoundOff").GetComponent<Image>().enabled);
        Assert.False(Helpers.Find("SoundOn").GetComponent<Image>().enabled);
        Game.Click("ButtonSound");
        Assert.True(StaticParams.isMusic && GameSettings.IsMusicEnabled());

        Game.Click("ButtonRateMe");
        Assert.True(Helpers.Find("RateMePanel").activeSelf);
        // The website button should log an Open URL line and the exit button a Quit line.
        Game.Click("ButtonWebSite");
        Game.Click("ButtonExit");
        Assert.True(Game.Logged("Open URL: http://www.developer.example/"));
        Assert.True(Game.Logged("Quit"));
        Game.NoExceptions();
    }

    static void Map()
    {
        Host.Scene("Map", () =>
        {
            Game.Camera();
            Game.Make("MapController").AddComponent<MapController>();
            for (int i = 1; i <= 16; i++)
            {
                // Markers Scene1 to Scene16 sit at x = i - 8, so Scene1 is at -7, Scene3 at -5 and
                // Scene4 at -4. curScene is parsed from the same name.
                MapObjects level = Game.Box<MapObjects>("Scene" + i, null, -8 + i, 0);
                level.gameObject.AddComponent<Animator>();
                level.curScene = (Scenes)Enum.Parse(typeof(Scenes), "Scene" + i);
                Game.Make("Opened", level.transform);
                Game.Make("Closed", level.transform);
            }
            GameObject way = Game.Make("WayScene3");
            for (int i = 0; i < 2; i++)
            {
                GameObject point = Game.Make("Way" + i, way.transform);
                point.AddComponent<SpriteRenderer>();
                Game.Make("Sparks", point.transform).AddComponent<ParticleSystem>();
            }
        });
    }

    [Fact]
    public void Map_OpensCompletedLevelsAndStartsTheNextOne()
    {
        Game.Reset();
        // With levels 1 and 2 done, Scene3 is next and unlocked, while Scene4 stays locked.
        PlayerPrefs.SetInt("Scene1_completed", 1);
        PlayerPrefs.SetInt("Scene2_completed", 1);
        Game.Boot();
        Map();
        Host.LoadScene("Map");
        Host.Step();
        MapObjects scene2 = GameObject.Find("Scene2").GetComponent<MapObjects>();
        MapObjects scene3 = GameObject.Find("Scene3").GetComponent<MapObjects>();
        Assert.True(scene2.transform.Find("Opened").gameObject.activeSelf);
        Assert.True(scene3.isNext && scene3.isUnlocked);
        Assert.False(GameObject.Find("Scene4").GetComponent<MapObjects>().isUnlocked);

        // The tap at x -4 hits locked Scene4. After 1.5 seconds the map is still loaded, the path
        // to Scene3 has appeared (Way1 fully opaque, its sparks present) and Scene3's Opened child
        // is active.
        Host.Tap(new Vector3(-4, 0));
        Host.Run(1.5f);
        Assert.Equal("Map", Application.loadedLevelName);
        Assert.Equal(1, GameObject.Find("Way1").GetComponent<SpriteRenderer>().color.a);
        Assert.True(GameObject.Find("Sparks"));
        Assert.True(scene3.transform.Find("Opened").gameObject.activeSelf);

        // A finger hint then points at Scene3, at x -5, and Scene3 starts within four seconds.
        Assert.True(Host.RunUntil(() => GameObject.Find("Finger") && GameObject.Find("Finger").transform.localScale.x < 1, 4));
        Assert.Equal(new Vector3(-5, 0).ToString(), GameObject.Find("Finger").transform.position.ToString());
        Assert.True(Game.Loaded("Scene3", 4));
        Assert.Equal(Scenes.Scene3, MapProgressController.scenePlayingNow);

        Host.LoadScene("Map");
        Host.Step(2);
        // Tapping completed Scene1 at x -7 starts it again.
        Host.Tap(new Vector3(-7, 0));
        Assert.True(Game.Loaded("Scene1", 2));
        Assert.Equal(Scenes.Scene1, MapProgressController.scenePlayingNow);
        Game.NoExceptions();
    }

    [Fact]
    public void Map_LevelsGoInNumberOrderAndNothingStartsOnceAllAreDone()
    {
        Game.Reset();
        for (int i = 1; i <= 9; i++) PlayerPrefs.SetInt("Scene" + i + "_completed", 1);
        Map();
        Host.LoadScene("Map");
        Host.Step();
        // Scene10 must follow Scene9 by number; sorting by name would put it right after Scene1.
        Assert.True(GameObject.Find("Scene10").GetComponent<MapObjects>().isNext);
        Assert.False(GameObject.Find("Scene11").GetComponent<MapObjects>().isUnlocked);

        for (int i = 10; i <= 16; i++) PlayerPrefs.SetInt("Scene" + i + "_completed", 1);
        Host.LoadScene("Map");
        // With all sixteen done, no marker is next and the map is still loaded after eight
        // seconds.
        Host.Run(8);
        Assert.Equal("Map", Application.loadedLevelName);
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<MapObjects>(), m => m.isNext);
        Game.NoExceptions();
    }

    static void PurchaseScene()
    {
        Host.Scene("CompulsoryPurchase", () =>
        {
            GameObject dialogue = Game.Make("PurchaseDialogue");
            dialogue.AddComponent<PurchaseDialogueUI>();
            Game.Make("Close", dialogue.transform).AddComponent<Button>();
            Game.Make("CompulsoryPurchase").AddComponent<CompulsoryPurchase>();
        });
    }

    [Fact]
    public void CompulsoryPurchase_CloseCountsAttemptsUntilFourAndAPurchaseGoesToTheMap()
    {
        Game.Reset();
        Game.Boot();
        PurchaseScene();
        // CheckIsShowAllowed is read before each visit: true with 0 to 3 recorded attempts, false
        // once 4 are recorded. Each close still goes to the map and adds 1 to
        // CompulsoryPurchaseAttempts.
        for (int attempt = 1; attempt <= 5; attempt++)
        {
            Assert.Equal(attempt <= 4, CompulsoryPurchase.CheckIsShowAllowed());
            Host.LoadScene("CompulsoryPurchase");
            Host.Step();
            Assert.True(Game.Logged("Purchase dialogue opened"));
            Game.Click("Close");
            Assert.True(Game.Loaded("Map", 2));
            Assert.Equal(attempt, PlayerPrefs.GetInt("CompulsoryPurchaseAttempts"));
        }

        Host.LoadScene("CompulsoryPurchase");
        Host.Step();
        Assert.False(BillingManager.IsProductPurchased(BillingManager.Products.SKU_ADMOB));
        // Recording the purchase while the dialogue is open should go on to the map.
        BillingManager.RecordPurchase(BillingManager.Products.SKU_ADMOB);
        Assert.True(Game.Loaded("Map", 2));
        Game.NoExceptions();
    }

    [Fact]
    public void TestMapKeys_MarkTheLevelAndSwitchScene()
    {
        Game.Reset();
        Game.Boot();
        Game.Make("TestMap").AddComponent<TestMap>();
        MapProgressController.SetScenePlayingNow(Scenes.Scene5);
        // R marks the scene now playing as completed and loads the map. T marks it and loads the
        // purchase screen, leaving the next scene unmarked.
        Host.Key(KeyCode.R);
        Assert.True(Game.Loaded("Map", 2));
        Assert.True(MapProgressController.CheckIsLevelCompleted(Scenes.Scene5));

        MapProgressController.SetScenePlayingNow(Scenes.Scene6);
        Host.Key(KeyCode.T);
        Assert.True(Game.Loaded("CompulsoryPurchase", 2));
        Assert.True(MapProgressController.CheckIsLevelCompleted(Scenes.Scene6));
        Assert.False(MapProgressController.CheckIsLevelCompleted(Scenes.Scene7));
    }
}
