/*
 * Base for modals that grow and shrink by scale. Regular modals share the static activeModal.
 * Opening the active one closes it. Opening another while one is open shrinks the current one,
 * then grows this one. Otherwise the overlay is shown and this one grows. Menu variants use the
 * menu overlay and leave activeModal alone. Animations use unscaled time, so they run while
 * Time.timeScale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI.Tabs;
using UI.Canvas.GameUI;

namespace UI.Modals
{
    public class Modal : CanvasChild
    {
        public static Modal activeModal;

        [HideInInspector]
        public ModalsWrapper modalsWrapper;

        [System.NonSerialized]
        public bool menuModal = false;

        Coroutine showModalCoroutine;
        Coroutine closeAndOpenModalCoroutine;

        protected virtual void Awake()
        {
            // Modals start at scale zero, invisible until opened.
            transform.localScale = Vector3.zero;
        }

        public virtual void OpenModal()
        {
            if (activeModal != this)
            {
                if (activeModal != null)
                    CloseAndOpenModal();
                else
                {
                    activeModal = this;
                    ShowBGOverlay(true);
                    ShowModal(true);
                }
            }
            else
            {
                CloseModal();
                return;
            }
        }

        public virtual void CloseModal()
        {
            ShowModal(false);
            ShowBGOverlay(false);
            activeModal = null;
        }

        public virtual void OpenMenuModal()
        {
            ShowMenuBGOverlay(true);
            ShowModal(true);
        }

        public virtual void CloseMenuModal()
        {
            ShowMenuBGOverlay(false);
            ShowModal(false);
        }

        void ShowBGOverlay(bool show)
        {
            if (GameUICanvas.instance != null)
                GameUICanvas.instance.modalsWrapper.ShowBGOverlay(show);
        }

        void ShowMenuBGOverlay(bool show)
        {
            if (GameUICanvas.instance != null)
                GameUICanvas.instance.menuModalsWrapper.ShowBGOverlay(show);
        }

        void ShowModal(bool show)
        {
            // Starting a new animation stops this modal's running one, so the new one starts from
            // whatever scale the old one reached.
            if (showModalCoroutine != null)
                StopCoroutine(showModalCoroutine);
            showModalCoroutine = StartCoroutine(IE_ShowModal(show));
        }

        void CloseAndOpenModal()
        {
            if (closeAndOpenModalCoroutine != null)
                StopCoroutine(closeAndOpenModalCoroutine);
            closeAndOpenModalCoroutine = StartCoroutine(IE_CloseAndOpenModal());
        }

        protected virtual IEnumerator IE_CloseAndOpenModal()
        {
            // The overlay stays on during the swap. The old modal's hide runs inside this
            // coroutine, then this modal becomes active and grows.
            yield return activeModal.IE_ShowModal(false);
            activeModal = this;
            ShowModal(true);
            closeAndOpenModalCoroutine = null;
        }

        protected virtual IEnumerator IE_ShowModal(bool show)
        {
            Vector3 fromScale = Vector3.zero;
            Vector3 toScale = Vector3.zero;
            float time = 0, showModalSpeed = 0;

            if (show)
            {
                fromScale = transform.localScale;
                toScale = Vector3.one;
                // Progress starts at the current x scale, so from zero it takes about 1/7 of a
                // second to reach full size. Vector3.Slerp clamps t, so the last frame lands on
                // exactly one.
                time = fromScale.x/toScale.x;
                showModalSpeed = 7f;

                while (time < 1)
                {
                    time += Time.unscaledDeltaTime * showModalSpeed;
                    transform.localScale = Vector3.Slerp(fromScale, toScale, time);
                    yield return null;
                }
            }
            else
            {
                fromScale = Vector3.zero;
                toScale = transform.localScale;
                // A hide runs time down from the current x scale at speed 8, about 1/8 of a second
                // from full size, and ends at zero because Slerp clamps t.
                time = toScale.x/Vector3.one.x;
                showModalSpeed = 8f;
                while (time > 0)
                {
                    time -= Time.unscaledDeltaTime * showModalSpeed;
                    transform.localScale = Vector3.Slerp(fromScale, toScale, time);
                    yield return null;
                }
            }
            // Cleared so the next ShowModal has no finished coroutine to stop.
            showModalCoroutine = null;
            yield return null;
        }
    }
}
