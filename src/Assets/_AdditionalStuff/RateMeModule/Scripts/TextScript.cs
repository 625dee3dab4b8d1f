/*
 * On each enable, fills this Text with RateMeModule's localised prompt, so RateMeModule.Instance
 * must already exist by then.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RateMePlugin
{
	[RequireComponent(typeof(Text))]
	public class TextScript : MonoBehaviour 
	{
		private Text txt;

		public void Awake()
		{
			txt = GetComponent<Text>();
		}

		public void OnEnable()
		{
			txt.text = RateMeModule.Instance.GetLocalisedText();
		}
	}
}
