/*
 * A window that lets the player unlock the next level by watching a video. Clicking video turns
 * off the AudioManager object and raises a serialized event. OnVideoWatched then unlocks the
 * level, refreshes the matching map button and hides the window. Hiding turns audio back on, saves
 * both profiles, refreshes the map and subscribes the buy button to MetaMapManager's store state.
 * The buy and play buttons show a looping animation while disabled.
 */
using UnityEngine;
using QuavoVex;

namespace QuavoVex
{
    public class UnlockLevelsPanel : wqWindowCustomClip
    {
        [Header("Panel Labels")]
        public tk2dTextMesh unlockLevelsLabel;
        public tk2dTextMesh noAdvertisementLabel;
        public tk2dTextMesh noInternetLabel;

        [Header("Panel Buttons")]
        public tk2dSpriteButton m_BuyButton;
        public tk2dSpriteAnimator m_BuyAnim;
        public tk2dTextMesh m_BuyLabel;

        public tk2dSpriteButton m_PlayButton;
        public tk2dSpriteAnimator m_PlayAnim;
        public tk2dSprite m_PlayIcon;

        [Header("Loading Animation")]
        public tk2dSprite m_ShadowBack;
        public tk2dSprite m_SpriteAnim;


        [SerializeField]
        private UnityEngine.Events.UnityEvent m_OnShowVideoButtonClick;

        public Color m_DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

        public bool VideoButtonDirty { get; set; }
        public bool VideoButtonActive { get; set; }

        private Coroutine cr_waitingForLoadVideo;


        private void CoroutineStoper(Coroutine coroutine)
        {
            StopCoroutine(coroutine);
        }


        /// <summary>
        /// Audio is reactivated here because OnButtonVideo_Clicked deactivates it. UpdateButtons is
        /// called on MetaMapManager.I before the Inited check, which guards only the subscription.
        /// </summary>
        protected override void OnStartHide()
        {
            AudioManager.I.gameObject.SetActive(true);

            Player.I.Save();
            PlayerProfile.I.Save();

            MetaMapManager.I.UpdateButtons();
            
            if(MetaMapManager.Inited)
                MetaMapManager.I.OnStoreButtonsStateChanged += ChangeBuyButtonState;

            base.OnStartHide();
        }


        /// <summary>
        /// Handles the result of a product data request. True shows the buy label and enables the
        /// button. False swaps in the animation from frame 3 and disables the button, the same as
        /// ChangeBuyButtonState does.
        /// </summary>
        public void OnProductsDataResult(bool _result)
        {
            if (_result)
            {
                m_BuyAnim.Stop();
                m_BuyAnim.gameObject.SetActive(false);

                m_BuyLabel.gameObject.SetActive(true);

                m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
            }
            else
            {
                m_BuyLabel.gameObject.SetActive(false);

                m_BuyAnim.gameObject.SetActive(true);
                m_BuyAnim.SetFrame(3);
                m_BuyAnim.Play();
                m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
            }
            
        }

        public void OnButtonVideo_Clicked()
        {
            AudioManager.I.gameObject.SetActive(false);
            m_OnShowVideoButtonClick.Invoke();
        }

        public void OnButtonBuy_Clicked()
        {
        }

        public void OnButtonClose_Clicked()
        {
            wqSingleWindowManager.Instance.wndManager.HideWnd(this, true, false);
        }

        public void OnVideoWatched()
        {
            // Level slots past 49 are not marked, but the current level still moves. With
            // MaxAvailableLevel 12, levelUnlock[11] becomes 1 and CurrentLevel becomes 12.
            if (Player.I.MaxAvailableLevel <= 49)
            {
                Player.I.levelUnlock[Player.I.MaxAvailableLevel - 1] = 1;
            }
            Player.I.CurrentLevel = Player.I.MaxAvailableLevel;

            // Only buttons whose levelNum matches the new current level are refreshed.
            MapLevelButton[] btns = FindObjectsOfType<MapLevelButton>();
            if (btns != null && btns.Length > 0)
                for (int i = 0; i < btns.Length; i++)
                {
                    if (Player.I.CurrentLevel == btns[i].levelNum)
                    {
                        btns[i].HandleOnMapButtonUpdate();
                    }
                }

            wqSingleWindowManager.Instance.wndManager.HideWnd(this, true, false);
        }

        public void ChangeVideoButtonState(bool _active)
        {
            // Skips everything if any of the three references is missing, unlike
            // ChangeBuyButtonState, which has no such check.
            if (!m_PlayIcon || !m_PlayAnim || !m_PlayButton)
                return;

            if (_active)
            {
                m_PlayIcon.gameObject.SetActive(true);
                m_PlayAnim.Stop();
                m_PlayAnim.gameObject.SetActive(false);
                m_PlayButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
            }
            else
            {
                m_PlayIcon.gameObject.SetActive(false);

                m_PlayAnim.gameObject.SetActive(true);
                m_PlayAnim.SetFrame(5);
                m_PlayAnim.Play();
                m_PlayButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
            }
        }


        /// <summary>
        /// Handler for MetaMapManager.OnStoreButtonsStateChanged, added in OnStartHide; it mirrors
        /// OnProductsDataResult.
        /// </summary>
        private void ChangeBuyButtonState(bool _active)
        {            
            if (_active)
            {                
                m_BuyLabel.gameObject.SetActive(true);
                m_BuyAnim.Stop();
                m_BuyAnim.gameObject.SetActive(false);
                
                m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
            }
            else
            {
                m_BuyLabel.gameObject.SetActive(false);

                m_BuyAnim.gameObject.SetActive(true);
                m_BuyAnim.SetFrame(3);
                m_BuyAnim.Play();
                m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;                
            }
        }



    }
}
