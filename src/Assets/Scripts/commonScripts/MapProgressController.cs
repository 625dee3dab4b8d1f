/*
 * Stores level completion in PlayerPrefs as the key "<scene>_completed" set to 1;
 * SetSceneCompleted marks whichever scene SetScenePlayingNow last stored, or Sample before any
 * call.
 */
using UnityEngine;

public class MapProgressController : MonoBehaviour
{
	public static void SetSceneCompleted()
	{
		PlayerPrefs.SetInt(scenePlayingNow + "_completed", 1);
	}

	public static void SetScenePlayingNow(OBTAVEL_Prototype.Scenes _Scene)
	{
		Debug.Log("scenePlayingNow " + _Scene);
		scenePlayingNow = _Scene;
	}

	public static OBTAVEL_Prototype.Scenes scenePlayingNow = OBTAVEL_Prototype.Scenes.Sample;

	public static bool CheckIsLevelCompleted(OBTAVEL_Prototype.Scenes _Scene)
	{
		// A key that was never set reads as 0, so an unplayed level reports false.
		if(PlayerPrefs.GetInt(_Scene + "_completed") == 1)
		{
			return true;
		}
		return false;
	}
}
