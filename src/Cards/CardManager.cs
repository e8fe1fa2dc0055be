using System;
using System.Collections.Generic;

namespace CardGame
{
    /// <summary>
    /// Draw pile, hand and discard pile. The top of the draw pile is index 0.
    /// </summary>
    [Serializable]
    public class CardManager
    {
        public List<Card> deck = new List<Card>();
        public List<Card> hand = new List<Card>();
        public List<Card> discardPile = new List<Card>();
        public List<Card> CardPool = new List<Card>();
        public bool isInitialized;

        // Replaces everything, so loading twice does not double the deck.
        public void LoadDeck(Deck source, bool shuffle)
        {
            CardPool = source.cards;
            deck = new List<Card>(CardPool);
            hand.Clear();
            discardPile.Clear();
            if (shuffle)
            {
                Shuffle(deck);
            }
            isInitialized = true;
        }

        /// <summary>
        /// Draws up to count cards; an empty draw pile is refilled from the shuffled discard pile.
        /// </summary>
        public List<Card> DrawFromDeckToHand(int count)
        {
            List<Card> drawn = new List<Card>();
            for (int i = 0; i < count; i++)
            {
                if (deck.Count == 0)
                {
                    if (discardPile.Count == 0)
                    {
                        break;
                    }
                    deck.AddRange(discardPile);
                    discardPile.Clear();
                    Shuffle(deck);
                }

                Card card = deck[0];
                deck.RemoveAt(0);
                hand.Add(card);
                drawn.Add(card);
            }
            return drawn;
        }

        public void RemoveTopCardFromDeck()
        {
            if (deck.Count > 0)
            {
                deck.RemoveAt(0);
            }
        }

        public void DiscardHand()
        {
            discardPile.AddRange(hand);
            hand.Clear();
        }

        // New cards go to the bottom of the draw pile.
        public void AddCardToDeck(Card card)
        {
            deck.Add(card);
        }

        // Fisher-Yates.
        private static void Shuffle(List<Card> cards)
        {
            for (int i = cards.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                Card swap = cards[i];
                cards[i] = cards[j];
                cards[j] = swap;
            }
        }
    }
}
