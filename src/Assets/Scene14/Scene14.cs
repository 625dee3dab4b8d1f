/*
 * Runs a sock-matching mini-game. At startup each sock is linked to its partner by a shared
 * pairNumber, and one sock of each primary pair is hung on a hanger. The partners are then dropped
 * in one at a time for the player to hang beside their match. Update sends input to drag mode
 * (GameHard) or tap mode (GameEasy) according to a stored preference, and both modes share the
 * hit/hit_Sock selection, the hanger state machine and the socksLeft counter. Each correct hang
 * decrements socksLeft and starts DropNewSock for the next partner; when the count reaches zero
 * Update clears game, which lets the Process coroutine play the ending and return to the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL_Prototype;



public class Scene14 : GameController
{

    /// <summary>
    /// Effect prefabs: effectGood and effectBad are spawned at the hanger's sock position and
    /// destroyed after three seconds, winEffect appears once at the end.
    /// </summary>
    public GameObject effectGood;
    public GameObject effectBad;
    public GameObject winEffect;
    public GameObject tutorialEfferct;
    /// <summary>
    /// Set to the total sock count in Awake, then halved in EasySceneBuilder because one sock of
    /// every pair is hung in advance; for example 6 socks leave 3 placements, each correct hang
    /// subtracts one.
    /// </summary>
    int socksLeft;
    /// <summary>
    /// True when the stored preference controlSwipe is 0, which is also what GetInt returns for a
    /// missing key, so drag mode is the default.
    /// </summary>
    bool controlSwipe;

    /// <summary>
    /// True while a sock is being dragged in GameHard, from the button press on a sock until the
    /// button is released.
    /// </summary>
    bool pressed;

    /// <summary>
    /// Gates all per-frame play in Update; Process sets it after the intro and then waits until
    /// Update clears it.
    /// </summary>
    bool game;
    /// <summary>
    /// Selected sock: in drag mode the grabbed sock, in tap mode the partner preselected by
    /// DropNewSock, set to null once it is hung so that taps are ignored until the next drop.
    /// </summary>
    Transform hit;
    Scene14_Sock hit_Sock;

    /// <summary>
    /// Seconds accumulated by Helper; reset only inside DoHelp.
    /// </summary>
    float helperTimer;

    /// <summary>
    /// Groups a primary sock (sock1), its partner (sock2) and the hanger assigned to the pair.
    /// </summary>
    class SockPairs
    {
        public Scene14_Sock sock1;
        public Scene14_Sock sock2;
        public Scene14_Hanger currentHanger;
    }

    /// <summary>
    /// One entry per primary sock in FindObjectsOfType order; EasySceneBuilder assigns hangers by
    /// this index and DropNewSock scans it in this order.
    /// </summary>
    List<SockPairs> list_SockPairs = new List<SockPairs>();

    List<Scene14_Hanger> list_hangers = new List<Scene14_Hanger>();

    /// <summary>
    /// Pair whose partner is currently in play. DropNewSock replaces it synchronously when started,
    /// before Process sets game, so Helper and the wrong-move branches read a filled pair.
    /// </summary>
    SockPairs droppedSock = new SockPairs();


    public override void Awake()
    {
        base.Awake();
        FindCharacters();
        // Every sock in the scene, primaries and partners alike.
        Scene14_Sock[] condition = FindObjectsOfType<Scene14_Sock>();
        socksLeft = condition.Length;

        //Запоминаем пары
        foreach (Scene14_Sock thisSock in condition)
        {
            // Compares every sock with every other; each sock keeps the last other sock with its
            // pairNumber, so with exactly two socks per number each points at the other.
            foreach (Scene14_Sock thatSock in condition)
            {
                if
                (thisSock.GetComponent<Scene14_Sock>().pairNumber == thatSock.GetComponent<Scene14_Sock>().pairNumber
                    && thisSock != thatSock)
                {
                    thisSock.GetComponent<Scene14_Sock>().sockPair = thatSock.gameObject;
                }
            }
        }
        //Запоминаем у каждого Основного, объект пары
        foreach (Scene14_Sock sock1 in condition)
        {
            // A pair becomes a list entry only through its primary sock; sock2 is reached through
            // the sockPair link set just above.
            if (sock1.GetComponent<Scene14_Sock>().primary)
            {
                SockPairs sp = new SockPairs();
                sp.sock1 = sock1.GetComponent<Scene14_Sock>();
                sp.sock2 = sp.sock1.sockPair.GetComponent<Scene14_Sock>();
                list_SockPairs.Add(sp);
            }
        }
        controlSwipe = PlayerPrefs.GetInt("controlSwipe") == 0 ? true : false;
    }



    public override void Start()
    {
        base.Start();
        // The hangers are built after base.Start, using the pairs collected in Awake.
        EasySceneBuilder();
    }


    void EasySceneBuilder()
    {
        // Only the partners still need placing, so the total is halved, e.g. 8 socks become 4.
        socksLeft = socksLeft / 2;
        Scene14_Hanger[] arr_hangers = FindObjectsOfType<Scene14_Hanger>();

        // Hangers are matched to pairs by index, which needs at least as many hangers as pairs or
        // the array index throws.
        for (int i = 0; i < list_SockPairs.Count; i++)
        {
            list_SockPairs[i].currentHanger = arr_hangers[i];
        }
        // Each primary is hung instantly, and both socks of the pair get their colliders disabled,
        // so nothing can be clicked until DropNewSock enables the partner.
        foreach (SockPairs sp in list_SockPairs)
        {
            //Одну из каждой пары - вешаем
            sp.currentHanger.DoHangFast(sp.sock1.gameObject);
            sp.sock1.currentSockState = SockState.hanging;
            sp.sock1.GetComponent<BoxCollider2D>().enabled = false;
            //На вешалке - первый носок
            sp.currentHanger.currentHangerState = HangerState.sock_1;
            sp.currentHanger.sockAlreadyHanging = sp.sock1;
            //НЕ даём нажать на вторую
            sp.sock2.GetComponent<BoxCollider2D>().enabled = false;

        }
    }

    void Helper()
    {
        if (socksLeft != 0)
        {
            helperTimer += Time.deltaTime;
            // After more than five seconds, the primary of the current pair pulses. DoHelp resets
            // the timer before its first yield, so this fires once per five seconds rather than on
            // every frame.
            if (helperTimer > 5)
            {
                StartCoroutine(DoHelp(droppedSock.sock1.gameObject));
            }
        }

    }

    IEnumerator DoHelp(GameObject _go)
    {
        helperTimer = 0;
        // Enables the Animator (DropNewSock turns it off) and plays Sock_Scale on the given sock.
        Animator an = _go.GetComponent<Animator>();
        an.enabled = true;
        an.Play("Sock_Scale");
        yield return new WaitForSeconds(2f);
    }


    public override void Update()
    {
        if (game)
        {
            Helper();
            if (socksLeft != 0)
            {
                if (controlSwipe)
                {
                    GameHard();
                }
                else
                {
                    GameEasy();
                }
            }
            else
            {
                // All partners are placed, and Process, which polls this flag once per second,
                // moves on to the ending.
                game = false;
            }
        }

    }



    void GameHard()
    {


        if (Input.GetMouseButtonDown(0))
        {
            // A ray with zero direction at the pointer's world point returns the collider under
            // the pointer, or a null transform if there is none.
            hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero).transform;
            // Only objects whose names contain "Sock" can be grabbed, and socks still returning
            // through MoveBack are ignored.
            if (hit && hit.name.Contains("Sock"))
            {
                hit_Sock = hit.GetComponent<Scene14_Sock>();

                if (!hit_Sock.busyMoveBack)
                {
                    pressed = true;
                    // The collider is disabled so that the release raycast finds the hanger under
                    // the sock rather than the dragged sock itself.
                    hit.GetComponent<BoxCollider2D>().enabled = false;
                    hit_Sock.StoreDefaultPosition();
                }
            }
        }

        if (pressed)
        {
            Vector2 dir = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Each frame the sock eases toward the pointer by a factor of 5×deltaTime instead of
            // snapping to it.
            hit.transform.position = Vector2.Lerp(hit.transform.position, dir, Time.deltaTime * 5);

            if (Input.GetMouseButtonUp(0))
            {
                pressed = false;
                RaycastHit2D hit2 = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit2.collider && hit2 && hit2.transform.GetComponent<Scene14_Hanger>())
                {
                    Scene14_Hanger hanger = hit2.transform.GetComponent<Scene14_Hanger>();
                    // Hanger states advance from empty to sock_1 to socks_2; each successful hang
                    // moves the hanger one step.
                    switch (hanger.currentHangerState)
                    {
                        case HangerState.empty:         //текущее состояние вешалки
                            // An empty hanger accepts a sock only if its partner is still nowhere,
                            // meaning it becomes the first of its pair to hang.
                            if (hit_Sock.sockPair.GetComponent<Scene14_Sock>().currentSockState == SockState.nowhere)
                            {
                                hanger.DoHang(hit.gameObject);
                                hit_Sock.currentSockState = SockState.hanging;
                                hanger.currentHangerState = HangerState.sock_1;
                                hanger.sockAlreadyHanging = hit_Sock;
                                socksLeft--;
                                Debug.Log("молодец");
                                StartCoroutine(DropNewSock());
                                StartCoroutine(Say("hp - 35"));

                                GameObject ef = Instantiate(effectGood, hanger.GetSockPosForEffect(), Quaternion.identity) as GameObject;
                                Destroy(ef, 3f);
                            }
                            else
                            {
                                Debug.Log("Подумай еще..");
                                StartCoroutine(Say("hp - 36"));
                                StartCoroutine(DoHelp(droppedSock.sock1.gameObject));

                                GameObject ef = Instantiate(effectBad, hanger.GetSockPosForEffect(), Quaternion.identity) as GameObject;
                                Destroy(ef, 3f);


                                StartCoroutine(DoHelp(droppedSock.sock1.gameObject));

                            }
                            break;
                        case HangerState.sock_1:    //текущее состояние вешалки
                            // A half-filled hanger accepts only the partner of the sock already on
                            // it: the partner must be hanging and the pairNumber must match.
                            if (hit_Sock.sockPair.GetComponent<Scene14_Sock>().currentSockState == SockState.hanging &&
                                hit_Sock.pairNumber == hanger.sockAlreadyHanging.pairNumber)   //PAIR_NUMBER- один общий номер у пары     
                            {
                                hanger.DoHang(hit.gameObject);
                                hit_Sock.currentSockState = SockState.hanging;
                                hanger.currentHangerState = HangerState.socks_2;
                                socksLeft--;
                                Debug.Log("молодец...");
                                StartCoroutine(DropNewSock());
                                StartCoroutine(Say("hp - 35"));

                                GameObject ef = Instantiate(effectGood, hanger.GetSockPosForEffect(), Quaternion.identity) as GameObject;

                                Destroy(ef, 3f);
                            }
                            else
                            {
                                Debug.Log("Подумай еще..");
                                StartCoroutine(Say("hp - 36"));
                                StartCoroutine(DoHelp(droppedSock.sock1.gameObject));
                                GameObject ef = Instantiate(effectBad, hanger.GetSockPosForEffect(), Quaternion.identity) as GameObject;
                                Destroy(ef, 3f);

                                StartCoroutine(DoHelp(droppedSock.sock1.gameObject));
                            }
                            break;
                        // A full hanger rejects every sock.
                        case HangerState.socks_2:   //текущее состояние вешалки
                            Debug.Log("Подумай еще..");
                            StartCoroutine(Say("hp - 36"));
                            StartCoroutine(DoHelp(droppedSock.sock1.gameObject));
                            GameObject ef2 = Instantiate(effectBad, hanger.GetSockPosForEffect(), Quaternion.identity) as GameObject;

                            Destroy(ef2, 3f);

                            StartCoroutine(DoHelp(droppedSock.sock1.gameObject));
                            break;
                        default:
                            break;
                    }
                }



                // Covers every release that did not hang the sock, including a release away from
                // any hanger: the collider comes back and the sock glides to where it was grabbed.
                // Hung socks keep their collider disabled.
                if (hit_Sock.currentSockState == SockState.nowhere)
                {
                    hit.GetComponent<BoxCollider2D>().enabled = true;
                    StartCoroutine(MoveBack(hit));
                    hit = null;
                    hit_Sock = null;
                }
            }
        }


    }

    void GameEasy()
    {

        if (Input.GetMouseButtonDown(0))
        {
            Transform hit3 = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero).transform;
            // The sock was preselected by DropNewSock, so a tap on a hanger is the whole move; hit
            // is null between a successful hang and the next drop, so taps then do nothing.
            if (hit3 && hit && hit3.transform.GetComponent<Scene14_Hanger>())
            {
                Scene14_Hanger hanger = hit3.transform.GetComponent<Scene14_Hanger>();
                switch (hanger.currentHangerState)
                {
                    case HangerState.empty:
                        // Same acceptance rules as GameHard, but a rejected sock is not moved and
                        // stays where it was dropped.
                        if (hit_Sock.sockPair.GetComponent<Scene14_Sock>().currentSockState == SockState.nowhere)
                        {
                            hanger.DoHang(hit.gameObject);
                            hit_Sock.currentSockState = SockState.hanging;
                            hanger.currentHangerState = HangerState.sock_1;
                            hanger.sockAlreadyHanging = hit_Sock;
                            socksLeft--;
                            Debug.Log("молодец");

                            StartCoroutine(DropNewSock());
                            StartCoroutine(Say("hp - 35"));
                            GameObject ef = Instantiate(effectGood, hanger.GetSockPosForEffect(), Quaternion.identity) as GameObject;
                            Destroy(ef, 3f);
                            hit = null;
                        }
                        else
                        {
                            Debug.Log("Подумай еще..");
                            StartCoroutine(Say("hp - 36"));

                            GameObject ef = Instantiate(effectBad, hanger.GetSockPosForEffect(), Quaternion.identity) as GameObject;


                            Destroy(ef, 3f);

                            StartCoroutine(DoHelp(droppedSock.sock1.gameObject));
                        }
                        break;
                    case HangerState.sock_1:
                        if (hit_Sock.sockPair.GetComponent<Scene14_Sock>().currentSockState == SockState.hanging &&
                                hit_Sock.pairNumber == hanger.sockAlreadyHanging.pairNumber)
                        {
                            hanger.DoHang(hit.gameObject);
                            hit_Sock.currentSockState = SockState.hanging;
                            hanger.currentHangerState = HangerState.socks_2;
                            socksLeft--;
                            Debug.Log("молодец...");
                            StartCoroutine(DropNewSock());
                            StartCoroutine(Say("hp - 35"));
                            GameObject ef = Instantiate(effectGood, hanger.GetSockPosForEffect(), Quaternion.identity) as GameObject;
                            Destroy(ef, 3f);
                            hit = null;
                        }
                        else
                        {
                            Debug.Log("Подумай еще..");
                            StartCoroutine(Say("hp - 36"));
                            GameObject ef = Instantiate(effectBad, hanger.GetSockPosForEffect(), Quaternion.identity) as GameObject;


                            Destroy(ef, 3f);
                            StartCoroutine(DoHelp(droppedSock.sock1.gameObject));
                        }
                        break;
                    case HangerState.socks_2:
                        Debug.Log("Подумай еще..");
                        StartCoroutine(Say("hp - 36"));
                        GameObject ef2 = Instantiate(effectBad, hanger.GetSockPosForEffect(), Quaternion.identity) as GameObject;


                        Destroy(ef2, 3f);
                        StartCoroutine(DoHelp(droppedSock.sock1.gameObject));
                        break;
                    default:
                        break;
                }
            }
        }
    }


    public override IEnumerator Process()
    {

        // Intro: fade in, wait 1.2 seconds, then wait until the delayed talk line finishes before
        // zooming in and dropping the first partner.
        StartCoroutine(StaticParams.AutoFade());
        yield return new WaitForSeconds(1.2f);
        while (pepaController.TalkDelayed("hp - 34"))
        {
            yield return new WaitForEndOfFrame();
        }

        GetComponent<Animator>().Play("Zoom_IN");
        StartCoroutine(DropNewSock());


        game = true;
        // Polls once per second until Update clears game after the last placement.
        while (game)
        {
            yield return new WaitForSeconds(1);
        }

        // The win effect spawns at the object named WinEffectPos and is destroyed after five
        // seconds.
        GameObject go_winEffect = Instantiate(winEffect, GameObject.Find("WinEffectPos").transform.position,
                                              Quaternion.identity) as GameObject;
        Destroy(go_winEffect, 5);


        HelperStop();
        GetComponent<Animator>().Play("Zoom_OUT");

        Debug.Log("END");
        yield return new WaitForSeconds(2);


        while (pepaController.TalkDelayed("hp - 19"))
        {
            yield return new WaitForEndOfFrame();
        }

        // The ending waits for a talk line, the dragon's walk to WayPointDragon_1 and its
        // IPadSwipeEndScene animation, each polled every frame.
        dragonController.Walk("WayPointDragon_1");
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

        // The scene is marked completed before leaving; the map is then loaded through SceneLoader
        // if an instance exists, or through AutoFade otherwise.
        MapProgressController.SetSceneCompleted();

        if (SceneLoader.Instance)
        {
            SceneLoader.Instance.SwitchToScene(Scenes.Map);
        }
        else
        {
            StartCoroutine(StaticParams.AutoFade("Map", true));
        }
    }



    public override IEnumerator MoveBack(Transform _objectToMove)
    {
        // While busyMoveBack is true, GameHard refuses to grab this sock.
        _objectToMove.GetComponent<Scene14_Sock>().busyMoveBack = true;
        // The do-while takes at least one step, then keeps easing toward defaultPosition until the
        // sock is within 0.08 units of it.
        do
        {
            _objectToMove.transform.position =
               Vector2.Lerp(_objectToMove.transform.position,
                            _objectToMove.GetComponent<Scene14_Sock>().defaultPosition, Time.deltaTime * 5);
            yield return new WaitForEndOfFrame();
        } while
        (
                Vector2.Distance(_objectToMove.transform.position,
                                 _objectToMove.GetComponent<Scene14_Sock>().defaultPosition) > 0.08f
        );

        _objectToMove.GetComponent<Scene14_Sock>().busyMoveBack = false;
    }


    IEnumerator DropNewSock()
    {
        if (socksLeft != 0)
        {
            //Выбираем место
            SockPairs sp = new SockPairs();
            // Picks the first pair, in list order, whose partner is still nowhere.
            foreach (SockPairs socksPair in list_SockPairs)
            {
                if (socksPair.sock2.currentSockState == SockState.nowhere)
                {
                    sp = socksPair;
                    break;
                }
            }
            //Сбрасываем носок - вывели ЭФФЕКТ..
            droppedSock = sp;
            // Loads a prefab from Resources/Socks with the same name as the partner. After one
            // second the partner takes the instance's current position and the instance is
            // destroyed.
            GameObject go = Instantiate(Resources.Load<GameObject>("Socks/" + sp.sock2.name));
            yield return new WaitForSeconds(1);
            sp.sock2.transform.position = go.transform.position;

            Destroy(go);
            // The collider is turned on so the sock can be picked, and its Animator is turned off
            // until DoHelp enables it again.
            sp.sock2.GetComponent<BoxCollider2D>().enabled = true;
            sp.sock2.GetComponent<Animator>().enabled = false;

            // Tap mode preselects the dropped partner and hints a tap on its primary. Drag mode
            // hints a drag from the partner to the primary's position.
            if (!controlSwipe)
            {
                hit_Sock = sp.sock2;
                hit = sp.sock2.transform;
                HelperStart(HelperType.Tap, sp.sock1.transform);
            }
            else
            {
                HelperStart(HelperType.DragNDrop, sp.sock2.transform.transform, sp.sock1.transform.position);
            }
        }
    }

}
