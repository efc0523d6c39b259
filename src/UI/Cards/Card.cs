/*
 * Base card whose DestroySelf hands off to the row that CardsRow.AddCardToList assigned to it.
 */
using System;
using UnityEngine;

namespace UI.Cards {
	public abstract class Card : MonoBehaviour {
		public RectTransform rt;

		[NonSerialized]
		public CardsRow row;

		public void DestroySelf() {
			row.DestroyCard (this);
		}
	}
}
