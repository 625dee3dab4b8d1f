/*
 * Runs a cleaning scene. After an opening line, the player taps dirt spots. For each spot the
 * character walks beside it and plays a cleaning animation with looping sound and smoke, and the
 * spot fades and is dropped from list_dirty. Awake fills list_dirty, SetFreeHelper points the tap
 * hint at its first remaining entry, and Process loops until the list is empty. It then moves both
 * characters, plays closing dialogue and animation, marks the scene completed and loads either the
 * compulsory purchase scene or the map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OBTAVEL_Prototype;

public class Scene4 : GameController
{
    public GameObject effect;
    ParticleSystem psSmoke;
    ParticleSystem srcPsSmoke;

    /// <summary>
    /// Dirt objects still to clean; Process removes each one once it is cleaned, and an empty list
    /// ends the tapping loop.
    /// </summary>
    List<GameObject> list_dirty = new List<GameObject>();

    public override void Awake()
    {
        base.Awake();

        FindCharacters();

		// GetComponentsInChildren also returns the AllDirt root and skips inactive children; the
		// Dirt1 name filter decides what goes into the list.
		foreach (Transform _GO in GameObject.Find ("AllDirt").GetComponentsInChildren<Transform>())
        {
            if (_GO.name.Contains("Dirt1"))
                list_dirty.Add(_GO.gameObject);
        }
    }

    /// <summary>
    /// The loop breaks after its first pass, so only the first remaining dirt object gets the hint;
    /// with an empty list nothing happens.
    /// </summary>
    void SetFreeHelper ()
    {
        foreach (GameObject _GO in list_dirty)
        {
            HelperStart(HelperType.Tap, _GO.transform);
            break;
        }
    }

    void Smoke(bool _enable, Vector3 _pos)
    {
        if (_enable)
        {
            // The smoke prefab is loaded from Resources on first use and reused after that.
            if (srcPsSmoke == null)
                srcPsSmoke = Resources.Load<ParticleSystem>("Effects/CleanSmoke");           
                   
            // Each enable call makes a new instance, and psSmoke keeps only the latest one, which
            // is the one the disable branch stops.
            psSmoke = Instantiate(srcPsSmoke) as ParticleSystem;
            psSmoke.transform.position = _pos;
        }
        else if (psSmoke)
        {
            psSmoke.Stop(true);
            // Stop(true) also stops child systems; the 10 second delay lets particles already
            // emitted play out before the object is removed.
            Destroy(psSmoke.gameObject, 10);
        }
    }


    public override IEnumerator Process() {

		StartCoroutine(StaticParams.AutoFade());

        yield return new WaitForSeconds(1.2f);

        while (pepaController.TalkDelayed("hp - 18 "))
        {
            yield return new WaitForEndOfFrame();
        }

        SetFreeHelper();
        do
        {
            yield return new WaitForFixedUpdate();

            if (Input.GetMouseButtonDown(0))
            {
                Transform hit = StaticParams.InputMethod();
                if (hit && hit.name.Contains("Dirt"))
                {
                    HelperStop();

                    // The faded sprite stays in the scene, so disabling its collider keeps later
                    // taps from hitting it again.
                    hit.GetComponent<BoxCollider2D>().enabled = false;

                    pepaController.Walk(DefinePosition(hit.transform.position));
					do {
						yield return new WaitForEndOfFrame();
					} while(pepaController.WalkCheck());


                    // Faces the character toward the dirt: a spot to its left gives a left-facing
                    // stop, otherwise right.
                    if (hit.transform.position.x < pepaController.transform.position.x)
                    {
                        pepaController.WalkStop(WalkDirection.left);
                    }
                    else
					{
						pepaController.WalkStop(WalkDirection.right);
						
					}

                    StartCoroutine(ChangeColor(hit.GetComponent<SpriteRenderer>()));
                    pepa_anim.Play("CleanDirt");
                    // One frame passes after Play before the smoke starts and CheckAnim is polled,
                    // since Animator.Play takes effect on the next update.
                    yield return new WaitForEndOfFrame();
                    Smoke(true, hit.transform.position);
                    SFX.PlayLoop("Вытирает что-то");
                    do
                    {
                        yield return new WaitForEndOfFrame();
                    } while(pepaController.CheckAnim("CleanDirt"));
                    SFX.StopLoop("Вытирает что-то");
                    Smoke(false, hit.transform.position);

                    list_dirty.Remove(hit.gameObject);
                    Destroy(Instantiate(effect, hit.transform.position, Quaternion.identity), 4.0f);

                    SetFreeHelper();
                }
            }

            yield return new WaitForEndOfFrame();
        } while (list_dirty.Count != 0);
      
        HelperStop();
        
        pepaController.Walk("Point2");
        do {
            yield return new WaitForEndOfFrame();
        } while(pepaController.WalkCheck());

         pepaController.WalkStop(WalkDirection.right);

        dragonController.Walk("Point1");
        while (dragonController.WalkCheck())
        {
            yield return new WaitForEndOfFrame();
        }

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

        // The purchase scene opens only when the SKU_ADMOB product isn't owned and
        // CompulsoryPurchase allows it; otherwise the map loads. Without a SceneLoader instance,
        // both branches fall back to AutoFade with the scene name.
        if (!BillingManager.IsProductPurchased(BillingManager.Products.SKU_ADMOB) && CompulsoryPurchase.CheckIsShowAllowed())
        {
            if (OBTAVEL_Prototype.SceneLoader.Instance)
                OBTAVEL_Prototype.SceneLoader.Instance.SwitchToScene(OBTAVEL_Prototype.Scenes.CompulsoryPurchase);
            else
                StartCoroutine(StaticParams.AutoFade(OBTAVEL_Prototype.Scenes.CompulsoryPurchase.ToString(), true));
        }
        else
        {
            if (OBTAVEL_Prototype.SceneLoader.Instance)
                OBTAVEL_Prototype.SceneLoader.Instance.SwitchToScene(OBTAVEL_Prototype.Scenes.Map);
            else
                StartCoroutine(StaticParams.AutoFade("Map", true));
        }
    }

    /// <summary>
    /// Each physics step moves the colour 0.8 × deltaTime of the way toward white with zero alpha,
    /// so the sprite brightens and fades at once. For example, with deltaTime 0.02 the fraction is
    /// 0.016, so a green of 0.5 rises by about 0.008. As a do-while, it applies one step even if
    /// green is already at 0.76 or above.
    /// </summary>
    IEnumerator ChangeColor(SpriteRenderer _SpriteRenderer)
    {
        Color32 col = new Color32(255, 255, 255, 0);
        do
        {
            _SpriteRenderer.color = Color32.Lerp(_SpriteRenderer.color, col, Time.deltaTime * 0.8f);
            yield return new WaitForFixedUpdate();
        } while (_SpriteRenderer.color.g < 0.76f);
    }

    /// <summary>
    /// Chooses where the character stands to clean. If the target is above -0.8, y is fixed at
    /// -1.51; otherwise y is 1.51 below the target. x is 1.91 from the target on the character's
    /// side. For example, target (2, 0) with the character at x 0 gives (0.09, -1.51), and target
    /// (-2, -1) gives (-0.09, -2.51).
    /// </summary>
    Vector2 DefinePosition (Vector2 target)
    {
        return new Vector2   ()
        {
            y = target.y > -0.8f ? -1.51f : target.y - 1.51f,
            x = target.x < pepa_anim.transform.position.x ? target.x + 1.91f : target.x - 1.91f
        };
    }
}
