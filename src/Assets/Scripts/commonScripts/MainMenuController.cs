/*
 * After three seconds it calls InitNews by name, hides the small banner when a ManagerGoogle
 * instance exists, and tracks settings-shown events until it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
	private void Start()
	{
		Invoke("InitNews", 3f);

		if (ManagerGoogle.Instance)
		{
			ManagerGoogle.Instance.HideSmallBanner(true);
		}

		ButtonsInMenu.OnSettingsShown += SettingsPanel_OnSettingsShown;
	}

	private void OnDestroy()
	{
		ButtonsInMenu.OnSettingsShown -= SettingsPanel_OnSettingsShown;
	}

	private void SettingsPanel_OnSettingsShown(bool is_shown)
	{

	}

	private void InitNews()
	{
		
	}
}
