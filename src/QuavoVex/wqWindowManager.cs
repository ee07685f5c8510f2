/*
 * Shows and hides the windows held in one array, finding a window by its object's name. Each check
 * of whether a window is shown reads its object's activeSelf, so a window counts as shown exactly
 * while its object is active. HideAll hides only those active windows.
 */
using System;
using UnityEngine;

namespace QuavoVex
{
	/// <summary>
	/// Shows and hides the scene's windows, found by the names of their objects.
	/// </summary>
	public class wqWindowManager : MonoBehaviour
	{
		[SerializeField]
		private wqWindowCustomClip[] windows;

		public void ShowWnd(string name, bool animate, bool hideOthers = false, bool onlyIfNoneShown = false)
		{
			if (onlyIfNoneShown && Array.Exists(windows, w => w.gameObject.activeSelf))
				return;
			if (hideOthers)
				HideAll(animate);
			// A name matching no window makes Array.Find return null, and the Show call then
			// throws NullReferenceException.
			Array.Find(windows, w => w.name == name).Show(animate);
		}

		public void HideWnd(wqWindowCustomClip wnd, bool animate, bool hideOthers = false)
		{
			if (hideOthers)
				HideAll(animate);
			else
				wnd.Hide(animate);
		}

		public void HideAll(bool animate)
		{
			foreach (wqWindowCustomClip wnd in windows)
				if (wnd.gameObject.activeSelf)
					wnd.Hide(animate);
		}
	}
}
