/*
 * Sets up the main menu. Awake finds its buttons by name, and DefineButtons attaches their
 * handlers. Opening the settings panel or the language picker flips interactable on every other
 * PanelMenu button, so the same flip has to run again on close to restore them. Settings
 * visibility is tracked in isSettingsShown and broadcast through OnSettingsShown. The chosen
 * language is saved in PlayerPrefs and shown on ButtonLanguage by matching a sprite from
 * list_langSprites.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using OBTAVEL_Prototype;

public class ButtonsInMenu : MonoBehaviour {

    Button ButtonAge2;
    Button ButtonAge4;
    Button ButtonPlay;
    Button ButtonRateMe;
    Button ButtonNoAds;
    Button ButtonExit;
    Button ButtonLanguage;
    Button ButtonSound;
    GameObject PanelMenu;
    GameObject LanguageScrollBar;

    Button ButtonWebSite;

    Button ButtonSettings;
    bool isSettingsShown;

    /// <summary>
    /// Subscribers receive the new settings visibility after each toggle.
    /// </summary>
    public delegate void Callback(bool is_shown);
    public static event Callback OnSettingsShown;

    // Use this for initialization
    void Awake() {
        StaticParams.isMusic = GameSettings.IsMusicEnabled();
        // Both play buttons load the Map scene. They differ only in the controlSwipe preference: 1
        // for ButtonPlay2Age and 0 for ButtonPlay5Age.
        ButtonAge2 = GameObject.Find("ButtonPlay2Age").GetComponent<Button>();
        ButtonAge4 = Helpers.Find("ButtonPlay5Age", typeof(Button)) as Button;
        ButtonAge2.onClick.AddListener(
           () => {
               PlayerPrefs.SetInt("controlSwipe", 1);
               SceneLoader.Instance.SwitchToScene(OBTAVEL_Prototype.Scenes.Map);
           }
        );
        ButtonAge4.onClick.AddListener(
           () => {
               PlayerPrefs.SetInt("controlSwipe", 0);
               SceneLoader.Instance.SwitchToScene(OBTAVEL_Prototype.Scenes.Map);
           }
        );
        PanelMenu = Helpers.Find("PanelMenu");
        ButtonSettings = Helpers.Find("Button_Settings", typeof(Button)) as Button;
        ButtonLanguage = Helpers.Find("ButtonLanguage", typeof(Button)) as Button;
        ButtonRateMe = Helpers.Find("ButtonRateMe", typeof(Button)) as Button;
        ButtonNoAds = Helpers.Find("ButtonNoAds", typeof(Button)) as Button;
        ButtonExit = Helpers.Find("ButtonExit", typeof(Button)) as Button;
        ButtonSound = Helpers.Find("ButtonSound", typeof(Button)) as Button;
        ButtonWebSite = Helpers.Find("ButtonWebSite", typeof(Button)) as Button;
        LanguageScrollBar = Helpers.Find("LanguageScrollBar");
        // This call must come after all the lookups above, since DefineButtons adds listeners to
        // these fields.
        DefineButtons();
    }

    private void DefineButtons() {
        ButtonWebSite.onClick.AddListener(
            () => {
                Application.OpenURL("http://www.developer.example/");
            }
        );
        ButtonSettings.onClick.AddListener(
            () => {
                GameObject PanelSettings = Helpers.Find("PanelSettings");
                GameObject PanelMenu = GameObject.Find("PanelMenu");
                   
                // interactable is flipped rather than set, so each open must be paired with a
                // close. GetComponentsInChildren without true skips inactive buttons, which then
                // are not flipped.
                foreach (Button bt in PanelMenu.GetComponentsInChildren<Button>()) {
                    if(bt.name!="Button_Settings")
                        bt.interactable = !bt.interactable;
                }

                if (PanelSettings.activeInHierarchy) {
                    PanelSettings.SetActive(false);
                }
                else {
                    PanelSettings.SetActive(true);
                }

                // This flag toggles on its own, apart from the panel's real state. It starts
                // false, so the first click reports true.
                isSettingsShown = !isSettingsShown;
                // The event is null when nothing has subscribed, so it is raised only when the
                // check passes.
                if (OnSettingsShown != null) OnSettingsShown(isSettingsShown);
            }
        );
        ButtonLanguage.onClick.AddListener(() =>
        {
            GameObject PanelMenu = GameObject.Find("PanelMenu");
                  // Opening the picker disables the other buttons; ChangeLanguage or a second
                  // click re-enables them.
                  foreach (Button bt in PanelMenu.GetComponentsInChildren<Button>())
            {
                if (bt.name != "ButtonLanguage")
                    bt.interactable = !bt.interactable;
            }
            if (LanguageScrollBar.activeInHierarchy)
                LanguageScrollBar.SetActive(false);
            else
                LanguageScrollBar.SetActive(true);

            RefreshLanguageIcon();
        }
       );
        ButtonRateMe.onClick.AddListener(
            ()=>{
                Helpers.Find("RateMePanel").SetActive(true);
            }
        );
        ButtonSound.onClick.AddListener(
            () =>
            {
                // After each click, the stored isMusic value and StaticParams.isMusic hold
                // opposite values. A stored 1 goes with music off and the SoundOff icon; a stored
                // 0 goes with music on and the SoundOn icon.
                if (PlayerPrefs.GetInt("isMusic") == 0)
                {
                    PlayerPrefs.SetInt("isMusic", 1);
                    StaticParams.isMusic = false;
                    (Helpers.Find("SoundOn", typeof(Image)) as Image).enabled = false;
                    (Helpers.Find("SoundOff", typeof(Image)) as Image).enabled = true;

                }
                else
                {
                    PlayerPrefs.SetInt("isMusic", 0);
                    StaticParams.isMusic = true;
                    (Helpers.Find("SoundOn", typeof(Image)) as Image).enabled = true;
                    (Helpers.Find("SoundOff", typeof(Image)) as Image).enabled = false;
                }
            }
        );
        ButtonExit.onClick.AddListener(
            ()=>{
                Application.Quit();
            }
        );

        ButtonNoAds.onClick.AddListener(
            ()=>{
            }
        );
        

        
    }
    /// <summary>
    /// Takes a language button and removes "Button" from its name to get the language key; for
    /// example, "ButtonFrench" gives "French". That key is applied and saved as languageManual. The
    /// method then restores the other buttons and hides the picker.
    /// </summary>
    public void ChangeLanguage(GameObject _go)
    {
       GameObject  PanelMenu = GameObject.Find("PanelMenu");
        // This reverses the interactable flip made when ButtonLanguage opened the picker.
        foreach (Button bt in PanelMenu.GetComponentsInChildren<Button>())
        {
            if (bt.name != "ButtonLanguage")
                bt.interactable = !bt.interactable;
        }
        SoundEffectsController.SwitchLanguage(_go.name.Replace("Button", string.Empty));
        PlayerPrefs.SetString("languageManual", _go.name.Replace("Button", string.Empty));
        LanguageScrollBar.SetActive(false);
        RefreshLanguageIcon();
    }

    /// <summary>
    /// Sprite names must exactly match the strings returned by
    /// SoundEffectsController.WhatIsTheLanguage.
    /// </summary>
    public List<Sprite> list_langSprites = new List<Sprite>();
    /// <summary>
    /// The first sprite whose name matches wins. If none matches, the icon stays unchanged.
    /// </summary>
    private void RefreshLanguageIcon()
    {
        string name = SoundEffectsController.WhatIsTheLanguage();
        foreach (Sprite i in list_langSprites)
        {
            if (i.name == name)
            {
                ButtonLanguage.GetComponent<Image>().overrideSprite = i;
                break;
            }
        }
    }

}
