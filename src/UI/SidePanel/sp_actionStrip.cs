/*
 * Base for a strip of side-panel buttons that scales in and out and coordinates an option picker.
 * Awake replaces each serialized prefab with a clone under the child HorizontalLayoutGroup and
 * links it back to the strip. Setting activeActionStripButton stops or hides the picker and
 * reopens it for the new button. Open and Close stop any running scale coroutine before starting
 * the opposite one. Each coroutine clears its handle when it finishes, so later calls can tell
 * whether it is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace UI.SidePanel
{
    public abstract class sp_actionStrip : MonoBehaviour
    {
        public Sprite activeBtnBg;
        public Sprite InActiveBtnBg;
        public Sprite NormalBtnBg;

        public Sprite WorkingOverlay;
        public Sprite DoneOverlay;

        public Color32 ActiveColor;
        public Color32 NormalColor;
        public Color32 WorkingColor;

        /// <summary>
        /// Not serialized, so it must be assigned elsewhere before any button becomes active.
        /// </summary>
        [System.NonSerialized]
        public sp_optionPicker optionPicker;
        [System.NonSerialized]
        public Coroutine hide;
        [System.NonSerialized]
        public Coroutine show;

        protected sp_actionStripButton _activeActionStripButton;
        protected HorizontalLayoutGroup _hlg;

        [SerializeField]
        protected List<sp_actionStripButton> _btnsList = new List<sp_actionStripButton>();

        public enum toggleState { hide, show }
        public toggleState state;

        public virtual sp_actionStripButton activeActionStripButton
        {
            get
            {
                return _activeActionStripButton;
            }
            set
            {
                // This only runs when a button was already active. Switching to another button
                // calls Close(false), which stops the picker's animations and leaves it shown;
                // clearing the selection hides it.
                if (_activeActionStripButton)
                {
                    if (value)
                    {
                        optionPicker.Close(false);
                    }
                    else
                    {
                        optionPicker.Close(true);
                    }
                }
                _activeActionStripButton = value;
                if (_activeActionStripButton)
                {
                    // Open makes the picker reposition itself next to the new active button before
                    // scaling up.
                    optionPicker.Open();
                }
            }
        }
        public List<sp_actionStripButton> btnsList
        {
            get
            {
                return _btnsList;
            }
        }
        protected virtual void Awake()
        {
            _hlg = GetComponentInChildren<HorizontalLayoutGroup>();
            // Zero scale keeps the strip invisible until Open, while the object stays active so
            // coroutines can be started on it.
            transform.localScale = Vector3.zero;
            gameObject.SetActive(true);

            for (int i = 0; i < _btnsList.Count; i++)
            {
                // Each entry is replaced by its clone, so after Awake the list holds scene
                // instances rather than prefabs.
                _btnsList[i] = Instantiate(_btnsList[i], _hlg.transform);
                _btnsList[i].actionStrip = this;
            }

        }

        public virtual void Open()
        {
            if (!(hide == null && show == null))
            {
                if (hide != null)
                {
                    StopCoroutine(hide);
                }
                if (show != null)
                {
                    StopCoroutine(show);
                }
            }
            show = StartCoroutine(Show());
        }

        public virtual void Close()
        {
            if (!(hide == null && show == null))
            {
                if (show != null)
                {
                    StopCoroutine(show);
                }
                if (hide != null)
                {
                    StopCoroutine(hide);
                }
            }

            if (gameObject.activeInHierarchy)
                hide = StartCoroutine(Hide());
            // Clearing the active button goes through the property setter, which also hides the
            // picker if a button was active.
            activeActionStripButton = null;
        }



        protected IEnumerator Show()
        {
            state = toggleState.show;

            Vector3 fromScale = transform.localScale;
            Vector3 toScale = Vector3.one;
            // Progress starts from the current x scale, so after an interrupted Hide the strip
            // grows from where it stopped. At speed 7 a full open takes about 1/7 s of unscaled
            // time.
            float time = fromScale.x / 1f;

            float showModalSpeed = 7f;

            while (time < 1f)
            {
                // Unscaled time keeps the animation speed independent of Time.timeScale.
                time += Time.unscaledDeltaTime * showModalSpeed;
                transform.localScale = Vector3.Lerp(fromScale, toScale, time);

                yield return 0;
            }

            show = null;

            yield return null;
        }

        protected IEnumerator Hide()
        {
            state = toggleState.hide;

            Vector3 fromScale = Vector3.zero;
            Vector3 toScale = transform.localScale;
            // Hide lerps from zero to the current scale while counting time down from the current
            // x scale, so the strip shrinks from whatever size it has.
            float time = toScale.x / 1f;

            float showModalSpeed = 8f;

            while (time > 0f)
            {
                time -= Time.unscaledDeltaTime * showModalSpeed;
                transform.localScale = Vector3.Lerp(fromScale, toScale, time);

                yield return 0;
            }

            hide = null;

            yield return null;
        }
    } 
} // namespace
