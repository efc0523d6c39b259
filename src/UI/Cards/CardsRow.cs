/*
 * Tracks the cards of one row and asks the parent CardsWrapper to resize its content whenever a
 * card is added or removed while this row is the wrapper's active one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Cards {
	public abstract class CardsRow : MonoBehaviour {

        private CardsWrapper _cardsWrapper;

		[NonSerialized]
		public List<Card> cardsList = new List<Card>();
		public Card cardPrefab;
		public HorizontalLayoutGroup hlg;
		public float cardWidth => cardPrefab.rt.sizeDelta.x;
		public bool isActive => this == _cardsWrapper.activeCardsRow;

        protected void Awake() {
			// Found once in Awake; a row outside any CardsWrapper would throw in isActive.
			_cardsWrapper = GetComponentInParent<CardsWrapper>();
		}

        public void AddCardToList(Card card) {
            cardsList.Add(card);
            card.row = this;
			if (isActive)
				_cardsWrapper.ResizeContent();
        }

        public void DeleteCardFromList(Card card) {
            // Removing a card that is not in the list changes nothing, but still resizes when this
            // row is active.
            cardsList.Remove(card);
			if (isActive)
				_cardsWrapper.ResizeContent ();
		}

        public void DestroyCard(Card card) {
            // Destroy is deferred to the end of the frame, so unlisting first keeps the card out
            // of the resize.
            DeleteCardFromList(card);
			Destroy(card.gameObject);
        }
    }
}
