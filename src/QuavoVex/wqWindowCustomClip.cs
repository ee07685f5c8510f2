using UnityEngine;

namespace QuavoVex
{
	/// <summary>
	/// A window of the scene, shown and hidden by the window manager with its own show and hide clips.
	/// </summary>
	[RequireComponent(typeof(Animation))]
	public class wqWindowCustomClip : MonoBehaviour
	{
		[SerializeField]
		private string showClip = "window_show";
		[SerializeField]
		private string hideClip = "window_hide";

		private bool animateHide;

		public void Show(bool animate)
		{
			gameObject.SetActive(true);
			if (animate)
				GetComponent<Animation>().Play(showClip);
		}

		public void Hide(bool animate)
		{
			animateHide = animate;
			OnStartHide();
		}

		protected virtual void OnStartHide()
		{
			if (animateHide)
				GetComponent<Animation>().Play(hideClip);
			gameObject.SetActive(false);
		}
	}
}
