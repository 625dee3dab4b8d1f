/*
 * Runs a tap-to-catch mini-game with fireflies. Awake pairs every object returned for "Firefly"
 * with a generated follow point and a random speed, and counts them. Update steers each firefly
 * toward its point and picks a new random point when one arrives. While gameGoing is set, a tap on
 * a living firefly marks it dead, speeds it up, sends its point off screen, raises the background
 * alpha and moves the tap hint. Process opens gameGoing, waits until the count reaches zero, then
 * plays the ending and loads either the purchase scene or the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using OBTAVEL_Prototype;

public class Scene12 : GameController
{

    public GameObject effect;

    /// <summary>
    /// Holds fireflies until they finish flying away. Update removes a dead one only when it
    /// reaches its off-screen point.
    /// </summary>
    private List<Firefly> list_FireFly = new List<Firefly>();

    private GameObject FollowPoints;

    /// <summary>
    /// Number of fireflies not yet caught. It drops at tap time, so it can reach zero before the
    /// list empties.
    /// </summary>
    private int countFireFly;

    /// <summary>
    /// Tap input is handled only while this is true. Process sets it after the intro line and
    /// clears it when the count hits zero.
    /// </summary>
    private bool gameGoing;

    private bool choiceDone;

    private SpriteRenderer spriteBG;

    /// <summary>
    /// Target background alpha on a 0–255 scale. It starts at 80 and rises by 8 with each catch.
    /// </summary>
    private float targetColor_a = 80;

    public override void Awake()
    {
        base.Awake();
        // FollowPoints must be found before the loop, because every generated point is parented
        // under it.
        FollowPoints = Helpers.Find("FollowPoints");
        FindCharacters();
        
        foreach (GameObject goFly in Helpers.FindAll("Firefly"))
        {
            Firefly fireFly = new Firefly();
            fireFly.firefly = goFly;
            fireFly.followPoint = new GameObject();
            fireFly.followPoint.name = fireFly.firefly.name + "_followPoint";
            fireFly.followPoint.transform.parent = FollowPoints.transform;
            fireFly.followPoint.transform.position = GenerateRanfomFollowPointPosition();
            fireFly.dead = false;
            // Each firefly gets a speed from 2 to 4 world units per second.
            fireFly.speed = UnityEngine.Random.RandomRange(2.0f, 4.0f);
            fireFly.fireFlyName = goFly.name;
            list_FireFly.Add(fireFly);
            countFireFly++;
        }

    }

    /// <summary>
    /// Per-firefly state shared by Awake, Update and RunHelper. The name is compared with the
    /// tapped collider's name.
    /// </summary>
    private class Firefly
    {
        public string fireFlyName;

        public GameObject firefly;

        public GameObject followPoint;

        public bool dead;

        public float speed;
    }

    public override void Update()
    {
        foreach (Firefly fireFly in list_FireFly)
        {
            // The look direction points from the target to the firefly, with Vector3.forward as
            // the up vector. Zeroing x and y keeps only the turn about z, so the sprite rotates in
            // the screen plane, and Slerp at 8×deltaTime smooths that turn.
            Quaternion lookRotation = Quaternion.LookRotation(fireFly.firefly.transform.position - fireFly.followPoint.transform.position, Vector3.forward);
            lookRotation.x = 0;
            lookRotation.y = 0;
            fireFly.firefly.transform.rotation = Quaternion.Slerp(fireFly.firefly.transform.rotation, lookRotation, Time.deltaTime * 8);
            fireFly.firefly.transform.position = Vector3.MoveTowards(fireFly.firefly.transform.position, fireFly.followPoint.transform.position, Time.deltaTime * fireFly.speed);
            // Arrival threshold of 0.05 units, measured in x and y only.
            if (Vector2.Distance(fireFly.firefly.transform.position, fireFly.followPoint.transform.position) < 0.05f)
            {
                if (!fireFly.dead)
                {
                    fireFly.followPoint.transform.position = GenerateRanfomFollowPointPosition();
                }
                else
                {
                    // This step runs only once the firefly is within 0.05 of its point, so it
                    // closes the remaining gap.
                    fireFly.firefly.transform.position = Vector3.MoveTowards(fireFly.firefly.transform.position, fireFly.followPoint.transform.position, Time.deltaTime * fireFly.speed);
                    if (Vector2.Distance(fireFly.firefly.transform.position, fireFly.followPoint.transform.position) < 0.05f)
                    {
                        // Removing an item invalidates the foreach enumerator, so the loop must
                        // break at once. The fireflies after it skip their movement for this
                        // frame.
                        list_FireFly.Remove(fireFly);
                        break;
                    }
                }
            }
        }
        if (gameGoing && Input.GetMouseButtonDown(0))
        {
            // A zero-direction raycast returns the 2D collider under the tapped point, if any.
            RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit2D.collider != null && hit2D.collider.name.Contains("Firefly"))
            {
                foreach (Firefly fireFly in list_FireFly)
                {
                    // Matching is by stored name, and only a living firefly is taken. If two
                    // fireflies share a name, the first living one in the list is caught.
                    if (fireFly.fireFlyName == hit2D.collider.name && !fireFly.dead)
                    {
                        // Tripling the speed turns the 2–4 range into 6–12 units per second for
                        // the flight away.
                        fireFly.speed *= 3.0f;
                        fireFly.dead = true;
                        countFireFly--;
                        // Each axis is pushed 20 units further from the origin by its sign, so (3,
                        // -1) becomes (23, -21). A value of exactly zero goes to the negative
                        // side.
                        Vector2 pos = GenerateRanfomFollowPointPosition();
                        if (pos.x > 0)
                        {
                            pos = new Vector2(pos.x + 20, pos.y);
                        }
                        else
                        {
                            pos = new Vector2(pos.x - 20, pos.y);
                        }
                        if (pos.y > 0)
                        {
                            pos = new Vector2(pos.x, pos.y + 20);
                        }
                        else
                        {
                            pos = new Vector2(pos.x, pos.y - 20);
                        }
                        fireFly.followPoint.transform.position = new Vector2(pos.x, pos.y);
                        Destroy(Instantiate(effect, fireFly.firefly.transform.position, Quaternion.identity), 3.0f);
                        // Every catch starts its own fade coroutine, and all of them move toward
                        // the one shared targetColor_a.
                        StartCoroutine(ChangeColorBG());
                        RunHelper();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Points the tap hint at the first living firefly in list order. If none is alive, no hint is
    /// started.
    /// </summary>
    private void RunHelper()
    {
        foreach (Firefly fireFly in list_FireFly)
        {
            if (!fireFly.dead)
            {
                HelperStart(HelperType.Tap, fireFly.firefly.transform, fireFly.firefly.transform);
                break;
            }
        }
    }

    public override IEnumerator Process()
    {
        StartCoroutine(StaticParams.AutoFade());
        yield return new WaitForSeconds(1.2f);
        while (pepaController.TalkDelayed("hp - 31"))
        {
            yield return new WaitForEndOfFrame();
        }
        RunHelper();
        gameGoing = true;
        // Waits for all catches. If Awake found no fireflies, the loop yields once and exits.
        do
        {
            yield return new WaitForEndOfFrame();
        }
        while(countFireFly != 0);
        gameGoing = false;
        HelperStop();
        Debug.Log("Game finished");
        while (pepaController.TalkDelayed("hp - 19"))
        {
            yield return new WaitForEndOfFrame();
        }
        dragonController.Walk("Dragon_1");
        while (dragonController.WalkCheck())
        {
            yield return new WaitForEndOfFrame();
        }
        dragon_anim.Play("IPadSwipeEndScene");
        do
        {
            yield return new WaitForEndOfFrame();
        }
        while(dragonController.CheckAnim("IPadSwipeEndScene"));
        yield return new WaitForSeconds(1.0f);
        MapProgressController.SetSceneCompleted();
        // Players who haven't bought the product are sent to the purchase scene when
        // CompulsoryPurchase allows it. Everyone else goes to the map, through SceneLoader if
        // present, otherwise through AutoFade.
        if (!BillingManager.IsProductPurchased(BillingManager.Products.SKU_ADMOB) && CompulsoryPurchase.CheckIsShowAllowed())
        {
            if (SceneLoader.Instance)
            {
                SceneLoader.Instance.SwitchToScene(Scenes.CompulsoryPurchase);
            }
            else
            {
                StartCoroutine(StaticParams.AutoFade(Scenes.CompulsoryPurchase.ToString(), true));
            }
        }
        else
        {
            if (SceneLoader.Instance)
            {
                SceneLoader.Instance.SwitchToScene(Scenes.Map);
            }
            else
            {
                StartCoroutine(StaticParams.AutoFade("Map", true));
            }
        }
    }

    /// <summary>
    /// x spans the full screen width. y runs from 30% of the screen height up to the top edge, so
    /// points stay in the upper 70% of the view.
    /// </summary>
    private Vector2 GenerateRanfomFollowPointPosition()
    {
        float x = UnityEngine.Random.RandomRange(Camera.main.ScreenToWorldPoint(Vector2.zero).x, Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x);
        float y = UnityEngine.Random.RandomRange(Camera.main.ScreenToWorldPoint(new Vector2(0, Screen.height * 0.3f)).y, Camera.main.ScreenToWorldPoint(new Vector2(0, Screen.height)).y);
        return new Vector2(x, y);
    }

    /// <summary>
    /// Moves the background alpha toward targetColor_a. The loop ends when the integer parts of the
    /// target and the current alpha are equal.
    /// </summary>
    private IEnumerator ChangeColorBG()
    {
        if (!spriteBG)
        {
            // The background renderer is looked up from "bg1" on first use and cached.
            spriteBG = GameObject.Find("bg1").GetComponent<SpriteRenderer>();
        }
        // Example: the first catch raises the target from 80 to 88. The alpha then climbs by about
        // 6 units per second on the 0–255 scale, so it needs roughly 1.3 s.
        targetColor_a += 8;
        do
        {
            float curA = spriteBG.color.a * 255;
            curA = Mathf.MoveTowards(curA, targetColor_a, Time.deltaTime * 6);
            spriteBG.color = new Color(spriteBG.color.r, spriteBG.color.g, spriteBG.color.b, curA / 255.0f);
            yield return new WaitForFixedUpdate();
        }
        while((int)targetColor_a != (int)(spriteBG.color.a * 255));
    }

}
