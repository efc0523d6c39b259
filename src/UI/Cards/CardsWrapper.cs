/*
 * Keeps the scroll view's content width matched to the cards of the active row. Awake finds the
 * ScrollRect, its content, the AirplaneCardsRow child and the canvas reference width, then makes
 * that row active. Setting activeCardsRow, including that first time, calls ResizeContent, so the
 * content is sized from the start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI.Canvas.GameUI;

namespace UI.Cards
{
    public class CardsWrapper : CanvasChild
    {
        CardsRow _activeCardsRow;
        public CardsRow activeCardsRow { get { return _activeCardsRow; } set { _activeCardsRow = value; ResizeContent(); } }

        RectTransform contentRT;
        ScrollRect sr;

        AirplaneCardsRow _airplaneCardsWrapper;
        public AirplaneCardsRow airplaneCardsWrapper => _airplaneCardsWrapper;

        float canvasWidth;

        void Awake()
        {
            sr = GetComponentInChildren<ScrollRect>();
            contentRT = sr.content;
            _airplaneCardsWrapper = GetComponentInChildren<AirplaneCardsRow>();
            // The CanvasScaler reference width is used, not the current screen width, so sizes are
            // compared in reference units.
            canvasWidth = GetComponentInParent<CanvasScaler>().referenceResolution.x;
            activeCardsRow = _airplaneCardsWrapper;
        }

        /// <summary>
        /// Content width is card count times cardWidth once that reaches the canvas width,
        /// otherwise exactly the canvas width. For example, 8 cards of 150 on a 1080 canvas give
        /// 1200, while 3 cards give 1080. The size is only written when it differs from the current
        /// width.
        /// </summary>
        public void ResizeContent()
        {
            List<Card> cardsList = activeCardsRow.cardsList;
            float cardWidth = activeCardsRow.cardWidth;
            float requiredWith = cardsList.Count * cardWidth;

            if (requiredWith >= canvasWidth)
            {
                if (requiredWith != contentRT.sizeDelta.x)
                {
                    ChangeContentSize(requiredWith);
                }
            }
            else
            {
                if (contentRT.sizeDelta.x > canvasWidth || contentRT.sizeDelta.x < canvasWidth)
                    ChangeContentSize(canvasWidth);
            }
        }

        /// <summary>
        /// Changes one axis and keeps the other: Horizontal sets the width, any other direction
        /// sets the height.
        /// </summary>
        public void ChangeContentSize(float val, CapsuleDirection2D dir = CapsuleDirection2D.Horizontal)
        {
            if (dir == CapsuleDirection2D.Horizontal)
                contentRT.sizeDelta = new Vector2(val, contentRT.sizeDelta.y);
            else
                contentRT.sizeDelta = new Vector2(contentRT.sizeDelta.x, val);
        }

        public void ChangeContentSize(Vector2 sizeVector)
        {
            contentRT.sizeDelta = sizeVector;
        }
    }
}
