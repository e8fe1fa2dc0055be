/*
 * Runs the card-driven turn loop and owns the player's health, energy, coins and camera mode. The
 * card model lives in cardManager and the visible cards in the HandManager on hand; PlayCard,
 * Discard and EndTurn update both. PlayCard turns a card's actions into movement, energy or draws
 * by running PlayerGuide and HandManager coroutines one after another, and EndTurn and
 * ResetPlayerToDefault refill the hand to five. Pickups arrive through CollectCard, CollectCoin
 * and CollectTrinket, and one static instance persists across scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CardGame;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = System.Random;



public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public TextMeshProUGUI deckSizeText;
    public TextMeshProUGUI discardSizeText;
    public TextMeshProUGUI playerHealthText;
    public TextMeshProUGUI playerEnergy;
    public TextMeshProUGUI playerEnergyMax;

    public GameObject playerHolderPrefab;

    /// <summary>
    /// Written by the movement callbacks during PlayCard; false stops the card's remaining actions
    /// and leaves the card in hand.
    /// </summary>
    bool continueTurn;
    // One generator for every roll: fresh ones made in the same instant would roll alike.
    private static readonly Random random = new Random();
    /// <summary>
    /// While true, the C and M camera keys are ignored.
    /// </summary>
    public bool isAnimatingCard = false;
    private GameObject currentCard = null;
    public Button endTurnButton;
    public CardManager cardManager = new CardManager();
    public int playerHealth = 10;
    public int energy = 3;
    public Deck deck;
    [SerializeField]
    Deck rewardDeck;
    /// <summary>
    /// Becomes true only after a Movement action inside PlayCard, and is cleared at the start and
    /// end of each PlayCard run.
    /// </summary>
    public bool lockedIn = false;
    public float playerCardPickWaitTime;

    public GameObject playerGuide;
    public GameObject deckViewer;
    public GameObject gameUi;
    public GameObject exitMenu;
    public GameObject hand;
    public GameObject mainCamera; 
    public GameObject exploreCamera;  
    
    private CameraState currentCameraState = CameraState.Main;
    enum CameraState { Main, Explore, Map }

    [SerializeField]
    private GameObject mapCamera;
    public GameObject worldCollider;
    public GameObject  outOfEneryMessage; 
    public GameObject  notEnoughEneryMessage;
    private int playerCoins = 0;
    /// <summary>
    /// Starting health recorded in Start; ResetPlayerToDefault restores playerHealth to it.
    /// </summary>
    private int HealthMax;

    /// <summary>
    /// Position moved by NextCard and PreviousCard, kept between 0 and CardPool.Count inclusive;
    /// LoadCards sets it back to 0.
    /// </summary>
    private int currentCardIndex;
    private bool isDeckViewerVisible;

    [SerializeField]
    private SelectCardDialog selectCardDialog;

    void Awake()
    {
        Debug.Log("Awake Called - Loading card JSON file");
        Init();
    }

    void Start()
    {
        // Recorded before any damage, so resets return to the inspector value.
        HealthMax = playerHealth;
        createPlayer();
        playerEnergyMax.text = energy.ToString();
        if (cardManager != null) {
            // The deck is loaded again here after Init loaded it in Awake, and the opening five
            // cards are drawn from it.
            cardManager.LoadDeck(deck, true);
            cardManager.DrawFromDeckToHand(5);
        }
        // Builds visible cards for the five just drawn; it must come after the draw or the shown
        // hand stays empty.
        LoadCards();
        Debug.Log("Game Manager - start called");
    }

    private void Update()
    {
        // A missing guide is spawned again and the level collider found again by name, since the
        // checks below need the guide.
        if (playerGuide == null)
        {
            createPlayer();
            worldCollider = GameObject.Find("LevelCollider");
        }

        // Cards and end turn stay disabled until the guide is at CardPick and standing still,
        // which stops actions from overlapping during movement.
        if (playerGuide.GetComponent<PlayerGuide>().currentStage != PlayerGuide.TurnStages.CardPick || playerGuide.GetComponent<PlayerGuide>().playerIsMoving)
        {
            hand.GetComponent<HandManager>().DisableCards();
            endTurnButton.interactable = false;
        }
        else
        {
            hand.GetComponent<HandManager>().EnableCards();
            endTurnButton.interactable = true;
        }

        playerEnergy.text = energy.ToString();

        // Deck counts and health text are refreshed only once the card manager reports it is
        // initialized.
        if (cardManager.isInitialized)
        {
            UpdateUI();
            playerHealthText.text = playerHealth.ToString();
        }

        // C goes Main to Explore, Explore back to Main, and Map to Main; it is ignored during a
        // card animation or outside gameplay.
        if (Input.GetKeyDown(KeyCode.C) && !isAnimatingCard && GameStateManager.instance.isInActiveGame())
        {
            switch (currentCameraState)
            {
                case CameraState.Map:
                    currentCameraState = CameraState.Main;
                    break;

                case CameraState.Main:
                    currentCameraState = CameraState.Explore;
                    break;

                case CameraState.Explore:
                    currentCameraState = CameraState.Main;
                    break;
            }

            UpdateCamera();
        }

        if (Input.GetKeyDown(KeyCode.M) && !isAnimatingCard && GameStateManager.instance.isInActiveGame())
        {
            // M toggles the map: Map goes to Main, while Main or Explore go to Map.
            if(currentCameraState == CameraState.Map)
            {
                currentCameraState = CameraState.Main;
            }
            else
            {
                currentCameraState = CameraState.Map;
            }

            UpdateCamera();
        }
    }

    public bool isMapCameraVisible()
    {
        return currentCameraState == CameraState.Map;
    }

    private void UpdateCamera() {
        //update cameras
        Debug.Log("UpdateCamera Called!  Current camera state: " + currentCameraState);

        // All cameras are turned off first so exactly one is active after the switch.
        mainCamera.SetActive(false);
        exploreCamera.SetActive(false);
        mapCamera.SetActive(false);

        switch (currentCameraState)
        {
            case CameraState.Map:
                mapCamera.SetActive(true);
                gameUi.SetActive(false);
                break;
            case CameraState.Explore:
                exploreCamera.SetActive(true);
                gameUi.SetActive(false);
                break;
            case CameraState.Main:
                mainCamera.SetActive(true);
                // The game UI shows only in the main view, and there only during an active game.
                gameUi.SetActive(GameStateManager.instance.isInActiveGame());
                break;
        }
    }

    public bool IsGameplayActive()
    {
        return currentCameraState == CameraState.Main && GameStateManager.instance.isInActiveGame();
    }

    /// <summary>
    /// Singleton setup on awake.  
    /// </summary>
    void Init()
    {
        // A second manager destroys itself and returns before touching the deck, leaving the first
        // instance in place.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }

        DontDestroyOnLoad(gameObject);
        cardManager.LoadDeck(deck, true);
    }

    public void DrawCard()
    {
        cardManager.DrawFromDeckToHand(1);
    }

    public void NextCard()
    {
        // The stop is at CardPool.Count itself, so with a pool of 4 the index can reach 4.
        if (currentCardIndex != cardManager.CardPool.Count)
        {
            currentCardIndex++;
        }
    }

    public void PreviousCard()
    {
        if (currentCardIndex != 0)
        {
            currentCardIndex--;
        }
    }

    public void ExitApplication()
    {
        Application.Quit();
    }

    public void ToggleDeckViewer()
    {
        isDeckViewerVisible = !isDeckViewerVisible;
        deckViewer.SetActive(isDeckViewerVisible);
    }

    public void LoadCards()
    {
        // Each card in the model hand gets a visible card object; the index counts them but is
        // reset to 0 afterwards.
        foreach (Card card in cardManager.hand)
        {
            hand.GetComponent<HandManager>().CreateCard(card, null, true, true);
            currentCardIndex++;
        }

        // The hand is laid out once, after all its cards exist.
        hand.GetComponent<HandManager>().UpdateCardHand();
        currentCardIndex = 0;
    }

    public IEnumerator PlayCard(GameObject cardObject)
    {
        Debug.Log("playing a card!");
        continueTurn = true;

        Card card = cardObject.GetComponent<CardDisplay>().cardObject;
        currentCard = cardObject;

        this.lockedIn = false;
        // Health at the start; any damage taken while the card runs ends its remaining actions.
        int startingHealth = playerHealth;

        // Energy is only checked here; it is spent in Discard, so a card stopped by a false
        // movement result costs nothing and stays in hand.
        if (energy >= card.cost)
        {
            AudioManager.Instance.PlaySFXTurn("Forward");
            foreach (CardGame.Action action in card.actions)
            {
                // A roll from 0 to 99 is taken for each action, even one then skipped by the check
                // below.
                int randomNum = random.Next(0, 100);

                if(!continueTurn || startingHealth > playerHealth)
                {
                    break;
                }

                // An action passes when the roll is at or under percentChance: with 70, a roll of
                // 70 passes and 71 fails; 100 never fails. A failure skips every remaining action,
                // yet the card is still discarded if continueTurn is true.
                if(action.percentChance < randomNum)
                {
                    Debug.Log(action.name + " Action failed!");
                    break;
                }

                switch (action.type)
                {
                    case ActionType.Movement:
                        MoveAction moveAction = (MoveAction)action;
                        // Waits for the whole movement; its callback sets continueTurn, which the
                        // next loop pass and the discard check read.
                        yield return StartCoroutine(playerGuide.GetComponent<PlayerGuide>().CreateMovement(moveAction.GetDirections(), moveAction.jump, moveAction.sturdy, moveAction.climb, (bool result) => {
                            ContinueTurn(result);
                        }, false));
                        // Set only for Movement actions; RandomMovement leaves it unchanged.
                        this.lockedIn = true;
                        break;
                    case ActionType.Energy:
                        GainEnergyAction gainEnergyAction = (GainEnergyAction)action;
                        energy += gainEnergyAction.gainEnergyAmount;
                        break;
                    case ActionType.Draw:
                        Debug.Log("Drawing cards!");
                        DrawCardAction drawCardAction = (DrawCardAction)action;
                        // The model draw comes first, and the cards it returns are then animated
                        // into the visible hand.
                        List<Card> drawnCards = cardManager.DrawFromDeckToHand(drawCardAction.numberOfCardsToDraw);
                        yield return StartCoroutine(hand.GetComponent<HandManager>().DrawCardsToHand(drawnCards));
                        break;
                    case ActionType.RandomMovement:
                        MoveRandomAction moveRandomAction = (MoveRandomAction)action;
                        yield return StartCoroutine(playerGuide.GetComponent<PlayerGuide>().CreateMovement(moveRandomAction.GetDirections(), moveRandomAction.jump, moveRandomAction.sturdy, moveRandomAction.climb, (bool result) => {
                            ContinueTurn(result);
                        }, true));
                        break;
                }
            }

            // A movement callback that returned false leaves the card in hand without spending
            // energy.
            if (continueTurn) {
                Discard(this.currentCard);
            }
         
        }
        else
        {
            // Zero or negative energy shows the out-of-energy message; positive energy below the
            // cost shows the not-enough one, e.g. energy 1 with cost 2.
            if (energy <= 0)
            {
                StartCoroutine(DisplayOutOfEnergyMsg());
            }
            else
            {
                StartCoroutine(DisplayNotEnoughEnergyMsg());
            }
        }

        // Cleared whether or not the card was played.
        lockedIn = false;

        yield return null;
    }

    void ContinueTurn(bool result)
    {
        this.continueTurn = result;
    }

    public void RemoveHealth(int num)
    {
        // Each point of damage also removes the top deck card: 3 damage burns 3 cards before
        // health drops by 3.
        for (int i = 0; i < num; i++)
        {
            cardManager.RemoveTopCardFromDeck();
        }

        this.RemovePlayerHealth(num);
        UpdateUI();

        // At zero or below, the game UI is swapped for the exit menu.
        if (this.playerHealth <= 0)
        {
            Debug.Log("Player is DEAD!!!!");
            this.EnableExitMenu();
        }
    }
    public void UpdatePlayerCoins(int count)
    {
        playerCoins += count;
        string message = "";
        // Positive counts read as collected; zero or negative counts take the lost branch, showing
        // the absolute value.
        if (count > 0)
        {
            message = "You Collected $" + count;
        }
        else{
            message = "You Lost $" + Math.Abs(count);
        }

        SSTools.ShowMessage(message, SSTools.Position.bottom, SSTools.Time.threeSecond);
    }

    public void EndTurn()
    {
        // Energy goes back to 3 whatever was gained during the turn.
        this.energy = 3;
        if(worldCollider != null)
        {
            worldCollider.GetComponent<WorldCollider>().EndTurn();
        }
        
        // The model hand is discarded and five new cards drawn before the visible hand is cleared
        // and rebuilt, so old card objects never sit beside the new ones.
        cardManager.DiscardHand();
        cardManager.DrawFromDeckToHand(5);
        hand.GetComponent<HandManager>().ClearHand();
        LoadCards();
        this.playerGuide.GetComponent<PlayerGuide>().RemoveAllPathMarker();
    }

    public void ResetPlayerToDefault()
    {
        Debug.Log("Resetting Player!");
        energy = 3;
        // Restores the health recorded in Start; coins are left as they are.
        playerHealth = HealthMax;
        cardManager.DiscardHand();
        cardManager.DrawFromDeckToHand(5);
        hand.GetComponent<HandManager>().ClearHand();
        LoadCards();
        gameUi.SetActive(true);
        exitMenu.SetActive(false);
    }

    /// <param name="useLeftPortal">use left portal</param>
    public IEnumerator ExitLevel(bool useLeftPortal)
    {
        // Flagged before the level load begins.
        playerGuide.GetComponent<PlayerGuide>().atExitPortal = true;

        // The reset runs only after the next level's load coroutine has finished.
        yield return StartCoroutine(GameStateManager.instance.LoadNextLevel(useLeftPortal));

        ResetPlayerToDefault();
    }

    void RemovePlayerHealth(int healthAmountToRemoveFromPlayer = 1)
    {
        playerHealth -= healthAmountToRemoveFromPlayer;
    }

    void UpdateUI()
    {
        deckSizeText.text = this.cardManager.deck.Count.ToString();
        discardSizeText.text = this.cardManager.discardPile.Count.ToString();
    }

    internal void CollectTrinket(Collectable collectable)
    {
        SSTools.ShowMessage(collectable.name + " trinket collected!", SSTools.Position.bottom, SSTools.Time.threeSecond);
    }

    internal void CollectCard(Collectable collectable)
    {
        if (rewardDeck != null)
        {
            // Let user pick 3 cards from the reward deck
            List<Card> cardChoices = new List<Card>();
            for(int i = 0; i < 3; i++)
            {
                cardChoices.Add(rewardDeck.DrawRandom());
            }

            OpenPickCardDialog(cardChoices);
        }
        else
        {
            Debug.Log("Missing reward deck");
        }
    }

    internal void CollectCoin(Collectable collectable)
    {
        var coinAmount = 1;
        // The tag sets the amount: Coin5 gives 5, Coin10 gives 10, any other tag 1.
        if (collectable.item.tag == "Coin5")
        {
            coinAmount = 5;
        }
        else if (collectable.item.tag == "Coin10")
        {
            coinAmount = 10;
        }

        UpdatePlayerCoins(coinAmount);
    }

    public void OpenPickCardDialog(List<Card> cardChoices)
    {
        // Player movement stays stopped until the skip button or a card choice clears this flag.
        playerGuide.GetComponent<PlayerGuide>().stopPlayer = true;
        // Movement shown on the three slots is cleared before new choices are set.
        selectCardDialog.cardOne.GetComponent<CardDisplay>().ClearMovementOnCard();
        selectCardDialog.cardTwo.GetComponent<CardDisplay>().ClearMovementOnCard();
        selectCardDialog.cardThree.GetComponent<CardDisplay>().ClearMovementOnCard();
        selectCardDialog.gameObject.SetActive(true);

        // The skip handler from an earlier opening is taken off first, so one click skips once.
        selectCardDialog.skipButton.onClick.RemoveListener(SkipPickCardClicked);
        selectCardDialog.skipButton.onClick.AddListener(SkipPickCardClicked);
        // Each slot reports its click to CardClicked.
        selectCardDialog.cardOne.GetComponent<CardDisplay>().InitializeClickAction(CardClicked);
        selectCardDialog.cardTwo.GetComponent<CardDisplay>().InitializeClickAction(CardClicked);
        selectCardDialog.cardThree.GetComponent<CardDisplay>().InitializeClickAction(CardClicked);

        selectCardDialog.SetCardChoices(cardChoices);
    }

    private void SkipPickCardClicked()
    {
        playerGuide.GetComponent<PlayerGuide>().stopPlayer = false;
        selectCardDialog.gameObject.SetActive(false);
        Debug.Log("User selected to SKIP picking a card.");

        hand.SetActive(true);
    }

    private void CardClicked(GameObject selectedCard)
    {
        playerGuide.GetComponent<PlayerGuide>().stopPlayer = false;
        Card cardObject = selectedCard.GetComponent<CardDisplay>().cardObject;
        SSTools.ShowMessage(cardObject.name + " card collected!", SSTools.Position.bottom, SSTools.Time.threeSecond);
        // The chosen card goes into the deck, not the hand.
        this.cardManager.AddCardToDeck(cardObject);

        selectCardDialog.gameObject.SetActive(false);
        hand.SetActive(true);
        Debug.Log("User selected a card.");
    }

    IEnumerator DisplayOutOfEnergyMsg()
    {
        outOfEneryMessage.SetActive(true);
        // Shown for five seconds, then hidden.
        yield return new WaitForSeconds(5f);
        outOfEneryMessage.SetActive(false);
    }
    IEnumerator DisplayNotEnoughEnergyMsg()
    {
        notEnoughEneryMessage.SetActive(true);
        yield return new WaitForSeconds(5f);
        notEnoughEneryMessage.SetActive(false);
    }
    private void Discard(GameObject card)
    {
        if (card != null)
        {
            Card cardObject = card.GetComponent<CardDisplay>().cardObject;
            // Energy is spent here, at discard time, by the card's cost.
            energy -= cardObject.cost;
            // A card named "Free card" leaves the hand but is not added to the discard pile, so it
            // does not return through it.
            if (cardObject.name != "Free card")
            {
                cardManager.discardPile.Add(cardObject);
            }
            cardManager.hand.Remove(cardObject);
            // Model hand and visible hand are both updated so they stay matched.
            hand.GetComponent<HandManager>().Discard(card);
        }
    }

    public void EnableExitMenu()
    {
        Debug.Log("EXIT MENU!");
        gameUi.SetActive(false);
        exitMenu.SetActive(true);
    }

    private void createPlayer() {
        Debug.Log("Creating player!");
        // The holder is spawned at (0, 1, 0); the main camera then follows its camera target and
        // the guide is given this manager and the camera.
        GameObject currentPlayerHolder = Instantiate(playerHolderPrefab, new Vector3(0, 1f, 0), Quaternion.identity);
        playerGuide = currentPlayerHolder.GetComponent<PlayerHolder>().PlayerGuide;
        mainCamera.GetComponent<TrackCam>().target = currentPlayerHolder.GetComponent<PlayerHolder>().CameraTagert.transform;
        playerGuide.GetComponent<PlayerGuide>().Init(this, mainCamera.GetComponent<Camera>());
    }

    public void LoadMainMenu()
    {
        gameUi.SetActive(false);
        // This manager is destroyed before the menu scene loads, so its persisted instance does
        // not carry into the menu.
        Destroy(gameObject);
        GameStateManager.instance.EndGame();
    }
}
