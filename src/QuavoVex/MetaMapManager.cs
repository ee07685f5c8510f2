/*
 * Drives the level map screen. It fades the scene in on Start, and fades it out before loading the
 * Loader scene, with Player.I.NextScene chosen by destination. On each enable it resets the store
 * buttons and may open the rate-us window. Store button state goes through ActivateButton, which
 * notifies listeners such as UnlockLevelsPanel and greys or restores the buttons. UpdateButtons
 * raises OnMapButtonUpdate for map buttons.
 */
using System;
using UnityEngine;
using System.Collections;
using QuavoVex;
using Utils;



namespace QuavoVex
{
	

	public class MetaMapManager : wqLocalSingletonBehaviour<MetaMapManager>
	{
		public wqWindowManager windowManager;

		public delegate void LevelsDataChanged ();
		/// <summary>
		/// Raised by UpdateButtons, where the null check covers the case of no subscribers.
		/// </summary>
		public event LevelsDataChanged OnMapButtonUpdate;

		[SerializeField]
		private Animation bottomPanelAnim;

		[SerializeField]
		private tk2dSprite shadowScene;

		[SerializeField]
		private GameObject trophyButton;
		
		public GameObject selectEffect;

        [Header("Panel Buttons")]
        public tk2dSpriteButton m_BuyButton;
        public tk2dTextMesh m_BuyButtonLabel;
        public tk2dSpriteButton m_RestoreButton;
        public tk2dTextMesh m_RestoreButtonLabel;

        public Color m_DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        private bool m_IsStoreButtonsActive = false;

        [Header("Loading Animation")]
        public tk2dSprite m_ShadowBack;
        public tk2dSprite m_SpriteAnim;

        [SerializeField]
        private UnityEngine.Events.UnityEvent m_OnGameBought;

        /// <summary>
        /// ActivateButton calls this with the new state before m_IsStoreButtonsActive is updated,
        /// so a handler that reads IsStoreButtonsActive still sees the previous value.
        /// </summary>
        public Action<bool> OnStoreButtonsStateChanged;
        public bool IsStoreButtonsActive { get { return m_IsStoreButtonsActive; } }

        public bool videoLoaded = false;


		private void OnEnable ()
		{
            m_BuyButton.gameObject.SetActive(false);
            m_RestoreButton.gameObject.SetActive(false);   

            // Every enable starts with the store buttons hidden and disabled, and this also fires
            // OnStoreButtonsStateChanged with false.
            ActivateButton(false);

            // The rate prompt needs the GameRated key to exist with value 0, so on the first
            // enable the key is only created and nothing is shown. After that the prompt opens
            // when MaxAvailableLevel is 8 plus a multiple of 5, up to 48: 13 shows it, while 14
            // and 53 do not.
            if (PlayerPrefs.HasKey ("GameRated")) {
				if (PlayerPrefs.GetInt ("GameRated") == 0) {		
					if (Player.I.MaxAvailableLevel == 8 || Player.I.MaxAvailableLevel == 13 || Player.I.MaxAvailableLevel == 18 
					    || Player.I.MaxAvailableLevel == 23 || Player.I.MaxAvailableLevel == 28 || Player.I.MaxAvailableLevel == 33 
					    || Player.I.MaxAvailableLevel == 38 || Player.I.MaxAvailableLevel == 43 || Player.I.MaxAvailableLevel == 48) {

                         wqSingleWindowManager.Instance.wndManager.ShowWnd("RateUsPanel", true, false, true);
                    }
				}
			} else {
				PlayerPrefs.SetInt ("GameRated", 0);
			}

			if (!ProjectSettings.I.isTrophiesEnabled)
				trophyButton.SetActive(false);
		}

		private void OnDisable ()
		{
			
		}

		void Start ()
		{            
			StartCoroutine (FadeIn ());
		}

		public void OpenAchievementsPanel ()
		{
			windowManager.ShowWnd ("AchievementsPanel", true, false);
		}

		public void OpenSettingsPanel ()
		{
			windowManager.ShowWnd ("SettingsPanel", true, false);
		}

		public void MoveToMainMenu ()
		{
			windowManager.HideAll (true);
			// Mode 0 makes FadeOut pick the main menu; MoveToGame passes 1 instead.
			StartCoroutine (FadeOut (0));

        }

		public void MoveToGame ()
		{
			windowManager.HideAll (true);
			StartCoroutine (FadeOut (1));
		}

		public void UpdateButtons ()
		{
			// The selection effect stays off until the first update.
			if (!selectEffect.gameObject.activeSelf)
				selectEffect.gameObject.SetActive (true);

			if (OnMapButtonUpdate != null)
				OnMapButtonUpdate ();
		}

		private IEnumerator FadeIn ()
		{
			Color col = new Color (0, 0, 0, 1);
			shadowScene.color = col;
			shadowScene.gameObject.SetActive (true);
			bottomPanelAnim.Play("bottom_panel_show");   
			yield return new WaitForSeconds (0.1f);
			// Alpha falls by 1.5 per second, so after the 0.1 second pause the shadow clears in
			// about two thirds of a second and is then switched off.
			while (col.a > 0) {
				shadowScene.color = col;
				col.a = Mathf.Max (0, col.a - 1.5f * Time.deltaTime);
				yield return 0;
			}
			shadowScene.gameObject.SetActive (false);

		}

		private IEnumerator FadeOut (int mode)
		{
			Color col = new Color (0, 0, 0, 0);
			shadowScene.gameObject.SetActive (true);
			bottomPanelAnim.Play("bottom_panel_hide");
			// Alpha rises by 2 per second, taking about half a second, before the next scene is
			// chosen.
			while (col.a < 1) {
				shadowScene.color = col;
				col.a = Mathf.Min (1, col.a + 2 * Time.deltaTime);
				yield return 0;
			}

			if (mode == 0)
				Player.I.NextScene = "MainMenu";
			else {
				// Any mode other than 0 goes to the game, unless comic index 5 is still unseen and
				// the current level is past 49. For example, level 50 with comicsShowed[5] at 0
				// picks Comics06.
				if (Player.I.comicsShowed[5] == 0 && Player.I.CurrentLevel > 49)
					Player.I.NextScene = "Comics06";
				else
					Player.I.NextScene = "Game_temp";
			}

			UnityEngine.SceneManagement.SceneManager.LoadScene ("Loader");
		}


        public void ActivateButton(bool _activate)
        {
            if (OnStoreButtonsStateChanged != null)
                OnStoreButtonsStateChanged(_activate);

            m_IsStoreButtonsActive = _activate;


            // Each reference is tested before use, so unassigned labels or buttons are skipped,
            // and label colour changes take effect through Commit.
            if(_activate)
            {
                if (m_BuyButtonLabel)
                {
                    m_BuyButtonLabel.color = Color.white;
                    m_BuyButtonLabel.Commit();
                }

                if (m_RestoreButtonLabel)
                {
                    m_RestoreButtonLabel.color = Color.white;
                    m_RestoreButtonLabel.Commit();
                }

                if (m_BuyButton)
                {
                    m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
                }

                if (m_RestoreButton)
                {
                    m_RestoreButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
                }
            }
            else
            {
                if (m_BuyButtonLabel)
                {
                    m_BuyButtonLabel.color = m_DisabledColor;
                    m_BuyButtonLabel.Commit();
                }

                if (m_RestoreButtonLabel)
                {
                    m_RestoreButtonLabel.color = m_DisabledColor;
                    m_RestoreButtonLabel.Commit();
                }

                if (m_BuyButton)
                {
                    m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
                }

                if (m_RestoreButton)
                {
                    m_RestoreButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
                }
            }

        }



        public void OnButtonRestore_Clicked()
        {
            StartCoroutine(ShowLoading());
        }


        //!------Loading Animation

        private IEnumerator ShowLoading()
        {
            float col = 0;
            m_ShadowBack.gameObject.SetActive(true);
            m_SpriteAnim.gameObject.SetActive(true);

            while (col < 1)
            {
                // The backing shadow runs at half the sprite's alpha: when col is 0.6, the shadow
                // is at 0.3.
                m_ShadowBack.alpha = col / 2;
                m_SpriteAnim.alpha = col;

                col = Mathf.Min(1, col + 2 * Time.deltaTime);
                yield return 0;
            }
        }

        private IEnumerator HideLoading()
        {
            // Mirrors ShowLoading at 1.5 per second from full alpha, then deactivates both overlay
            // objects.
            float col = 1.0f;

            while (col > 0)
            {
                m_ShadowBack.alpha = col / 2;
                m_SpriteAnim.alpha = col;

                col = Mathf.Max(0, col - 1.5f * Time.deltaTime);
                yield return 0;
            }

            m_ShadowBack.gameObject.SetActive(false);
            m_SpriteAnim.gameObject.SetActive(false);
        }


      


    }
	



}
