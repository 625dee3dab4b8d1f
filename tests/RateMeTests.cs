/*
 * Tests for the rate-me feature, run in a simulated host. Module builds a scene containing the
 * module, a hidden panel, two voice clips, a text, five stars, a rate button and a close button,
 * then loads the scene and returns the module. The tests then change network reachability, the
 * language preference or the culture, move simulated time forward and press parts of the dialogue.
 * They check panel visibility, PlayerPrefs counters, logged store URLs and scene switches. Each
 * test first calls Game.Reset.
 */
using System.Globalization;
using RateMePlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RateMeTests
{
    static RateMeModule Module()
    {
        // The module is only assigned when LoadScene runs the scene builder, so it stays null
        // until that call.
        RateMeModule module = null;
        Host.Scene("Rate", () =>
        {
            module = Game.Make("RateMeModule").AddComponent<RateMeModule>();
            GameObject panel = Game.Make("Panel");
            panel.SetActive(false);
            module.rate_me_panel = panel;
            module.snd_en = Game.Clip("rate_en");
            module.snd_fr = Game.Clip("rate_fr");
            Game.Make("Text", panel.transform).AddComponent<TextScript>();
            for (int i = 1; i <= 5; i++)
            {
                // Each star gets i as its third Make argument, and only stars 4 and 5 are marked
                // positive.
                Game.Make("Star" + i, panel.transform, i).AddComponent<StarScript>().positive = i >= 4;
            }
            Game.Make("Rate", panel.transform).AddComponent<RateButtonScript>();
            Game.Make("Close", panel.transform).AddComponent<CloseButton>();
        });
        Host.LoadScene("Rate");
        // Advances one frame after loading, so the scene's components have been stepped once
        // before the test uses them.
        Host.Step();
        return module;
    }

    static T Part<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static float StarAlpha(int i)
    {
        return Part<Image>("Star" + i).color.a;
    }

    [Fact]
    public void RateMeModule_ShowsWhenAllowedAndCountsEachChoice()
    {
        Game.Reset();
        RateMeModule module = Module();
        GameObject panel = module.rate_me_panel;
        // Reachability is left as it is after Game.Reset, and here the dialogue refuses to show
        // and the panel stays hidden.
        Assert.False(module.ShowDialogue());
        Assert.False(panel.activeSelf);

        Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The manual language preference selects both the French text and the rate_fr voice clip.
        PlayerPrefs.SetString("languageManual", "French");
        Assert.True(module.ShowDialogue());
        Assert.StartsWith("Si vous aimez", Part<Text>("Text").text);
        AudioSource voice = module.GetComponent<AudioSource>();
        Assert.True(voice.isPlaying);
        Assert.Equal("rate_fr", voice.clip.name);
        // The rate button starts out not interactable, before any star is chosen.
        Assert.False(Part<Button>("Rate").interactable);

        Part<StarScript>("Star2").OnPointerDown(null);
        // Choosing star 2 keeps stars 1 and 2 at full alpha and dims stars 3 to 5 to 100/255,
        // about 0.39.
        Assert.Equal(new[] { 1f, 1f, 100f / 255, 100f / 255, 100f / 255 }, new[] { StarAlpha(1), StarAlpha(2), StarAlpha(3), StarAlpha(4), StarAlpha(5) });
        // Submitting a negative choice adds one to the negative counter, hides the panel, stops
        // the voice and blocks an immediate second showing.
        Part<RateButtonScript>("Rate").OnPointerClick(null);
        Assert.Equal(1, PlayerPrefs.GetInt("RateMeModule:negative"));
        Assert.False(panel.activeSelf);
        Assert.False(voice.isPlaying);
        Assert.False(module.ShowDialogue());

        // Sixty simulated seconds later the dialogue may show again.
        Host.Run(60);
        Assert.True(module.ShowDialogue());
        panel.transform.GetComponentInChildren<CloseButton>().OnPointerClick(null);
        Assert.Equal(1, PlayerPrefs.GetInt("RateMeModule:closed"));
        Assert.False(panel.activeSelf);

        Host.Run(60);
        Assert.True(module.ShowDialogue());
        // A positive star opens the store at once, without the rate button, and counts as
        // positive.
        Part<StarScript>("Star5").OnPointerDown(null);
        Assert.True(Game.Logged("Open URL: market://details?id=com.example.pepa"));
        Assert.Equal(1, PlayerPrefs.GetInt("RateMeModule:positive"));
        Assert.False(panel.activeSelf);
        // Once a positive rating has been given, even another 60 seconds does not bring the
        // dialogue back.
        Host.Run(60);
        Assert.False(module.ShowDialogue());
        Game.NoExceptions();
    }

    [Fact]
    public void RateMePanel_LightsStarsAndOpensTheStoreOnlyForFourOrMore()
    {
        Game.Reset();
        Host.Scene("Menu", () =>
        {
            RateMePanel rate = Game.Make("RateMePanel").AddComponent<RateMePanel>();
            rate.imageStarTrue = new Sprite { name = "on" };
            rate.imageStarFalse = new Sprite { name = "off" };
            // The stars sit under a child named table, and the confirm and dismiss buttons are
            // named true and false.
            Transform table = Game.Make("table", rate.transform).transform;
            for (int i = 1; i <= 5; i++)
            {
                Game.Make("star" + i, table).AddComponent<Image>().gameObject.AddComponent<Button>();
            }
            Game.Make("true", rate.transform).AddComponent<Button>();
            Game.Make("false", rate.transform).AddComponent<Button>();
        });
        Host.LoadScene("Menu");
        Host.Step();
        GameObject panel = GameObject.Find("RateMePanel");
        // Clicking star 3 sets the on sprite on stars 1 to 3 and the off sprite on stars 4 and 5.
        Game.Click("star3");
        string lit = "";
        for (int i = 1; i <= 5; i++) lit += Part<Image>("star" + i).overrideSprite.name + " ";
        Assert.Equal("on on on off off ", lit);
        // Confirming with three stars hides the panel but neither opens the store nor stores
        // RateMeShown.
        Game.Click("true");
        Assert.False(panel.activeSelf);
        Assert.False(PlayerPrefs.HasKey("RateMeShown"));
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Open URL"));

        panel.SetActive(true);
        // With four stars, confirming opens the store and records RateMeShown as 1.
        Game.Click("star4");
        Game.Click("true");
        Assert.True(Game.Logged("Open URL: market://details?id=com.example.pepa"));
        Assert.Equal(1, PlayerPrefs.GetInt("RateMeShown"));

        panel.SetActive(true);
        RateMePanel rateMe = panel.GetComponent<RateMePanel>();
        // Dismissing before SetQuitApp leaves exit disallowed, and after SetQuitApp the same
        // dismiss allows it.
        Game.Click("false");
        Assert.False(rateMe.CheckIsExitAllowe());
        rateMe.SetQuitApp();
        panel.SetActive(true);
        Game.Click("false");
        Assert.True(rateMe.CheckIsExitAllowe());
        Game.NoExceptions();
    }

    [Fact]
    public void RateMeText_FollowsTheLanguageInUse()
    {
        Game.Reset();
        RateMeModule module = Module();
        CultureInfo device = CultureInfo.CurrentCulture;
        // No manual language is stored yet, so the text follows the current culture. It is
        // restored in finally so later tests see the culture they started with.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            Assert.StartsWith("Si vous aimez", module.GetLocalisedText());
        }
        finally
        {
            CultureInfo.CurrentCulture = device;
        }
        // Expected prefixes pair index by index with the chosen names, and the unrecognised name
        // falls back to the English text.
        string[] expected = { "Если тебе", "If you like", "Se você" };
        string[] chosen = { "Ukrainian", "Nonsense", "Portuguese" };
        for (int i = 0; i < chosen.Length; i++)
        {
            PlayerPrefs.SetString("languageManual", chosen[i]);
            Assert.StartsWith(expected[i], module.GetLocalisedText());
        }
    }

    [Fact]
    public void SceneMode_ATargetSetDuringTheFadeWinsAndClosingGoesOnToIt()
    {
        Game.Reset();
        Game.Boot();
        RateMeModule module = Module();
        // In scene mode the dialogue is shown by loading RateMeScene rather than by showing the
        // panel.
        module.scene_mode = true;
        Host.Scene("RateMeScene", () => Game.Make("Close").AddComponent<CloseButton>());
        Host.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        OBTAVEL_Prototype.SceneLoader loader = OBTAVEL_Prototype.SceneLoader.Instance;
        loader.SwitchToScene(OBTAVEL_Prototype.Scenes.Map);
        // Half a second after the switch to Map starts, that switch has not finished when
        // ShowDialogue is called.
        Host.Run(0.5f);
        // The rate-me scene takes over from the pending Map switch and becomes the current scene.
        Assert.True(module.ShowDialogue());
        Assert.True(Game.Loaded("RateMeScene", 1));
        Assert.Equal(OBTAVEL_Prototype.Scenes.RateMeScene, loader.GetCurrentScene());
        // Closing the rate-me scene goes on to Map, the target that was pending before.
        Object.FindObjectOfType<CloseButton>().OnPointerClick(null);
        Assert.True(Game.Loaded("Map", 2));
        Assert.Equal(OBTAVEL_Prototype.Scenes.Map, loader.GetCurrentScene());
        Game.NoExceptions();
    }
}
