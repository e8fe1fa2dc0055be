/*
 * Plays the example game through Program.Run commands (frames, button, card, click, key, mouse,
 * drag, choose, pick, free) and checks scene objects, HUD text, the log and AudioSource.Played.
 * Every test gets GameTest's fresh start with seed 7, so positions, hands and map contents come
 * out as fixed numbers. Most tests call StartGame, then Deal a chosen hand so they control what is
 * played, then run enough frames for walks and animations to end. Named, Markers and Find read the
 * deck asset and Host.SceneObjects by name, and Markers turns a whole previewed path into one
 * string.
 */
using System.Linq;
using CardGame;
using UnityEngine;
using Xunit;
using static CardGame.Direction;

/// <summary>
/// One test for each thing the game lets a player do, played through the example as a player would.
/// </summary>
public class PlayTests : GameTest
{
    /// <summary>
    /// Looks the card up in the deck asset, not in the draw pile; First throws when no card has the
    /// name, so a renamed card fails here.
    /// </summary>
    private static Card Named(string name) => Gm.deck.cards.First(c => c.name == name);

    /// <summary>
    /// Each marker becomes its first letter plus x and z, in the order Host.SceneObjects lists
    /// them: an active marker at x 0, z 1 reads A(0,1). Active and arrow markers both read A. No
    /// markers gives an empty string.
    /// </summary>
    private static string Markers() => string.Join(" ", Host.SceneObjects.Where(g => new[] { "ActiveMarker(Clone)", "InvalidMarker(Clone)", "ArrowMarker(Clone)" }.Contains(g.name))
        .Select(g => g.name[0] + "(" + g.transform.position.x + "," + g.transform.position.z + ")"));

    [Fact]
    public void TheMapComesFromTheSeedAndStartingLoadsTheStartLevel()
    {
        // The map is read after two frames, and printed keeps its text to compare against a second
        // start with the same seed.
        Run("frames 2");
        var map = GameStateManager.instance.mapObjects;
        string printed = string.Join("|", map);
        Assert.Equal("Start", map[0].levelType.ToString());
        Assert.Contains(logs, l => l.StartsWith("Game Map"));
        // Each path the map hands out logs one line beginning "First: ", so that count must match
        // the drawn path lines and the map objects that carry a reward.
        int paths = logs.Count(l => l.StartsWith("First: "));
        Assert.Equal(paths, Count("PathLine(Clone)"));
        // Each line joins the ends of a path the map hands out.
        string End(LineRenderer line, int i) => new Vector2Int((int)line.GetPosition(i).x, (int)line.GetPosition(i).y).ToString();
        // Both sides are sorted so scene order and log order don't matter. End truncates a line
        // end's x and y to ints, so (2.0, 4.0) prints as the Vector2Int (2, 4).
        Assert.Equal(logs.Where(l => l.StartsWith("First: ")).OrderBy(l => l), Host.SceneObjects.Where(g => g.name == "PathLine(Clone)")
            .Select(g => "First: " + End(g.GetComponent<LineRenderer>(), 0) + " Second: " + End(g.GetComponent<LineRenderer>(), 1)).OrderBy(l => l));
        Assert.Equal(paths, map.Count(m => m.rewardType != RewardType.None));

        // A full reset and the same seed must rebuild the map text exactly. Pressing start then
        // loads the Start scene with the first map object as the current level.
        Host.Reset();
        Program.Start(7);
        Run("frames 2", "button start", "frames 1");
        Assert.Equal(printed, string.Join("|", GameStateManager.instance.mapObjects));
        Assert.Equal("Start", Host.ActiveScene);
        Assert.Same(GameStateManager.instance.mapObjects[0], GameStateManager.instance.currentLevel);
    }

    [Fact]
    public void TheOpeningHandHasFiveCardsTheHudShowsTheCountsAndTheDeckViewerShowsAndHides()
    {
        StartGame();
        Assert.Equal(5, Hand.cardsInHand.Count);
        // HUD texts in order: deck 7, discard 0, health 10, energy 3 of max 3, with five cards in
        // hand.
        Assert.Equal(new[] { "7", "0", "10", "3", "3" }, new[] { Gm.deckSizeText, Gm.discardSizeText, Gm.playerHealthText, Gm.playerEnergy, Gm.playerEnergyMax }.Select(t => t.text));
        Assert.Equal("Free card", Find("FreeCardPos").transform.GetChild(0).GetComponent<CardDisplay>().cardObject.name);
        // One button both shows and hides the viewer, so two presses leave it hidden.
        Run("button deckviewer");
        Assert.True(Gm.deckViewer.activeSelf);
        Run("button deckviewer");
        Assert.False(Gm.deckViewer.activeSelf);
    }

    [Fact]
    public void PlayingCardsPaysRunsTheActionsAndDiscards()
    {
        StartGame();
        var big = new Card { name = "Big", cost = 5, actions = { new GainEnergyAction { type = ActionType.Energy, gainEnergyAmount = 1 } } };
        Deal(Named("Rest"), Named("Think"), big);

        // Rest is played first; energy goes from the 3 a turn starts with to 5, and Rest is the
        // only discard.
        Run("card 1", "frames 5");
        Assert.Equal(5, Gm.energy);
        Assert.Equal(new[] { "Rest" }, Gm.cardManager.discardPile.Select(c => c.name));

        // Think is played from a hand of two (Think, Big). The hand ends at three and the deck
        // text drops from 7 to 5, so two cards were drawn, and energy falls from 5 to 4.
        Run("card 1", "frames 20");
        Assert.Equal(4, Gm.energy);
        Assert.Equal(3, Hand.cardsInHand.Count);
        Assert.Equal("5", Gm.deckSizeText.text);

        // At energy 2 the first card can't be paid and the not-enough message shows; at 0 the
        // out-of-energy message shows instead. In both cases nothing leaves the hand, so the UI
        // hand and cardManager.hand both stay at three.
        Gm.energy = 2;
        Run("card 1", "frames 2");
        Assert.True(Find("NotEnoughEnergyMessage").activeSelf);
        Gm.energy = 0;
        Run("card 1", "frames 2");
        Assert.True(Find("OutOfEnergyMessage").activeSelf);
        Assert.Equal(3, Hand.cardsInHand.Count);
        Assert.Equal(3, Gm.cardManager.hand.Count);

        // The free card leaves no discard, and a new one takes its place once it is gone.
        GameObject free = Find("FreeCardPos").transform.GetChild(0).gameObject;
        // free picks the free card and click 0 confirms it. The player steps from (0,1,0) to
        // (0,1,1), the discard stays at Rest and Think, the old object compares equal to null, and
        // a new Free card fills the slot.
        Run("free", "click 0", "frames 30");
        Assert.Equal(new Vector3(0, 1, 1), PlayerAt);
        Assert.Equal(2, Gm.cardManager.discardPile.Count);
        Assert.True(free == null);
        Assert.Equal("Free card", Find("FreeCardPos").transform.GetChild(0).GetComponent<CardDisplay>().cardObject.name);

        // A card with no moves ends its turn when confirmed.
        Gm.energy = 1;
        // Move() has no directions but still costs 1, so energy 1 drops to 0, and confirming
        // returns the guide to CardPick with the player standing.
        Deal(Move());
        Run("card 1", "click 0", "frames 5");
        Assert.Equal((PlayerGuide.TurnStages.CardPick, false, 0), (Guide.currentStage, Guide.playerIsMoving, Gm.energy));
    }

    [Fact]
    public void APathIsPreviewedTurnedFlippedCancelledAndWalkedToTheThemeAndItsEffects()
    {
        // The start in GameTest's constructor has already played the theme, before any command
        // runs.
        Assert.Equal(new[] { "Theme" }, AudioSource.Played);
        StartGame();
        // Flipped, the step back faces back: its wall ray misses the cliff ahead.
        Deal(Move(Up, Up, Right, Down));
        // key F mirrors x, so Right becomes Left: from (0,0) the steps Up, Up, Right, Down read
        // (0,1), (0,2), (-1,2), (-1,1).
        Run("card 1", "frames 1", "key F");
        Assert.Equal("A(0,1) A(0,2) A(-1,2) A(-1,1)", Markers());
        // click 1 cancels the preview; the player stays put for the next card.
        Run("click 1", "frames 1");
        Deal(Move(Up, Right));
        Run("card 1", "frames 1");
        // An Up, Right path waits in this stage for a facing before it is confirmed.
        Assert.Equal(PlayerGuide.TurnStages.RoationPick, Guide.currentStage);
        Assert.Equal("A(0,1) A(1,1)", Markers());
        // Rotating left maps Up (0,1) to (-1,0) and Right to Up, so (0,1),(1,1) becomes
        // (-1,0),(-1,1); rotating right undoes it.
        Run("button rotateleft");
        Assert.Equal("A(-1,0) A(-1,1)", Markers());
        Run("button rotateright");
        Assert.Equal("A(0,1) A(1,1)", Markers());
        // The flip turns Right into Left, so the second marker moves from (1,1) to (-1,1).
        Run("key F");
        Assert.Equal("A(0,1) A(-1,1)", Markers());
        // With the mouse at x 1013 the flipped path turns: Up becomes Right (1,0) and Left becomes
        // Up, giving (1,0),(1,1).
        Run("mouse 1013 500", "frames 1");
        Assert.Equal("A(1,0) A(1,1)", Markers());

        // Cancelling clears all markers. Deal replaced the first card, so one card remains, and
        // energy is still 3 because nothing was paid.
        Run("click 1", "frames 1");
        Assert.Equal(PlayerGuide.TurnStages.CardPick, Guide.currentStage);
        Assert.Equal("", Markers());
        // Played records every clip name in order from the theme on, so any extra or missing sound
        // during the previews and rotations breaks this list.
        Assert.Equal(new[] { "Theme", "Forward", "Turn", "Backward", "Forward", "Turn", "Turn", "Backward" }, AudioSource.Played);
        Assert.Single(Hand.cardsInHand);
        Assert.Equal(3, Gm.energy);

        // While the player walks, the cards and End Turn are off.
        Run("mouse 0 0", "card 1", "click 0", "frames 5");
        Assert.True(Guide.playerIsMoving);
        Assert.False(Gm.endTurnButton.interactable);
        Assert.All(Hand.cardsAll, c => Assert.False(c.GetComponent<CardDisplay>().cardIsClickable));
        // Up then Right takes the player from (0,1,0) to (1,1,1). The card is paid (3 to 2) and
        // leaves the hand, and End Turn works again.
        Run("frames 25");
        Assert.Equal(new Vector3(1, 1, 1), PlayerAt);
        Assert.Empty(Hand.cardsInHand);
        Assert.Equal(2, Gm.energy);
        Assert.True(Gm.endTurnButton.interactable);

        // A name the manager does not hold is logged, and the theme plays on.
        AudioManager.Instance.PlayMusic("None");
        AudioManager.Instance.PlaySFX("None");
        AudioManager.Instance.PlaySFXTurn("None");
        // Each of the three calls logs one "Sound not Found", and the music source's clip stays
        // Theme.
        Assert.Equal(3, logs.Count(l => l == "Sound not Found"));
        Assert.Equal("Theme", AudioManager.Instance.musicSource.clip.name);
    }

    [Fact]
    public void AStumbleOrAFallCostsHealthAndACardAndDeathOpensTheExitMenu()
    {
        StartGame();
        // The damage cancels the card's remaining actions.
        Card stumble = Move(Up, Up, Up);
        // Had this energy action run, energy would end above 2. Ending at 2 (3 minus cost 1) shows
        // the stumble cut it off.
        stumble.actions.Add(new GainEnergyAction { type = ActionType.Energy, gainEnergyAmount = 1 });
        Deal(stumble, Move(Down, Down, Down));
        Run("card 1", "frames 1");
        // The third step up is marked invalid at (0,3). The player stops at (0,1,2) after two
        // steps, health falls 10 to 9, and the deck text falls 7 to 6.
        Assert.Equal("A(0,1) A(0,2) I(0,3)", Markers());
        Run("click 0", "frames 30");
        Assert.Equal(new Vector3(0, 1, 2), PlayerAt);
        Assert.Equal(("9", "6", 2), (Gm.playerHealthText.text, Gm.deckSizeText.text, Gm.energy));

        // The world collider eats the start spawn, so the fall lands on the spawn ahead.
        Run("button endturn", "frames 30");
        Deal(Move(Down, Down, Down));
        // With health 1 the fall's damage kills: health and deck texts read 0, and the exit menu
        // replaces the game UI.
        Gm.playerHealth = 1;
        Run("card 1", "frames 1");
        Assert.Equal("A(0,1) I(0,0) I(0,-1)", Markers());
        // Eighty frames cover the fall; the player ends at (0,3,4).
        Run("click 0", "frames 80");
        Assert.Equal(new Vector3(0, 3, 4), PlayerAt);
        Assert.Equal(("0", "0"), (Gm.playerHealthText.text, Gm.deckSizeText.text));
        Assert.True(Find("ExitMenu").activeInHierarchy);
        Assert.False(Find("GameUI").activeInHierarchy);
    }

    [Fact]
    public void EndTurnMovesTheWorldColliderAndAPlayerLeftBehindFallsAndRespawnsAhead()
    {
        StartGame();
        Gm.energy = 1;
        // End turn refills energy from 1 to 3, discards the five opening cards and deals five new
        // ones.
        Run("button endturn");
        Assert.Equal(3, Gm.energy);
        Assert.Equal(5, Hand.cardsInHand.Count);
        Assert.Equal(5, Gm.cardManager.discardPile.Count);
        // Eighty frames later the LevelCollider sits at z 0, and the player, left behind, has
        // respawned at (0,3,4), one health down.
        Run("frames 80");
        Assert.Equal(0, Find("LevelCollider").transform.position.z);
        Assert.Equal(new Vector3(0, 3, 4), PlayerAt);
        Assert.Equal("9", Gm.playerHealthText.text);
        Assert.Contains("Make Player fall!", logs);
    }

    [Fact]
    public void WalkingIntoPickupsCollectsACardACoinAndATrinket()
    {
        StartGame();
        int deck = Gm.cardManager.deck.Count;
        // Left then Up stops the walk at (-1,1,1), two steps in, with the card dialog open.
        Deal(Move(Left, Up, Right, Right));
        Run("card 1", "click 0", "frames 30");
        Assert.True(Find("SelectCardDialog").activeSelf);
        Assert.Equal(new Vector3(-1, 1, 1), PlayerAt);
        // Picking closes the dialog, adds one card to the draw pile and resumes the two Right
        // steps to (1,1,1), taking a $5 coin and a trinket on the way.
        Run("pick 2", "frames 40");
        Assert.False(Find("SelectCardDialog").activeSelf);
        Assert.Equal(deck + 1, Gm.cardManager.deck.Count);
        Assert.Equal(new Vector3(1, 1, 1), PlayerAt);
        Assert.Contains("Message: You Collected $5", logs);
        Assert.Contains("Message: Lucky Charm trinket collected!", logs);
        // All three collectables are gone from the scene once taken.
        Assert.DoesNotContain(Host.SceneObjects, g => g.GetComponent<Collectable>() != null);

        // The seed offers three alike; offered three others, the dialog adds the one clicked.
        var choices = new[] { Move(Up), Move(Left), Move(Right) }.ToList();
        // pick counts from 1, so pick 2 takes choices[1], Move(Left), which must be the newest
        // card in the deck.
        Gm.OpenPickCardDialog(choices);
        Run("pick 2");
        Assert.Same(choices[1], Gm.cardManager.deck.Last());
    }

    [Fact]
    public void LeavingByAPortalAnnouncesTheRewardAndLoadsTheLevelBehindIt()
    {
        StartGame();
        MapObject start = GameStateManager.instance.currentLevel;
        Deal(Move(Left, Left, Up, Up, Up, Up, Right, Up), Named("Rest"));
        Run("card 1", "click 0", "frames 60");
        // GetNextLevelLocation(true) gives the exit with the smaller x (RuleTests pins (-2,4)
        // against (2,4)), and next is the map object there.
        MapObject next = GameStateManager.instance.mapObjects.Find(m => m.location == start.GetNextLevelLocation(true));
        Assert.Contains(logs, l => l.StartsWith("Message: TODO - Award: "));
        // Seventy more frames load that level's scene. The player starts at (0,1,0) with health
        // 10, energy 3 and five cards.
        Run("frames 70");
        Assert.Same(next, GameStateManager.instance.currentLevel);
        Assert.Equal(next.level.name, Host.ActiveScene);
        Assert.Equal(new Vector3(0, 1, 0), PlayerAt);
        Assert.Equal(("10", 3, 5), (Gm.playerHealthText.text, Gm.energy, Hand.cardsInHand.Count));

        // The new scene's own GameManager went at once, and with it its listener.
        Deal(Move(Up));
        // The whole log may hold this message only once, so a second listener answering the coin
        // would show up as a duplicate.
        Run("card 1", "click 0", "frames 20");
        Assert.Single(logs, "Message: You Collected $5");
    }

    [Fact]
    public void TheCamerasCycleAndTheMapViewShowsWhereThePlayerIs()
    {
        StartGame();
        // The explore camera comes on and no GameUI stays active.
        Run("key C");
        Assert.True(Find("ExploreCamera").activeSelf);
        Assert.Null(Host.SceneObjects.FirstOrDefault(g => g.name == "GameUI" && g.activeInHierarchy));
        Run("key C", "key M 2");
        Assert.True(Find("MapCamera").activeSelf);
        Assert.False(Gm.mainCamera.activeSelf);
        // In map view the Start node is drawn at scale 6.
        Assert.Equal(6, Host.SceneObjects.First(g => g.name == "Start").transform.localScale.x);
        // Hovering at (960,180) labels the start node (0, 0); moving away leaves every label
        // empty.
        Run("mouse 960 180", "frames 1");
        Assert.Contains(Host.SceneObjects, g => g.name == "Label" && g.GetComponent<TMPro.TextMeshProUGUI>().text == "(0, 0)");
        Run("mouse 0 0", "frames 1");
        Assert.DoesNotContain(Host.SceneObjects, g => g.name == "Label" && g.GetComponent<TMPro.TextMeshProUGUI>().text != "");
        // The arrow keys and Z move and scale the map camera; the end state is pinned at y 9.25
        // and scale 2.
        Run("key UpArrow 4", "key DownArrow 5", "key Z");
        Assert.Equal(9.25f, Find("MapCamera").transform.position.y);
        Assert.Equal(2, Find("MapCamera").transform.localScale.x);
        Run("key M");
        Assert.True(Gm.mainCamera.activeSelf);
        Assert.True(Gm.gameUi.activeSelf);
        // Every camera in the scene, active or not, must render depth.
        Assert.All(Host.SceneObjects.Select(g => g.GetComponent<Camera>()).Where(c => c != null), c => Assert.Equal(UnityEngine.Rendering.DepthTextureMode.Depth, c.depthTextureMode));
    }

    [Fact]
    public void TheMainMenuButtonEndsTheGameANewGameStartsAfreshAndExitQuits()
    {
        StartGame();
        // Health 1 then one point of damage kills the player, so the exit menu is up before its
        // main-menu button is pressed.
        Gm.playerHealth = 1;
        Gm.RemoveHealth(1);
        Run("button mainmenu", "frames 2");
        Assert.Equal("MainMenu", Host.ActiveScene);
        // Back at the menu no game is active, the current level is cleared and MenuCamera is the
        // only active camera.
        Assert.False(GameStateManager.instance.isInActiveGame());
        Assert.Null(GameStateManager.instance.currentLevel);
        Assert.Equal(new[] { "MenuCamera" }, Host.SceneObjects.Where(g => g.GetComponent<Camera>() != null && g.activeInHierarchy).Select(g => g.name));

        // A new game starts with health 10, energy 3, five cards, the game UI shown and the exit
        // menu hidden.
        Run("button start", "frames 3");
        Assert.Equal(("10", 3, 5), (Gm.playerHealthText.text, Gm.energy, Hand.cardsInHand.Count));
        Assert.True(Gm.gameUi.activeSelf);
        Assert.False(Gm.exitMenu.activeSelf);
        Assert.False(Host.QuitRequested);
        // Showing the exit menu makes its Exit button reachable; pressing it sets
        // Host.QuitRequested.
        Gm.EnableExitMenu();
        Run("button exit");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void ACardDrawsItsPathAndTheRewardDialogDrawsItsCardsAfresh()
    {
        StartGame();
        Deal(Move(Up, Right));
        var draw = Hand.cardsInHand[0].GetComponent<CardMovePathDraw>();
        Vector3 start = draw.pathSizer.transform.Find("PlayerMarker(Clone)").position;
        // Offsets are from the card's PlayerMarker: Up adds 0.3 in y and Right 0.3 in x, so Up,
        // Right gives (0,0.3,0) then (0.3,0.3,0).
        Assert.Equal(new[] { "(0.00, 0.30, 0.00)", "(0.30, 0.30, 0.00)" }, draw.pathMarkers.Select(m => (m.transform.position - start).ToString()));

        // A long path shrinks its card's sizer; each opening of the dialog draws it afresh.
        draw = Find("SelectCardDialog").GetComponent<SelectCardDialog>().cardOne.GetComponent<CardMovePathDraw>();
        // Shows the dialog with three choices, skips it and returns the scale of cardOne's sizer,
        // where the long Move(Up, Up, Up) is drawn.
        Vector3 Open()
        {
            Gm.OpenPickCardDialog(new[] { Move(Up, Up, Up), Move(Left), Move(Left) }.ToList());
            Run("button skip");
            return draw.pathSizer.transform.localScale;
        }
        Vector3 first = Open();
        Assert.True(first.x < 1);
        // A second opening must give the same scale, three markers and a single PlayerMarker, so a
        // redraw may not add to or rescale on top of the last one.
        Assert.Equal(first, Open());
        Assert.Equal(3, draw.pathMarkers.Count);
        Assert.Single(draw.pathSizer.transform.Cast<Transform>(), t => t.name == "PlayerMarker(Clone)");
    }

    [Fact]
    public void DraggingAnItemPutsItWhereItIsDropped()
    {
        string Items(string area) => string.Join(" ", Find(area).transform.Cast<Transform>().Select(t => t.name));
        // Children are compared in order, so the drop position counts: Item1 lands between Item3
        // and Item4, and dragging Item3 within AreaB moves it after Item1.
        Run("drag Item1 AreaB");
        Assert.Equal(("Item2", "Item3 Item1 Item4"), (Items("AreaA"), Items("AreaB")));
        Run("drag Item3 AreaB");
        Assert.Equal("Item1 Item3 Item4", Items("AreaB"));
        Run("drag Item4 AreaA", "drag Item2 AreaB");
        Assert.Equal(("Item4", "Item1 Item3 Item2"), (Items("AreaA"), Items("AreaB")));
    }

    [Fact]
    public void TheSkyboxCanBeChosenAndItsRotationTurnedAndStopped()
    {
        // Option 2 of the dropdown is the Night skybox, and twenty frames of turning leave
        // _Rotation below zero.
        Run("choose 2", "frames 20");
        Assert.Equal("Night", RenderSettings.skybox.name);
        float angle = RenderSettings.skybox.GetFloat("_Rotation");
        Assert.True(angle < 0);
        // The press alone takes _Rotation past the size of the earlier angle: with angle -4,
        // turned must be above 4.
        Run("button skyboxdirection");
        float turned = RenderSettings.skybox.GetFloat("_Rotation");
        Assert.True(turned > -angle);
        // Once rotation is stopped, five more frames leave the value unchanged.
        Run("button skyboxrotation", "frames 5");
        Assert.Equal(turned, RenderSettings.skybox.GetFloat("_Rotation"));
    }

    /// <summary>
    /// First throws when no scene object has the name, so a missing object fails the test with an
    /// exception rather than a null.
    /// </summary>
    private static GameObject Find(string name) => Host.SceneObjects.First(g => g.name == name);
}
