/*
 * A click on this UI object raises the static OnClose event, if anything has subscribed to it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RateMePlugin
{
	public class CloseButton : MonoBehaviour, IPointerClickHandler 
	{
		public static event System.Action OnClose;

		public void OnPointerClick (PointerEventData eventData) 
		{
			if(OnClose != null)
			{
				OnClose();
			}
		}
	}
}
