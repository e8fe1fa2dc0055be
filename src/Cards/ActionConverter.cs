/*
 * Turns each JSON object in a card's action list into the Action subclass its "type" field names,
 * then fills that instance from the same object so subclass fields such as directions or counts
 * are kept. Deck registers it alongside a StringEnumConverter.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CardGame
{
    /// <summary>
    /// Reads an action as the class its "type" names. Writing is left to the default serializer.
    /// </summary>
    public class ActionConverter : JsonConverter
    {
        /// <summary>
        /// With writing off, Newtonsoft writes actions by its default contract, so WriteJson is not
        /// reached.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Action);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Loading the whole object lets "type" sit after other fields and lets Populate read
            // the fields again.
            JObject json = JObject.Load(reader);
            JToken typeToken = json["type"];
            if (typeToken == null)
            {
                throw new JsonSerializationException("Action without a type: " + json.ToString(Formatting.None));
            }

            Action action;
            // With Deck's StringEnumConverter in the serializer, "type" may be a member name; a
            // name that is no member fails in ToObject, before the default case.
            switch (typeToken.ToObject<ActionType>(serializer))
            {
                case ActionType.Movement:
                    action = new MoveAction();
                    break;
                case ActionType.RandomMovement:
                    action = new MoveRandomAction();
                    break;
                case ActionType.Energy:
                    action = new GainEnergyAction();
                    break;
                case ActionType.Draw:
                    action = new DrawCardAction();
                    break;
                default:
                    throw new JsonSerializationException("Unknown action type: " + typeToken);
            }

            // Populate fills the fields directly, so this converter is not called again.
            using (JsonReader fields = json.CreateReader())
            {
                serializer.Populate(fields, action);
            }
            return action;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
