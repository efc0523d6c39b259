/*
 * Base for one button in an action strip. Click toggles whether this button is the strip's active
 * one, and the strip's setter opens or closes the option picker in response. Awake finds the Icon
 * and Overlay children and dims the CanvasGroup. The look methods set interactability, background
 * sprite, colours and overlay from values held on the strip. Each look method does nothing when
 * buttonState already equals its state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel
{
    public abstract class sp_actionStripButton : MonoBehaviour
    {
        /// <summary>
        /// sp_actionStrip.Awake sets this on the clone; every method that reads the strip needs
        /// that to have happened first.
        /// </summary>
        [System.NonSerialized]
        public sp_actionStrip actionStrip;

        [SerializeField]
        protected Sprite _icon;

        protected Button _btn;
        protected Image _btnIcon;
        protected Image _btnOverlay;
        protected Image _btnImage;

        protected CanvasGroup _cg;

        public enum state { none, normal, active, inactive, working, done }
        public state buttonState;

        protected virtual void Awake()
        {
            _cg = GetComponentInChildren<CanvasGroup>();
            _cg.alpha = .6f;
            _btn = GetComponent<Button>();
            // Needs children named exactly Icon and Overlay, each with an Image; if one is
            // missing, Find returns null and GetComponent throws.
            _btnIcon = transform.Find("Icon").GetComponent<Image>();
            _btnOverlay = transform.Find("Overlay").GetComponent<Image>();
            _btnImage = GetComponent<Image>();

            _btnIcon.sprite = _icon;
        }

        public virtual void Click()
        {
            // isActive compares this button with the strip's current one, so clicking the active
            // button clears the selection and clicking any other button moves it here.
            if (isActive)
            {
                DeActivateBtn();
            }
            else
            {
                ActivateBtn();
            }
        }

        public virtual void ActivateBtn()
        {
            actionStrip.activeActionStripButton = this;
        }

        public virtual void DeActivateBtn()
        {
            actionStrip.activeActionStripButton = null;
        }

        public int GetIndex()
        {
            // Position in the strip's cloned list, or -1 if absent; sp_optionPicker uses it to
            // place itself over this button.
            return actionStrip.btnsList.IndexOf(this);
        }

        public bool isActive
        {
            get
            {
                return this == actionStrip.activeActionStripButton;
            }
        }

        #region stavy
        public void ActiveLook()
        {
            // The guard makes repeated calls no-ops, so a look is applied once per change of
            // buttonState.
            if (buttonState != state.active)
            {
                _btn.interactable = true;
                _btnImage.color = actionStrip.NormalColor;
                _btnImage.sprite = actionStrip.activeBtnBg;
                _btnIcon.color = new Color(0, 0, 0, 0.7f);
                _btnOverlay.gameObject.SetActive(false);
                buttonState = state.active;
            }
        }
        public void WorkingLook()
        {
            if (buttonState != state.working)
            {
                // The working and done looks disable the button and show an overlay sprite taken
                // from the strip.
                _btn.interactable = false;
                _btnImage.color = actionStrip.NormalColor;
                _btnImage.sprite = actionStrip.NormalBtnBg;
                _btnIcon.color = new Color(0, 0, 0, 0.7f);
                _btnOverlay.sprite = actionStrip.WorkingOverlay;
                _btnOverlay.gameObject.SetActive(true);
                buttonState = state.working;
            }
            
        }
        public void NormalLook()
        {
            if (buttonState != state.normal)
            {
                _btn.interactable = true;
                _btnImage.color = actionStrip.NormalColor;
                _btnImage.sprite = actionStrip.NormalBtnBg;
                _btnIcon.color = new Color(0, 0, 0, 0.7f);
                _btnOverlay.gameObject.SetActive(false);
                buttonState = state.normal;
            }
        }
        public void DoneLook()
        {
            if (buttonState != state.done)
            {
                _btn.interactable = false;
                _btnImage.color = actionStrip.NormalColor;
                _btnImage.sprite = actionStrip.NormalBtnBg;
                _btnIcon.color = new Color(0, 0, 0, 0.7f);
                _btnOverlay.sprite = actionStrip.DoneOverlay;
                _btnOverlay.gameObject.SetActive(true);
                buttonState = state.done;
            }
           
        }
        public void InActiveLook()
        {
            if (buttonState != state.inactive)
            {
                // Inactive is the only look that leaves the background colour as it was and tints
                // the icon light instead of dark.
                _btn.interactable = false;
                _btnIcon.color = Color.white;
                _btnIcon.color = new Color(1, 1, 1, 0.7f);
                _btnImage.sprite = actionStrip.InActiveBtnBg;
                _btnOverlay.gameObject.SetActive(false);
                buttonState = state.inactive;
            }
        }
        #endregion

    }
}  // namespace
