/*
 * A minimal button component whose only state is a normal-or-disabled flag that other code sets
 * and reads.
 */
using UnityEngine;

namespace QuavoVex
{
	public class tk2dSpriteButton : MonoBehaviour
	{
		public enum eButtonState
		{
			kNormal,
			kDisabled
		}

		public eButtonState ButtonState { get; set; }
	}
}
