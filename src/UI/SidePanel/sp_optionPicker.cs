/*
 * Base for the option picker that pops up over the active action-strip button. Awake clones the
 * first three serialized button prefabs under the child HorizontalLayoutGroup and links them back
 * to the picker. Open and Close stop running scale coroutines first, as in sp_actionStrip. If the
 * picker is already shown, Show shrinks it quickly, moves it to the new button and scales it back
 * up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace UI.SidePanel
{
    public abstract class sp_optionPicker : MonoBehaviour
    {
        [System.NonSerialized]
        public sp_actionStrip actionStrip;
        [System.NonSerialized]
        public Coroutine hide;
        [System.NonSerialized]
        public Coroutine show;

        protected HorizontalLayoutGroup _hlg;
        protected RectTransform _rt;

        [SerializeField]
        protected List<sp_optionPickerButton> btnsList = new List<sp_optionPickerButton>(3);
        [SerializeField]
        protected float _step = 100f;
        /// <summary>
        /// x position matching the strip's middle button; _step is the spacing between adjacent
        /// buttons.
        /// </summary>
        [SerializeField]
        protected float midPoint = -33f;

        public enum toggleState { hide, show }
        public toggleState state;

        protected virtual void Awake()
        {
            _hlg = GetComponentInChildren<HorizontalLayoutGroup>();
            _rt = GetComponent<RectTransform>();
            transform.localScale = Vector3.zero;
            gameObject.SetActive(true);

            for (int i = 0; i < 3; i++)
            {
                btnsList[i] = Instantiate(btnsList[i], _hlg.transform);
                btnsList[i].optionPicker = this;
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

        /// <summary>
        /// With hidePanel false, the running animations stop and the picker keeps its current
        /// scale; the strip uses this when switching buttons, just before calling Open.
        /// </summary>
        public virtual void Close(bool hidePanel = true)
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

            if (hidePanel)
                hide = StartCoroutine(Hide(8f));
        }

        public void changePositionTo()
        {
            // Rounds half the button count down: both 5 and 4 buttons give 2.
            int halfActionStripCount = (actionStrip.btnsList.Count - (actionStrip.btnsList.Count % 2)) / 2;

            // With midPoint -33, _step 100 and 5 buttons, an active button at index 4 gives -33 +
            // (4-2)*100 = 167.
            float newX = midPoint + ((actionStrip.activeActionStripButton.GetIndex() - halfActionStripCount) * _step);

            _rt.anchoredPosition = new Vector2(newX, _rt.anchoredPosition.y);
        }

        protected IEnumerator Show()
        {
            if (state == toggleState.show)
            {
                // Waits for a double-speed hide (16) to finish, so the reposition happens at zero
                // scale.
                yield return hide = StartCoroutine(Hide(16));
            }
            changePositionTo();

            state = toggleState.show;

            Vector3 fromScale = transform.localScale;
            Vector3 toScale = Vector3.one;
            float time = fromScale.x / 1f;

            float showModalSpeed = 7f;

            while (time < 1f)
            {
                time += Time.unscaledDeltaTime * showModalSpeed;
                transform.localScale = Vector3.Lerp(fromScale, toScale, time);

                yield return 0;
            }

            show = null;

            yield return null;
        }

        protected IEnumerator Hide(float speed = 8f)
        {
            state = toggleState.hide;

            Vector3 fromScale = Vector3.zero;
            Vector3 toScale = transform.localScale;
            // Counting down from the current x scale means a hide that interrupts a show starts
            // from the partial size.
            float time = toScale.x / 1f;

            float showModalSpeed = speed;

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
