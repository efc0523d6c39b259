/*
 * Each read builds a new list that casts every card in cardsList to AirplaneCard.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.Cards
{
    public class AirplaneCardsRow : CardsRow
    {
        public List<AirplaneCard> airplaneCardsList => cardsList.ConvertAll(x => (AirplaneCard) x);
    }
}
