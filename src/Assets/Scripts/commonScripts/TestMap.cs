/*
 * Debug shortcuts that persist across scenes: R or T marks the current scene completed, then loads
 * the Map or CompulsoryPurchase scene.
 */
using UnityEngine;
using OBTAVEL_Prototype;

public class TestMap : MonoBehaviour
{
	private void Start()
	{
		DontDestroyOnLoad(this);
	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.R))
		{
			MapProgressController.SetSceneCompleted();
			// Without a SceneLoader instance, the scene is loaded directly by its enum name.
			if(SceneLoader.Instance)
			{
				SceneLoader.Instance.SwitchToScene(Scenes.Map);
			}
			else
			{
				Application.LoadLevel(Scenes.Map.ToString());
			}
		}
		if(Input.GetKeyDown(KeyCode.T))
		{
			Debug.Log("Input.GetKeyDown(KeyCode.T)");
			MapProgressController.SetSceneCompleted();
			if(SceneLoader.Instance)
			{
				SceneLoader.Instance.SwitchToScene(Scenes.CompulsoryPurchase);
			}
			else
			{
				Application.LoadLevel(Scenes.CompulsoryPurchase.ToString());
			}
		}
	}
}
