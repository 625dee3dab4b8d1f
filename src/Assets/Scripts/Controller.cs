/*
 * Drives a short test sequence: after two seconds it plays named clips one after another, polling
 * SoundEffectsController with each returned handle every frame, and advances the Text1 label from
 * 1 to 4; OnGUI adds a button that starts two clips together.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class Controller : MonoBehaviour
{
    Text text;
	
	void Start ()
	{
        text = GameObject.Find("Text1").GetComponent<Text>();
        StartCoroutine(Proc());
	}

    IEnumerator Proc()
    {
        text.text = "1";
        yield return new WaitForSeconds(2);

        int hash = SoundEffectsController.Play_By_Name_Delayed("two");
        // Loops a frame at a time as long as IsThisClipEnded returns true for this handle.
        while (SoundEffectsController.IsThisClipEnded(hash))
        {
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("ended");
        text.text = "2";

        hash = SoundEffectsController.Play_By_Name_Delayed("one");
        while (SoundEffectsController.IsThisClipEnded(hash))
        {
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("ended");

        text.text = "3";

         hash = SoundEffectsController.Play_By_Name_Delayed("two");
        while (SoundEffectsController.IsThisClipEnded(hash))
        {
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("ended");

        // Not waited on, so the label changes to 4 at once.
        SoundEffectsController.Play_By_Name("two");

        text.text = "4";
    }
	
	void Update ()
	{
	
	}

    void OnGUI()
    {
        if (GUI.Button(new Rect(20, 20, 20, 20), "Play"))
        {
            SoundEffectsController.Play_By_Name_Delayed("one");
            SoundEffectsController.Play_By_Name_Delayed("two");
        }
    }
}
