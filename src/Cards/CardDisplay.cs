using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CardGame
{
    /// <summary>
    /// Shows a card and passes clicks on to whoever owns it (the hand or the reward dialog).
    /// </summary>
    public class CardDisplay : MonoBehaviour, IPointerClickHandler
    {
        public GameObject hand;
        public Card cardObject;
        public bool cardIsClickable;
        public TextMeshProUGUI nameText;
        public TextMeshProUGUI costText;
        public Material pathMaterial;

        private System.Action<GameObject> clickAction;

        public void Init(Card card)
        {
            cardObject = card;
            nameText.text = card.name;
            costText.text = card.cost.ToString();

            // Only fixed movement is drawn; random moves are rolled when played.
            List<Direction> directions = new List<Direction>();
            foreach (Action action in card.actions)
            {
                if (action.type == ActionType.Movement)
                {
                    directions.AddRange(((MoveAction)action).GetDirections());
                }
            }

            if (directions.Count > 0)
            {
                GetComponent<CardMovePathDraw>().SetDirections(directions, pathMaterial);
            }
        }

        // Replaces, not adds, so reopening the reward dialog does not stack handlers.
        public void InitializeClickAction(System.Action<GameObject> action)
        {
            clickAction = action;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (cardIsClickable && clickAction != null)
            {
                clickAction(gameObject);
            }
        }

        public void ClearMovementOnCard()
        {
            GetComponent<CardMovePathDraw>().ClearPath();
        }
    }
}
