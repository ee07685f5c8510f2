using UnityEngine;

namespace QuavoVex
{
	/// <summary>
	/// A level's button on the map: open or locked from the player's progress, refreshed by MetaMapManager.
	/// </summary>
	[RequireComponent(typeof(tk2dSpriteButton))]
	public class MapLevelButton : MonoBehaviour
	{
		public int levelNum;

		private void OnEnable()
		{
			MetaMapManager.I.OnMapButtonUpdate += HandleOnMapButtonUpdate;
		}

		private void OnDisable()
		{
			MetaMapManager.I.OnMapButtonUpdate -= HandleOnMapButtonUpdate;
		}

		public void HandleOnMapButtonUpdate()
		{
			bool open = levelNum < Player.I.MaxAvailableLevel || Player.I.levelUnlock[levelNum - 1] == 1;
			GetComponent<tk2dSpriteButton>().ButtonState = open ? tk2dSpriteButton.eButtonState.kNormal : tk2dSpriteButton.eButtonState.kDisabled;

			if (levelNum == Player.I.CurrentLevel)
			{
				Transform effect = MetaMapManager.I.selectEffect.transform;
				effect.parent = transform;
				effect.localPosition = Vector3.zero;
			}
		}
	}
}
