/*
 * Makes an object follow the pointer while wiping is enabled. On press it jumps to the pointer,
 * starts a looping wipe sound and spawns a copy of the smoke particles. While the button is held
 * it eases toward the pointer and drags the particles along. On release it stops the sound and
 * lets the particles fade before they are destroyed. Child sprites ease their alpha toward
 * targetColor every frame, whether or not wiping is enabled.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Scene10_Moch : MonoBehaviour
{
    public static Scene10_Moch instance;
    public bool isEnabled;
    /// <summary>
    /// This is a target alpha, 0 or 1, for the child sprites, not a colour.
    /// </summary>
    private float targetColor;
    private List<SpriteRenderer> list_sprites;

    ParticleSystem srcPs;
    ParticleSystem curPS;
    private void Awake()
    {
        // The object that wakes last becomes the static instance.
        instance = this;
        list_sprites = new List<SpriteRenderer>(GetComponentsInChildren<SpriteRenderer>());
        foreach (var item in list_sprites)
        {
            item.color = Color.Lerp(item.color, new Color(item.color.r, item.color.g, item.color.b, 0), Time.deltaTime * 5);
        }
        srcPs = Resources.Load<ParticleSystem>("Effects/CleanSmoke");
    }
    public void SetEnableDisable(bool _enable)
    {
        isEnabled = _enable;
        // Disabling during a stroke does the same cleanup as a release, so the loop sound and
        // particles do not linger.
        if (!_enable)
        {
            targetColor = 0;
            SFX.StopLoop("Вытирает что-то");
            if (curPS)
            {
                curPS.Stop();
                // The 10 second delay lets particles already emitted finish after Stop.
                Destroy(curPS.gameObject, 10);
            }
        }
    }

    void Update()
    {
        if (isEnabled)
        {
            if (Input.GetMouseButtonDown(0))
            {
                transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                targetColor = 1;
                SFX.PlayLoop("Вытирает что-то");

                curPS = Instantiate(srcPs);
                curPS.transform.position = transform.position;
            }
            if (Input.GetMouseButton(0))
            {
                // Restarts a stroke when the button is held but no particle copy exists, for
                // example when the press began before wiping was enabled. PlayLoop's duplicate
                // guard makes a repeated call harmless.
                if (!curPS)
                {
                    transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    targetColor = 1;
                    SFX.PlayLoop("Вытирает что-то");

                    curPS = Instantiate(srcPs);
                    curPS.transform.position = transform.position;
                }
                // Factor deltaTime*10 is about 0.17 at 60 fps, so each frame it closes roughly a
                // sixth of the gap and trails the pointer.
                transform.position = Vector2.Lerp(transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition), Time.deltaTime * 10);
                if (curPS)
                {
                    curPS.transform.position = transform.position;
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                targetColor = 0;
                SFX.StopLoop("Вытирает что-то");
                if (curPS)
                {
                    curPS.Stop();
                    Destroy(curPS.gameObject, 10);
                }
            }
        }
        foreach (var item in list_sprites)
        {
            // Only alpha changes, at deltaTime*5, which is about 8% of the remaining gap per frame
            // at 60 fps.
            item.color = Color.Lerp(item.color, new Color(item.color.r, item.color.g, item.color.b, targetColor), Time.deltaTime * 5);
        }
    }
}
