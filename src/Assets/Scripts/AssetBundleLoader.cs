/*
 * Loads the device-language Android bundle from cache or by download at start, refills
 * SoundEffectsController's shared clip list with its AudioClips, then destroys its own GameObject;
 * OnGUI shows download progress meanwhile.
 */
using UnityEngine;
using System.Collections;
using System;

public class AssetBundleLoader : MonoBehaviour {
    WWW www;
    // Use this for initialization
    void Start() {
        string url = "http://bundles.example/" + Application.systemLanguage;
        url += "_android.unity3d";
        StartCoroutine(load(url, 1));

    }

    // Update is called once per frame
    void Update() {



    }
	IEnumerator load(string url, int version){

        while (!Caching.ready)
            yield return null;
		
		www = WWW.LoadFromCacheOrDownload(url,version );
		yield return www;
		Debug.Log ("Loaded ");
        if (www.error != null)
            throw new Exception("WWW download had an error: " + www.error);

        AssetBundle assetBundle = www.assetBundle;
        assetBundle.LoadAllAssets();
        SoundEffectsController.list_sound_effects.Clear();
        foreach (AudioClip sound in assetBundle.LoadAllAssets<AudioClip>()) {
            SoundEffectsController.list_sound_effects.Add(sound);
        }
        // Passing false keeps the clips just added to the list usable after the bundle is
        // released.
        assetBundle.Unload(false);

        Destroy(this.gameObject);
	}

	void OnGUI(){
		if (www == null)
			return;

		// Progress runs 0 to 1, so 0.457 shows as 45.
		int i = (int)(www.progress*100);
		GUI.Label (new Rect (50, 50, 50, 50), i.ToString());
	}

}
