/*
 * Star-rating panel. Start collects five star children under "table", shows them all empty and
 * wires the buttons; clicking star n fills stars 1 to n and records n. The "true" button opens
 * this app's store page and saves "RateMeShown" only when four or more stars were chosen, then
 * hides the panel either way. The "false" button hides it and, if SetQuitApp ran first, sets the
 * flag that CheckIsExitAllowe reports, so the panel can serve as an exit prompt.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RateMePanel : MonoBehaviour
{
    /// <summary>
    /// Stays 0 until a star is clicked, so confirming with no choice only hides the panel.
    /// </summary>
    private int currentCoice;
    public Sprite imageStarTrue;
    public Sprite imageStarFalse;
    List<GameObject> list_Stars = new List<GameObject>();


    void Start()
    {
        GameObject starsparent = transform.FindChild("table").gameObject;
        list_Stars.Add(starsparent.transform.FindChild("star1").gameObject);
        list_Stars.Add(starsparent.transform.FindChild("star2").gameObject);
        list_Stars.Add(starsparent.transform.FindChild("star3").gameObject);
        list_Stars.Add(starsparent.transform.FindChild("star4").gameObject);
        list_Stars.Add(starsparent.transform.FindChild("star5").gameObject);


        foreach (var item in list_Stars)
        {
            item.GetComponent<Image>().overrideSprite = imageStarFalse;
        }

        Buttons();
    }
    void Buttons()
    {
        // Each listener passes a fixed count one higher than the star's index, so list order must
        // match star1 to star5.
        list_Stars[0].GetComponent<Button>().onClick.AddListener(() =>
       {
           EnableStars(1);
       });
        list_Stars[1].GetComponent<Button>().onClick.AddListener(() =>
        {
            EnableStars(2);
        });
        list_Stars[2].GetComponent<Button>().onClick.AddListener(() =>
        {
            EnableStars(3);
        });
        list_Stars[3].GetComponent<Button>().onClick.AddListener(() =>
        {
            EnableStars(4);
        });
        list_Stars[4].GetComponent<Button>().onClick.AddListener(() =>
        {
            EnableStars(5);
        });

        transform.FindChild("true").GetComponent<Button>().onClick.AddListener(() =>
       {
           Debug.Log("OpenURL");
           if (currentCoice >= 4)
           {
               PlayerPrefs.SetInt("RateMeShown", 1);
               Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
           }
           this.gameObject.SetActive(false);  
       });
        transform.FindChild("false").GetComponent<Button>().onClick.AddListener(() =>
        {
            this.gameObject.SetActive(false);
            if (panelOnExit)
            {
                allowQuit = true;
            }
        });
    }

    void Update()
    {
        
    }

    void EnableStars(int count)
    {
        Debug.Log(count);
        currentCoice = count;
        foreach (var item in list_Stars)
        {
            item.GetComponent<Image>().overrideSprite = imageStarFalse;
        }
        // All stars were cleared just above, so lowering the choice works: going from 5 to 3 fills
        // indices 0 to 2 and leaves stars 4 and 5 empty.
        for (int i = 0; i < count; i++)
        {
            list_Stars[i].GetComponent<Image>().overrideSprite = imageStarTrue;
        }
    }



    /// <summary>
    /// Public, so it can be set in the Inspector as well as through SetQuitApp.
    /// </summary>
    public bool panelOnExit;
    bool allowQuit;

    public void SetQuitApp()
    {
        panelOnExit = true;
    }

    /// <summary>
    /// True only after "false" was clicked while panelOnExit was set; nothing here sets allowQuit
    /// back to false.
    /// </summary>
    public bool CheckIsExitAllowe()
    {
        if (allowQuit)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
