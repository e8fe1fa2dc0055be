/*
 * A ScriptableObject that holds a JSON text asset of cards, parses it once on first access with
 * the action converter and enum-name reading, and hands out either the whole parsed list or a
 * random card from it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace CardGame
{
    /// <summary>
    /// A list of cards read from a JSON text asset.
    /// </summary>
    public class Deck : ScriptableObject
    {
        public TextAsset cardsJson;

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            Converters = { new ActionConverter(), new StringEnumConverter() }
        };
        private List<Card> parsedCards;

        // Parsed on first use only.
        public List<Card> cards
        {
            get
            {
                if (parsedCards == null)
                {
                    // JSON text of null yields an empty list instead of null.
                    parsedCards = JsonConvert.DeserializeObject<List<Card>>(cardsJson.text, settings) ?? new List<Card>();
                }
                return parsedCards;
            }
        }

        public Card DrawRandom()
        {
            return cards[UnityEngine.Random.Range(0, cards.Count)];
        }
    }
}
