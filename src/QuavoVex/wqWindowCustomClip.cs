using System.Collections;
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
		private Coroutine hiding;

		public void Show(bool animate)
		{
			// A Show during an animated hide stops it; otherwise the coroutine would switch the
			// shown window off.
			if (hiding != null)
				StopCoroutine(hiding);
			gameObject.SetActive(true);
			if (animate)
				GetComponent<Animation>().Play(showClip);
		}

		public void Hide(bool animate)
		{
			// This is kept in a field because OnStartHide, which subclasses may override, takes no
			// argument.
			animateHide = animate;
			OnStartHide();
		}

		protected virtual void OnStartHide()
		{
			if (animateHide)
				hiding = StartCoroutine(HideAfterClip());
			else
				gameObject.SetActive(false);
		}

		// the window goes once its hide clip has played
		private IEnumerator HideAfterClip()
		{
			Animation anim = GetComponent<Animation>();
			anim.Play(hideClip);
			while (anim.IsPlaying(hideClip))
				yield return null;
			gameObject.SetActive(false);
		}
	}
}
