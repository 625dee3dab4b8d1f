/*
 * Runs a painting scene. After a zoom-in animation and an opening line, the player taps paint
 * items. Each tapped item is removed from list_PaintItems, loses its collider and has its particle
 * effect stopped, while the character plays a drawing animation and the tap hint moves to the
 * first remaining item. When the list is empty, all paint effects stop, a win effect plays over
 * Kartina, the view zooms out, and the scene ends with dialogue, a dragon animation, completion
 * and the map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Scene6 : GameController {

    public GameObject winEffect;
    
    /// <summary>
    /// Paint items not yet tapped, filled from every active Scene6_OnPaint in Awake; its count, not
    /// partsLeft, ends the tapping loop.
    /// </summary>
    List<Scene6_OnPaint> list_PaintItems;

    int partsLeft;

    IEnumerator ieEffectTurnON;
    
    public override void Awake ()
    {
        base.Awake ();

        // Integer half of the objects Helpers.FindAll matches for _paint, so 7 matches give 3; it
        // is decremented per tap and only logged.
        partsLeft = Helpers.FindAll("_paint").Length / 2;

        FindCharacters();

        list_PaintItems = new List<Scene6_OnPaint>(FindObjectsOfType<Scene6_OnPaint>());
    }

    public override void Start ()
    {
        base.Start ();
    }

    void RunHelper ()
    {
        foreach (Scene6_OnPaint _scene6_OnPaintElem in list_PaintItems)
        {
                HelperStart(HelperType.Tap, _scene6_OnPaintElem.transform);
            break;
        }
	}

	public override IEnumerator Process() {
		StartCoroutine(StaticParams.AutoFade());
		
		yield return new WaitForSeconds(1.2f);

        GetComponent<Animator>().Play("Scene8_ZoomIn");

        yield return new WaitForSeconds(1.2f);

        while (pepaController.TalkDelayed("hp - 25 "))
        {
            yield return new WaitForEndOfFrame();
        }

        RunHelper ();

        do
        {
            if (Input.GetMouseButtonDown(0))
            {
                Transform hit = StaticParams.InputMethod();

                // Only hits carrying Scene6_OnPaint count, and disabling the collider keeps an
                // item from being tapped twice.
                if (hit != null && hit.GetComponent<Scene6_OnPaint>())
                {
                    list_PaintItems.Remove (hit.GetComponent<Scene6_OnPaint>());

                    StartCoroutine(ChangeColor(hit.gameObject));
                    hit.GetComponent<BoxCollider2D>().enabled = false;

                    partsLeft--;
                    Debug.Log("  " + hit.name + "  " + partsLeft);

                    pepa_anim.Play("Draw");

                    hit.GetComponent<Scene6_OnPaint>().EffectStopSimulate();
                    SFX.Play("макнул кисточку в краску");

                    

                    RunHelper();
                }
            }

            yield return new WaitForFixedUpdate();
        }
        while (list_PaintItems.Count != 0);
        
		SFX.Play("magic - магия");

        HelperStop();

        // Stops the effect of every Scene6_OnPaint, including those already stopped on tap;
        // EffectStopSimulate also marks each item used.
        Scene6_OnPaint[] onPaintObjs = FindObjectsOfType<Scene6_OnPaint>();
        foreach (Scene6_OnPaint item in onPaintObjs)
        {
            item.EffectStopSimulate();
        }

        // The win effect lives 5 seconds, while the sequence moves on after 3.
        Destroy(Instantiate(winEffect, GameObject.Find("Kartina").transform.position, Quaternion.identity), 5.0f);

        yield return new WaitForSeconds(3.0f);

        Debug.Log("done");

        GetComponent<Animator>().Play("Scene8_ZoomOut");
        yield return new WaitForSeconds(1.2f);

        while (pepaController.TalkDelayed("hp - 19 "))
        {
            yield return new WaitForEndOfFrame();
        }

        dragon_anim.Play("IPadSwipeEndScene");
        do
        {
            yield return new WaitForEndOfFrame();
        } while(dragonController.CheckAnim("IPadSwipeEndScene"));
        yield return new WaitForSeconds(1.0f);

        MapProgressController.SetSceneCompleted();

        if (OBTAVEL_Prototype.SceneLoader.Instance)
            OBTAVEL_Prototype.SceneLoader.Instance.SwitchToScene(OBTAVEL_Prototype.Scenes.Map);
        else
            StartCoroutine(StaticParams.AutoFade("Map", true));
    }

    /// <summary>
    /// Moves the colour toward the item's targetColor by 8 × deltaTime of the remaining gap each
    /// physics step.
    /// </summary>
    IEnumerator ChangeColor(SpriteRenderer _SpriteRenderer)
    {
        do
        {
            _SpriteRenderer.color = Color32.Lerp(_SpriteRenderer.color, _SpriteRenderer.GetComponent<Scene6_OnPaint> ().targetColor, Time.deltaTime*8f);
            yield return new WaitForFixedUpdate();
        } while ( _SpriteRenderer.color.g < _SpriteRenderer.GetComponent<Scene6_OnPaint> ().targetColor.g-1 );
    }
    
    /// <summary>
    /// Turns on each item's paint effect in turn, one second apart; EffectTurnOn skips items
    /// already marked used.
    /// </summary>
    IEnumerator IeEffectTurnON ()
    {
        Scene6_OnPaint[] onPaintObjs = FindObjectsOfType<Scene6_OnPaint>();
        foreach (Scene6_OnPaint item in onPaintObjs)
        {
            item.EffectTurnOn();
            yield return new WaitForSeconds(1f);
        }
    }
}
