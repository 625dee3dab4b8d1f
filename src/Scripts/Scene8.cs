/*
 * Runs a drag-and-drop matching puzzle: each vase piece (Scene8_VaseChild) must end up on the slot
 * (Scene8_VaseParent) that has the same number. Awake collects every piece and slot in the scene
 * and reads the control mode. Process waits for an intro line, sets game to true, and then waits
 * until Update sets game back to false. Update does that once list_childs, the list of pieces not
 * yet placed, becomes empty. Update moves pieces either by mouse dragging, with hit and pressed
 * carrying the grabbed piece across frames, or by a single tap; then Process plays the ending and
 * loads the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL_Prototype;

public class Scene8 : GameController
{
    public override void Awake()
    {
        base.Awake();
        FindCharacters(); 
        // Pieces are removed from this list as they are placed, and Update ends the game when it
        // becomes empty.
        list_childs = new List<Scene8_VaseChild>(FindObjectsOfType<Scene8_VaseChild>());
        list_parents = new List<Scene8_VaseParent>(FindObjectsOfType<Scene8_VaseParent>());

        // GetInt returns 0 when the key is absent, so drag mode is the default and any other
        // stored value selects tap mode.
        controlSwipe = PlayerPrefs.GetInt("controlSwipe") == 0 ? true : false;
    }

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Takes the first unplaced piece in list order and the first unused slot with the same number,
    /// then starts a drag hint from the piece to that slot's position. It is called at the start
    /// and after each drop so the hint always points at the next piece.
    /// </summary>
    void RunHelper()
    {
        Scene8_VaseChild we = null;
        foreach (var child in list_childs)
        {
            if (!child.placed)
            {
                we = child;
                break;
            }
        }

        foreach (var parent in list_parents)
        {
            if (!parent.isUsed && we.number == parent.number)
            {
                HelperStart(HelperType.DragNDrop, we.transform, parent.transform.position, 2f);
                break;
            }
        }
    }
    
    public override void Update()
    {
        if (game)
        {
            // Clearing game here is what releases the waiting loop in Process.
            if (list_childs.Count != 0)
            {
                if (controlSwipe)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        // A raycast with a zero direction returns the collider lying under the
                        // cursor point.
                        RaycastHit2D hit1 = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),
                            Vector2.zero);
                        hit = hit1.transform;
                        // busyBack is true while MoveBack is still flying the piece home, so such
                        // a piece cannot be grabbed mid-flight.
                        if (hit && hit.name.Contains("part") &&
                            hit.GetComponent<Scene8_VaseChild>().busyBack == false)
                        {
                            pressed = true;
                            // Disabling the grabbed piece's collider lets the release raycast
                            // reach the slot beneath it instead of the piece itself.
                            hit.GetComponent<BoxCollider2D>().enabled = false;
                            hit.GetComponent<SpriteRenderer>().sortingOrder = 10;
                            SFX.Play("карандаш", 1f);
                            HelperStop();
                        }
                    }

                    //перетаскивание элемента
                    if (pressed)
                    {
                        Vector2 v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        // Lerp with t = deltaTime*5 covers only a fraction of the gap each frame
                        // (about 8% at 60 fps), so the piece trails smoothly behind the cursor.
                        hit.transform.position = Vector2.Lerp(hit.transform.position, v, Time.deltaTime * 5);
                        //отпустили
                        if (Input.GetMouseButtonUp(0))
                        {
                            pressed = false;
                            RaycastHit2D hitParent = Physics2D.Raycast(
                                Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                            // A drop counts only when a slot lies under the release point and its
                            // number matches the piece's number.
                            if (hitParent.collider && hitParent &&
                                hitParent.transform.GetComponent<Scene8_VaseParent>())
                            {
                                Scene8_VaseParent parent = hitParent.transform.GetComponent<Scene8_VaseParent>();
                                if (parent.number == hit.GetComponent<Scene8_VaseChild>().number)
                                {
                                    Scene8_VaseChild child = hit.GetComponent<Scene8_VaseChild>();
                                    list_childs.Remove(child);
                                    parent.isUsed = true;
                                    StartCoroutine(MoveToCorrectPlace(hit.transform, hitParent.transform));
                                    // Parenting the piece to the slot makes it move with the slot
                                    // from then on.
                                    hit.transform.parent = hitParent.transform;
                                    child.placed = true;
                                    SFX.Play("Звук вылета элементов панели, фруктов с корзины", 1f);
                                    RunHelper();
                                }
                            }

                            // A wrong slot or an empty spot leaves placed false, so the collider
                            // comes back on and the piece animates to its start position.
                            if (!hit.GetComponent<Scene8_VaseChild>().placed)
                            {
                                hit.GetComponent<BoxCollider2D>().enabled = true;
                                StartCoroutine(MoveBack(hit));
                                hit = null;
                                RunHelper();
                            }
                        }
                    }
                }
                else
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        // Tap mode: the tapped piece is sent straight to the slot with the same
                        // number, with no dragging.
                        Transform _obj = StaticParams.InputMethod();
                        if (_obj && _obj.name.Contains("part"))
                        {
                            // A high sorting order keeps the piece drawn above everything else
                            // while it travels.
                            _obj.GetComponent<SpriteRenderer>().sortingOrder = 100;
                            foreach (Scene8_VaseParent parent in list_parents)
                            {
                                Scene8_VaseParent _parent = parent.transform.GetComponent<Scene8_VaseParent>();
                                if (_parent.number == _obj.GetComponent<Scene8_VaseChild>().number)
                                {
                                    Scene8_VaseChild child = _obj.GetComponent<Scene8_VaseChild>();
                                    _parent.isUsed = true;

                                    list_childs.Remove(child);
                                    StartCoroutine(MoveToCorrectPlace(_obj.transform, parent.transform));
                                    _obj.transform.parent = parent.transform;
                                    child.placed = true;
                                    // Both colliders are turned off so neither the slot nor the
                                    // placed piece responds to later taps.
                                    parent.transform.GetComponent<BoxCollider2D>().enabled = false;
                                    _obj.GetComponent<BoxCollider2D>().enabled = false;
                                    hit = null;
                                    SFX.Play("карандаш", 1f);
                                    RunHelper();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                game = false;
            }
        }
    }

    public GameObject winEffect;
    bool controlSwipe;
    List<Scene8_VaseChild> list_childs;
    List<Scene8_VaseParent> list_parents;
    bool game;
    Transform hit;
    bool pressed;

    public override IEnumerator Process()
    {
        StartCoroutine(StaticParams.AutoFade());
        yield return new WaitForSeconds(1.2f);
        // TalkDelayed is polled each frame, and the coroutine moves on once it returns false.
        while (pepaController.TalkDelayed("hp - 22 "))
        {
            yield return new WaitForEndOfFrame();
        }
        
        RunHelper();
        game = true;
        while (game)
        {
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("END");
        HelperStop();
        
        // The win effect appears at the object named VaseParent and is destroyed after 5 seconds.
        Destroy(Instantiate(winEffect, GameObject.Find("VaseParent").transform.position, Quaternion.identity), 5);

        yield return new WaitForSeconds(3f);
        // The dragon starts walking while the talk plays, and the two are then awaited one after
        // the other.
        dragonController.Walk("DragonWay_1");
        while (pepaController.TalkDelayed("hp - 19 "))
        {
            yield return new WaitForEndOfFrame();
        }

        while (dragonController.WalkCheck())
        {
            yield return new WaitForEndOfFrame();
        }

        dragon_anim.Play("IPadSwipeEndScene");
        while (dragonController.CheckAnim("IPadSwipeEndScene"))
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1f);
        // The scene is marked completed before the next scene is chosen, so the progress is
        // recorded on both branches.
        MapProgressController.SetSceneCompleted();

        // The purchase scene is shown only when SKU_ADMOB is not purchased and CompulsoryPurchase
        // allows it; otherwise the map loads.
        if (!BillingManager.IsProductPurchased(BillingManager.Products.SKU_ADMOB) &&
            CompulsoryPurchase.CheckIsShowAllowed())
        {
            // SceneLoader is used when an instance exists; otherwise the scene is loaded by name
            // through a fade.
            if (OBTAVEL_Prototype.SceneLoader.Instance)
            {
                OBTAVEL_Prototype.SceneLoader.Instance.SwitchToScene(OBTAVEL_Prototype.Scenes.CompulsoryPurchase);
            }
            else
            {
                StartCoroutine(StaticParams.AutoFade(OBTAVEL_Prototype.Scenes.CompulsoryPurchase.ToString(), true));
            }
        }
        else
        {
            if (OBTAVEL_Prototype.SceneLoader.Instance)
            {
                OBTAVEL_Prototype.SceneLoader.Instance.SwitchToScene(OBTAVEL_Prototype.Scenes.Map);
            }
            else
            {
                StartCoroutine(StaticParams.AutoFade("Map", true));
            }
        }
    }

    /// <summary>
    /// Sets busyBack to block grabbing, then eases the piece toward defaultPosition until it is
    /// within 0.05 units. After that it clears busyBack and resets the sorting order to 1.
    /// </summary>
    public override IEnumerator MoveBack(Transform _objectToMove)
    {
        _objectToMove.GetComponent<Scene8_VaseChild>().placed = false;
        _objectToMove.GetComponent<Scene8_VaseChild>().busyBack = true;
        do
        {
            _objectToMove.transform.position = Vector2.Lerp(_objectToMove.transform.position,
                _objectToMove.GetComponent<Scene8_VaseChild>().defaultPosition, Time.deltaTime * 5);
            yield return new WaitForEndOfFrame();
        } while (Vector2.Distance(_objectToMove.transform.position,
                     _objectToMove.GetComponent<Scene8_VaseChild>().defaultPosition) > 0.05f);

        _objectToMove.GetComponent<Scene8_VaseChild>().busyBack = false;
        _objectToMove.GetComponent<SpriteRenderer>().sortingOrder = 1;
    }

    /// <summary>
    /// Eases the piece onto the slot using the same per-frame Lerp as the drag, but with a tighter
    /// 0.005 threshold. For example, with a 2-unit gap at 60 fps the gap shrinks by a factor of
    /// about 0.917 per frame and reaches 0.005 after roughly 69 frames, or about 1.15 s.
    /// </summary>
    public override IEnumerator MoveToCorrectPlace(Transform _from, Transform _to)
    {
        do
        {
            _from.transform.position =
                Vector2.Lerp(_from.transform.position, _to.transform.position, Time.deltaTime * 5);
            yield return new WaitForEndOfFrame();
        } while (Vector2.Distance(_from.transform.position, _to.transform.position) > 0.005f);

        _from.GetComponent<SpriteRenderer>().sortingOrder = 1;
    }
}
