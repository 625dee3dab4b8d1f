/*
 * Holds shared sound and music switches plus sprite-fade helpers. LerpColor moves a sprite's alpha
 * toward a target frame by frame, and FadeOverlay makes a black sprite drawn at sorting order
 * 1000. The two AutoFade coroutines run LerpColor on a fresh overlay, either fading a scene in and
 * then removing the overlay, or fading out and then loading a level.
 */
using System.Collections;
using UnityEngine;

public static class StaticParams {
	public static bool isSound = true;
	public static bool isMusic = true;

	//the number in a name: "Scene12" gives 12
	public static int GetNumberFromName(string _name){
		string digits = string.Empty;
		foreach(char c in _name){
			if(char.IsDigit(c)){
				digits += c;
			}
		}
		// Digits are joined wherever they stand: "a1b2" gives 12, and a name with no digit gives
		// 0. A number too big for an int makes int.Parse throw.
		return digits.Length == 0 ? 0 : int.Parse(digits);
	}

	public static void SetColor(GameObject _go, float _alpha){
		SpriteRenderer sr = _go.GetComponent<SpriteRenderer>();
		Color c = sr.color;
		c.a = _alpha;
		sr.color = c;
	}

	public static IEnumerator LerpColor(GameObject _go, float _alpha, float _speed){
		SpriteRenderer sr = _go.GetComponent<SpriteRenderer>();
		// Speed is alpha per second, so speed 1 takes one second for a full fade. MoveTowards
		// lands exactly on the target, which ends the loop; a destroyed renderer ends it too.
		while(sr && sr.color.a != _alpha){
			SetColor(_go, Mathf.MoveTowards(sr.color.a, _alpha, Time.deltaTime * _speed));
			yield return null;
		}
	}

	//a full-screen black overlay
	internal static GameObject FadeOverlay(float _alpha){
		GameObject go = new GameObject("Fade");
		SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
		sr.sortingOrder = 1000;
		sr.color = new Color(0, 0, 0, _alpha);
		return go;
	}

	//the overlay clears at a scene's start
	public static IEnumerator AutoFade(){
		GameObject go = FadeOverlay(1);
		IEnumerator fade = LerpColor(go, 0, 1);
		while(fade.MoveNext()){
			yield return fade.Current;
		}
		Object.Destroy(go);
	}

	//the overlay darkens, then levelName loads
	public static IEnumerator AutoFade(string _levelName, bool _unused = false){
		IEnumerator fade = LerpColor(FadeOverlay(0), 1, 1);
		while(fade.MoveNext()){
			yield return fade.Current;
		}
		Application.LoadLevel(_levelName);
	}

	//the transform under the pointer, or null
	public static Transform InputMethod(){
		return Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero).transform;
	}
}
