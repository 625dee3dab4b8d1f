/*
 * Holds a paint item's target colour and its child PaintEffect, which starts hidden. EffectTurnOn
 * shows the effect only until EffectStopSimulate marks the item used and stops the particle
 * systems on its direct children.
 */
using UnityEngine;

public class Scene6_OnPaint : MonoBehaviour {
    
    public Color32 targetColor;

    public GameObject paintEffect;
    
    public bool isUsed;

    void Awake(){
        paintEffect = transform.FindChild("PaintEffect").gameObject;
        EffectTurnOff();
    }


    public void EffectTurnOn (){
        if (!isUsed)
        {
            paintEffect.SetActive(true);

        }
    }

    public void EffectTurnOff(){
        paintEffect.SetActive(false);
    }

    public void EffectStopSimulate(){
        isUsed = true;
        foreach (Transform item in paintEffect.transform)
        {
            item.GetComponent<ParticleSystem>().Stop();
        }
    }
}
