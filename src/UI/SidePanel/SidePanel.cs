/*
 * Base for side panels that scale in and out with coroutines and tie a main button to an action
 * strip, option picker and other blocks. Awake sets the panel to zero scale, activates it and
 * links strip and picker to each other. Start closes both and, on level 1, hands references to the
 * tutorial. Open and Close stop any running animation before starting a new one, Close also closes
 * the action strip, and state holds the last direction set by an animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace UI.SidePanel {
    public abstract class SidePanel : MonoBehaviour {
        public enum toggleState {
           hide,
           show
        };
        public toggleState state;

        /// <summary>
        /// Handles of the running show and hide coroutines; each clears itself when its animation
        /// ends, so non-null means still animating.
        /// </summary>
        [System.NonSerialized]
        public Coroutine hide, show;

        [SerializeField]
        protected Button _mainButton;
        /// <summary>
        /// Filled in Awake from the first Text under the main button; a main button without one
        /// leaves it null.
        /// </summary>
        protected Text _mainButtonText;

        [SerializeField]
        protected sp_actionStrip _actionStrip;

        [SerializeField]
        protected sp_buttonBlock _buttonBlock;

        [SerializeField]
        protected sp_infoBlock _infoBlock;

        [SerializeField]
        protected sp_contentBlock _contentBlock;

        [SerializeField]
        protected sp_optionPicker _optionPicker;

        [SerializeField]
        protected Image _background;

        protected virtual void Awake() {
            _mainButtonText = _mainButton.GetComponentInChildren<Text>();

            // The panel starts invisible at zero scale but active, because Unity can only run
            // coroutines on an active object.
            transform.localScale = Vector3.zero;
            gameObject.SetActive(true);

            // Linked only when both are assigned; subclasses reach the other side through this
            // link.
            if(_actionStrip && _optionPicker) {
                //linking object
                _actionStrip.optionPicker = _optionPicker;
                _optionPicker.actionStrip = _actionStrip;
            }
        }

        protected virtual void Start() {
            //hide all ui elements before activation
            if (_actionStrip && _optionPicker) {
                _actionStrip.Close();
                _optionPicker.Close(true);
            }

            // On level 1 the tutorial takes only references it still lacks, so the first panel to
            // start fills them. The strip needs at least three buttons here; entries 1 and 2 of
            // btnsList are handed over as the baggage-out and fuel buttons.
            if (GameManager.instance.IsLevel(1)) {
                if(Tutorial.instance.sidePanel == null) {
                    Tutorial.instance.sidePanel = this;
                }

                if(Tutorial.instance.actionStrip == null) {
                    Tutorial.instance.actionStrip = _actionStrip;
                }

                if (Tutorial.instance.optionPicker == null) {
                    Tutorial.instance.optionPicker = _optionPicker;
                }

                if (Tutorial.instance.baggageOutBtn == null) {
                    Tutorial.instance.baggageOutBtn = _actionStrip.btnsList[1].gameObject.GetComponent<Button>();
                }

                if (Tutorial.instance.fuelBtn == null) {
                    Tutorial.instance.fuelBtn = _actionStrip.btnsList[2].gameObject.GetComponent<Button>();
                }
            }
        }

        public virtual void Open() {
            // Stopping both first keeps two animations from writing localScale at once.
            if(hide != null || show != null) {
                if(hide != null) {
                    StopCoroutine(hide);
                }

                if(show != null) {
                    StopCoroutine(show);
                }
            }

            // An inactive panel can't run a coroutine, so it is left as is.
            if (gameObject.activeInHierarchy) {
                show = StartCoroutine(Show());
            }
        }

        public virtual void Close(bool hidePanel = true) {
            if (hide != null || show != null) {
                if (hide != null) {
                    StopCoroutine(hide);
                }

                if (show != null) {
                    StopCoroutine(show);
                }
            }

            // With hidePanel false only running animations stop and the action strip closes; scale
            // and state stay where they are.
            if (hidePanel && gameObject.activeInHierarchy) {
                hide = StartCoroutine(Hide());
            }

            if (_actionStrip) {
                //close action strip
                _actionStrip.Close();
            }
        }

        public virtual void MainButtonClick() {

        }

        /// <summary>
        /// Sets the label text and tints the button's image.
        /// </summary>
        protected virtual void _MainButtonChange (string text, Color32 color) {
            _mainButtonText.text = text;
            _mainButton.image.color = color;
        }

        /// <summary>
        /// If state already reads show, the panel first shrinks to zero via Hide and then grows
        /// again, so reopening replays the animation.
        /// </summary>
        protected IEnumerator Show() {
            if(state == toggleState.show) {
                yield return hide = StartCoroutine(Hide());
            }

            state = toggleState.show;

            Vector3 fromScale = transform.localScale;
            Vector3 toScale = Vector3.one;

            // Progress starts at the current x scale, so time left shrinks with it: from 0 it
            // takes about 1/7 ≈ 0.14 s, from 0.5 about 0.07 s. Unscaled time keeps it running
            // while Time.timeScale is 0, and Lerp clamps t, so the last step lands exactly on full
            // scale.
            var time = fromScale.x / 1f;
            var showModalSpeed = 7f;

            while (time < 1f) {
                time += Time.unscaledDeltaTime * showModalSpeed;
                transform.localScale = Vector3.Lerp(fromScale, toScale, time);

                yield return 0;
            }

            show = null;
            yield return null;
        }

        protected IEnumerator Hide (float speed = 8f) {
            // State flips before the animation, so it reads hide while the panel is still
            // shrinking.
            state = toggleState.hide;

            Vector3 fromScale = Vector3.zero;
            Vector3 toScale = transform.localScale;

            // Counts t down from the current x scale, lerping between zero and the starting scale;
            // at the default speed 8 a fully open panel closes in about 1/8 s, and the clamped
            // Lerp ends exactly at zero.
            var time = toScale.x / 1f;
            var showModalSpeed = speed;

            while (time > 0f) {
                time -= Time.unscaledDeltaTime * showModalSpeed;
                transform.localScale = Vector3.Lerp(fromScale, toScale, time);

                yield return 0;
            }

            hide = null;
            yield return null;
        }
    }

}
