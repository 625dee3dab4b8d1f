/*
 * Each star dims when enabled. On pointer down, a star sends its positive flag and x position
 * through a static event. Every enabled star, including the clicked one, listens to that event and
 * lights up if it sits at or left of the clicked star, so the stars fill up to the chosen rating.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RateMePlugin
{
	[RequireComponent(typeof(Image))]
	public class StarScript : MonoBehaviour, IPointerDownHandler 
	{
		public bool positive = false;
		private Image img;
		
		public delegate void Callback(bool positive, float x);
		public static event Callback OnStarClicked;

		public void Awake()
		{
			img = GetComponent<Image>();
		}

		public void OnDisable()
		{
			OnStarClicked -= CheckIfActive;
		}

		public void OnEnable()
		{
			SetActive(false);
			OnStarClicked += CheckIfActive;
		}

		private void CheckIfActive( bool positive, float x )
		{
			// A star lights when the clicked x is at or right of its own x.
			SetActive(x >= transform.position.x);
		}

		private void SetActive( bool active )
		{
			Color c = img.color;
			// Unlit stars use alpha 100/255, about 0.39. Other colour channels are kept.
			c.a = active ? 1f : 100f/255f;
			img.color = c;
		}

		public void OnPointerDown (PointerEventData eventData) 
		{
			if(OnStarClicked != null) OnStarClicked(positive, transform.position.x);
		}	
	}
}
