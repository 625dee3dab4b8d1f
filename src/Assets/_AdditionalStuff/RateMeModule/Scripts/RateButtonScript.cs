/*
 * Keeps the rate button disabled until a star is clicked, then forwards pointer clicks as the
 * static OnRateClicked event, which RateMeModule handles.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RateMePlugin
{
	[RequireComponent(typeof(Button))]
	public class RateButtonScript : MonoBehaviour, IPointerClickHandler 
	{
		private Button btn;

		public static event System.Action OnRateClicked;

		public void Awake()
		{
			btn = GetComponent<Button>();
		}

		public void OnEnable()
		{
			// This resets on every enable, so each time the panel reopens a star must be picked
			// before rating.
			btn.interactable = false;
			StarScript.OnStarClicked += OnStarClicked;
		}

		public void OnDisable()
		{
			StarScript.OnStarClicked -= OnStarClicked;
		}

		private void OnStarClicked( bool _positive, float x )
		{
			btn.interactable = true;
		}

		public void OnPointerClick (PointerEventData eventData) 
		{
			// Clicks while the button is disabled, or with no subscribers, do nothing.
			if(btn.interactable && OnRateClicked != null)
			{
				OnRateClicked();
			}
		}
		
	}
}
