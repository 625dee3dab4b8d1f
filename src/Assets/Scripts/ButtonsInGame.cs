/*
 * Wires the in-game menu button so each click alternately opens and closes the "Menu" animator. On
 * Awake it also copies the music setting from GameSettings into StaticParams.isMusic.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonsInGame : MonoBehaviour {

    Button ButtonMenu;

    // Use this for initialization
    void Awake() {
        // The search includes inactive children. If several are named ButtonMenu, the last one
        // found is kept.
        foreach (Transform tm in this.GetComponentsInChildren<Transform>(true))
        {
            if (tm.name == "ButtonMenu")
                ButtonMenu = tm.GetComponent<Button>();
        }
        // DefineButtons runs after the lookup because it attaches the listener to ButtonMenu.
        DefineButtons();
        if (!GameSettings.IsMusicEnabled())
        {
            StaticParams.isMusic = false;
        }
        else {
            StaticParams.isMusic = true;
        }
    }

    private void DefineButtons() {
        
        ButtonMenu.onClick.AddListener(
           () => {
              
               Animator animator = GameObject.Find("Menu").GetComponent<Animator>();
               // isHide starts true, so the first click plays "ButtonMenu" and later clicks
               // alternate with "ButtonMenu_exit".
               if (isHide)
               {
                   isHide = !isHide;
                   animator.Play("ButtonMenu");
               }
               else
               {
                   isHide = !isHide;
                   animator.Play("ButtonMenu_exit");
               }
           }
           );

               }
  
             bool isHide = true;
               }
