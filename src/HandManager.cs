/*
 * Lays out and animates the player's hand. CreateCard instantiates a card, routes its click to the
 * game manager's PlayCard and registers it in cardsAll and, by default, cardsInHand. Draw and
 * DrawCardsToHand move new cards along cardMovePoints and then UpdateCardHand fans the hand out;
 * Discard removes a card, refans the rest and flies it along the discard points before destroying
 * it. The coroutines raise GameManager's isAnimatingCard while they run, and the discard flag
 * makes a drawn card wait for a running discard.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HandManager : MonoBehaviour
{
    [SerializeField] private GameObject cardPrefab;

    [SerializeField] private float cardMovementSpeed = 10;
    /// <summary>
    /// Horizontal gap between neighbouring cards, also used to center the row and place the last
    /// draw point.
    /// </summary>
    public float cardSize = 100;
    [SerializeField] private List<Transform> cardMovePoints;
    public List<GameObject> cardsInHand;
    public List<GameObject> cardsAll;
    private Transform nextPos;
    [SerializeField] private List<Transform> discardPointsForCard;

    /// <summary>
    /// Card placed just before the current one in UpdateCardHand; SetCardPos positions each card
    /// relative to it, so cards are laid out strictly in list order.
    /// </summary>
    private GameObject lastCard = null;
    private GameObject currentCard = null;
    /// <summary>
    /// True from Discard until its animation ends; MoveCardToHand waits while it is set.
    /// </summary>
    private bool discard = false;
    public float cardYOffset = 1;
    public GameManager gameManager;
    /// <summary>
    /// Set from outside to release WaitForEvent, which resets it.
    /// </summary>
    public bool eventHappened = false;
    /// <summary>
    /// Tilt in degrees of the first card for a 10-card hand; CardRotationPick lowers it for smaller
    /// hands.
    /// </summary>
    private float defaultCardRotationMax = 15;

    [SerializeField] private Transform freeCardPos;
    [SerializeField] private CardGame.Card FreeCard;

    // Start is called before the first frame update
    void Start()
    {
        nextPos = cardMovePoints[0];
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the free slot filled: once its card is gone a new one from FreeCard is created
        // there, outside the hand list.
        if (freeCardPos.childCount < 1)
        {
            CreateCard(FreeCard, freeCardPos, false);
        }
    }


    public GameObject CreateCard(CardGame.Card card, Transform cardPos = null, bool addToHand = true, bool cardIsClickableOnCreate = true)
    {
        GameObject c;

        if (cardPos != null)
        {
            c = Instantiate(cardPrefab, cardPos.position, Quaternion.identity, cardPos);
        }
        else
        {
            // Without a position the card spawns at the first move point, under this object's
            // parent.
            c = Instantiate(cardPrefab, cardMovePoints[0].transform.position, Quaternion.identity, transform.parent.transform);
        }

        c.GetComponent<CardGame.CardDisplay>().hand = gameObject;
        c.GetComponent<CardGame.CardDisplay>().Init(card);
        c.GetComponent<CardGame.CardDisplay>().InitializeClickAction(CardClicked);

        if (addToHand)
        {
            cardsInHand.Add(c);
        }

        cardsAll.Add(c);

        // DrawCardsToHand creates cards unclickable here and enables them all once they have
        // landed.
        c.GetComponent<CardGame.CardDisplay>().cardIsClickable = cardIsClickableOnCreate;

        return c;
    }

    public void UpdateCardHand()
    {
        if (cardsInHand.Count > 0)
        {
            // Tilt of the first card; each later card is 3 degrees less, so 5 cards get rotmax 6
            // and tilts 6, 3, 0, -3, -6.
            float rotmax = CardRotationPick(cardsInHand.Count);

            for (int i = 0; i < cardsInHand.Count; i++)
            {
                float moveUpAmount = 0.1f;

                if (i == 0)
                {
                    cardsInHand[i].transform.eulerAngles = new Vector3(0, 0, 0);

                    float x = transform.position.x;
                    // Starts the row half the total width left of the hand: 4 cards of size 100
                    // put the first card 200 left of the hand's x.
                    x -= (cardSize * cardsInHand.Count) / 2.0f;

                    cardsInHand[i].transform.position = new Vector3(x, transform.position.y, transform.position.z);
                    cardsInHand[i].transform.eulerAngles = new Vector3(cardsInHand[i].transform.eulerAngles.x, cardsInHand[i].transform.eulerAngles.y, rotmax);
                }
                else
                {
                    // For even counts above 2, cards before the middle rise 0.1, the middle card
                    // stays level and later ones drop 0.1.
                    if (cardsInHand.Count % 2 == 0)
                    {

                        if (cardsInHand.Count == 2)
                        {
                            moveUpAmount = 0;
                            // Two cards sit level, and the second mirrors the first card's tilt
                            // instead of taking 3 degrees off.
                            cardsInHand[i].transform.position = new Vector3(lastCard.transform.position.x + cardSize, lastCard.transform.position.y + moveUpAmount, lastCard.transform.position.z + 0.1f);
                            cardsInHand[i].transform.eulerAngles = new Vector3(lastCard.transform.eulerAngles.x, lastCard.transform.eulerAngles.y, -lastCard.transform.eulerAngles.z);
                        }
                        else if (i == cardsInHand.Count / 2)
                        {
                            moveUpAmount = 0;
                            SetCardPos(cardsInHand[i], moveUpAmount);
                        }
                        else if (i > cardsInHand.Count / 2)
                        {
                            moveUpAmount = -0.1f;
                            SetCardPos(cardsInHand[i], moveUpAmount);
                        }
                        else
                        {

                            SetCardPos(cardsInHand[i], moveUpAmount);
                        }
                    }
                    else
                    {
                        // For odd counts, cards up to the middle rise 0.1, the one after stays
                        // level when there are more than 3 cards and the rest drop 0.1; with 5
                        // cards that is +0.1 for 1 and 2, 0 for 3, -0.1 for 4.
                        if (i == cardsInHand.Count / 2)
                        {
                            moveUpAmount = 0.1f;
                        }
                        else if (i == (cardsInHand.Count / 2) + 1 && cardsInHand.Count > 3)
                        {
                            moveUpAmount = 0;
                        }
                        else if (i >= cardsInHand.Count / 2)
                        {
                            moveUpAmount = -0.1f;
                        }

                        SetCardPos(cardsInHand[i], moveUpAmount);
                    }
                }

                lastCard = cardsInHand[i];
            }

            if (cardMovePoints.Last().position != cardsInHand.Last().transform.position)
            {
                // Moves the last draw point one and a half card widths past the rightmost card, so
                // the next drawn card ends its path just right of the row.
                cardMovePoints.Last().position = new Vector3(cardsInHand.Last().transform.position.x + cardSize + (cardSize / 2), transform.position.y, transform.position.z);
                nextPos = cardMovePoints[0];
            }
        }
    }

    private IEnumerator MoveCardToHand(GameObject card, List<Transform> points)
    {
        GameManager.instance.isAnimatingCard = true;

        card.transform.eulerAngles = new Vector3(0, 0, 0);

        card.GetComponent<CardGame.CardDisplay>().cardIsClickable = false;

        // A card drawn during a discard waits until MoveCardFromHand clears the flag.
        while (discard)
            yield return null;

        // Turns off clicks on every card; within this class only DrawCardsToHand turns them back
        // on.
        DisableCards();

        for (int i = 0; i < points.Count; i++)
        {
            // Each waypoint counts as reached within 0.5 units in x and y (z is ignored), moving
            // cardMovementSpeed units per second.
            while (Vector2.Distance(card.transform.position, points[i].position) >= 0.5f)
            {
                card.transform.position = Vector3.MoveTowards(card.transform.position, points[i].position, cardMovementSpeed * Time.deltaTime);
                yield return null;
            }
        }


        UpdateCardHand();
        GameManager.instance.isAnimatingCard = false;
    }

    private IEnumerator MoveCardFromHand(GameObject card, List<Transform> points)
    {
        GameManager.instance.isAnimatingCard = true;

        // Removed before refanning so the rest of the hand closes the gap while this card flies
        // off.
        cardsInHand.Remove(card);
        cardsAll.Remove(card);

        card.GetComponent<CardGame.CardDisplay>().cardIsClickable = false;

        UpdateCardHand();

        card.transform.eulerAngles = new Vector3(0, 0, 0);

        for (int i = 0; i < points.Count; i++)
        {
            while (Vector2.Distance(card.transform.position, points[i].position) >= 0.5f)
            {
                card.transform.position = Vector3.MoveTowards(card.transform.position, points[i].position, cardMovementSpeed * Time.deltaTime);
                yield return null;
            }
        }

        discard = false;
        Destroy(card);
        GameManager.instance.isAnimatingCard = false;
    }

    public void Draw(CardGame.Card card)
    {
        currentCard = CreateCard(card);
        StartCoroutine(MoveCardToHand(currentCard, cardMovePoints));
    }

    public void Discard(GameObject card)
    {
        discard = true;
        currentCard = card;
        StartCoroutine(MoveCardFromHand(currentCard, discardPointsForCard));
    }
    public void DiscardPick()
    {
        // Holds isAnimatingCard raised until eventHappened is set.
        currentCard = null;
        StartCoroutine(WaitForEvent());
    }

    void SetCardPos(GameObject card, float moveUpAmount)
    {
        // Each card sits one cardSize right of the previous one, 0.5 further in z and tilted 3
        // degrees less.
        card.transform.position = new Vector3(lastCard.transform.position.x + cardSize, lastCard.transform.position.y + moveUpAmount, lastCard.transform.position.z + 0.5f);
        card.transform.eulerAngles = new Vector3(lastCard.transform.eulerAngles.x, lastCard.transform.eulerAngles.y, lastCard.transform.eulerAngles.z - 3);
    }
    public void CardClicked(GameObject obj)
    {
        StartCoroutine(gameManager.PlayCard(obj));
    }


    IEnumerator WaitForEvent()
    {
        GameManager.instance.isAnimatingCard = true;
        yield return new WaitUntil(() => eventHappened == true);
        eventHappened = false;
        GameManager.instance.isAnimatingCard = false;
    }
    public void ClearHand()
    {
        foreach (GameObject card in cardsInHand)
        {
            // Only hand cards leave cardsAll; others in it, such as the free card, stay.
            cardsAll.Remove(card);
            Destroy(card);
        }

        cardsInHand.Clear();
        UpdateCardHand();
    }

    public void DisableCards()
    {
        foreach (GameObject card in cardsAll)
        {
            card.GetComponent<CardGame.CardDisplay>().cardIsClickable = false;
        }
    }

    public void EnableCards()
    {
        foreach (GameObject card in cardsAll)
        {
            card.GetComponent<CardGame.CardDisplay>().cardIsClickable = true;
        }
    }

    private float CardRotationPick(int count)
    {
        // Counts pair up: 10 gives 15, 8 and 9 give 12, 6 and 7 give 9, 4 and 5 give 6, 2 and 3
        // give 3; 1 or more than 10 gives no tilt.
        switch (count)
        {
            case 10:
                return defaultCardRotationMax;
            case 9:
                return defaultCardRotationMax - 3;
            case 8:
                return defaultCardRotationMax - 3;
            case 7:
                return defaultCardRotationMax - 6;
            case 6:
                return defaultCardRotationMax - 6;
            case 5:
                return defaultCardRotationMax - 9;
            case 4:
                return defaultCardRotationMax - 9;
            case 3:
                return defaultCardRotationMax - 12;
            case 2:
                return defaultCardRotationMax - 12;
            default:
                return 0;
        }
    }


    public IEnumerator DrawCardsToHand(List<CardGame.Card> cards)
    {
        GameManager.instance.isAnimatingCard = true;

        foreach (CardGame.Card card in cards)
        {
            // Each card is created unclickable and lands before the next is created; the flag is
            // set again below because each MoveCardToHand clears it when done.
            yield return StartCoroutine(MoveCardToHand(CreateCard(card, null, true, false), cardMovePoints));
        }

        EnableCards();

        GameManager.instance.isAnimatingCard = false;
    }
}
