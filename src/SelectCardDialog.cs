using System.Collections.Generic;
using CardGame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reward dialog: three card choices and a skip button. GameManager wires the clicks.
/// </summary>
public class SelectCardDialog : MonoBehaviour
{
    public GameObject cardOne;
    public GameObject cardTwo;
    public GameObject cardThree;
    public Button skipButton;

    public void SetCardChoices(List<Card> cards)
    {
        GameObject[] slots = { cardOne, cardTwo, cardThree };
        for (int i = 0; i < slots.Length; i++)
        {
            CardDisplay display = slots[i].GetComponent<CardDisplay>();
            display.Init(cards[i]);
            display.cardIsClickable = true;
        }
    }
}
