/*
 * Checks the rules that play rests on, one piece at a time: map nodes built from tagged
 * GameObjects and path pairs, level choice in GameWorlds, the centre-point graph node and
 * PointConnections' split, hand layout, the draw pile's reshuffle, previews, rewards and action
 * rolls. The six fixture Levels are static and built once with ScriptableObject.CreateInstance,
 * and Worlds wraps them in a new GameWorlds on each call. Map, world and graph tests build their
 * objects directly, while the others play through the example as PlayTests does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CardGame;
using InsaneScatterbrain.DataStructures;
using InsaneScatterbrain.ScriptGraph;
using UnityEngine;
using Xunit;
using static CardGame.Direction;

/// <summary>
/// The rules that play rests on, where a fault would hide.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// The name joins type and exit count, so Basic with 1 exit is named Basic1. Location defaults
    /// to First.
    /// </summary>
    private static Level NewLevel(Level.LevelType type, int exits, Level.LevelLocation location = Level.LevelLocation.First)
    {
        var level = ScriptableObject.CreateInstance<Level>();
        (level.name, level.type, level.numberOfExits, level.location) = (type + "" + exits, type, exits, location);
        return level;
    }

    /// <summary>
    /// These levels are shared by every test in the class, so a test that changed one would change
    /// it for the rest. basicSecond is the only level at Second.
    /// </summary>
    private static readonly Level start = NewLevel(Level.LevelType.Start, 2), basic1 = NewLevel(Level.LevelType.Basic, 1),
        basic2 = NewLevel(Level.LevelType.Basic, 2), hard1 = NewLevel(Level.LevelType.Hard, 1), boss = NewLevel(Level.LevelType.Boss, 0),
        basicSecond = NewLevel(Level.LevelType.Basic, 1, Level.LevelLocation.Second);

    private static GameWorlds Worlds()
    {
        var worlds = ScriptableObject.CreateInstance<GameWorlds>();
        worlds.world = ScriptableObject.CreateInstance<World>();
        worlds.world.levels = new List<Level> { start, basic1, basic2, hard1, boss, basicSecond };
        return worlds;
    }

    /// <summary>
    /// Name and tag are both the given tag, and x, y become the position with z 0, which Path reads
    /// back as map coordinates.
    /// </summary>
    private static GameObject Node(string tag, int x, int y)
    {
        var node = new GameObject(tag) { tag = tag };
        node.transform.position = new Vector3(x, y, 0);
        return node;
    }

    /// <summary>
    /// The casts truncate positions to ints, so a node at (-2.0, 4.0) gives (-2, 4).
    /// </summary>
    private static Pair<Vector2Int> Path(GameObject a, GameObject b) => new Pair<Vector2Int>(
        new Vector2Int((int)a.transform.position.x, (int)a.transform.position.y), new Vector2Int((int)b.transform.position.x, (int)b.transform.position.y));

    private static Card Named(string name) => Gm.deck.cards.First(c => c.name == name);

    [Fact]
    public void AMapNodeExitsUpwardsOnlyAndItsPortalsPickByX()
    {
        GameObject s = Node("Start", 0, 0), a = Node("Basic", -2, 4), b = Node("Hard", 2, 4), c = Node("Boss", 0, 8), r = Node("RewardCoin", -1, 2);
        var children = new List<GameObject> { s, a, b, c, r };
        // Pair order doesn't set direction: Path(b, s) lists Hard first, yet Hard at y 4 is still
        // an exit of Start at y 0, while Start below is never an exit of Hard.
        Pair<Vector2Int>[] paths = { Path(s, a), Path(b, s), Path(a, c), Path(b, c) };
        MapObject Map(GameObject node, bool isStart = false) => new MapObject(node, paths, children, Worlds(), isStart, Level.LevelLocation.First);

        MapObject startNode = Map(s, true);
        Assert.Equal(new[] { "(Basic, (-2, 4))", "(Hard, (2, 4))" }, startNode.exits.Select(e => e.ToString()));
        Assert.Same(start, startNode.level);
        // true picks the exit at the smaller x (-2,4) and false the larger (2,4). The reward for
        // (-2,4) is the node at (-1,2), halfway from (0,0).
        Assert.Equal(new Vector2Int(-2, 4), startNode.GetNextLevelLocation(true));
        Assert.Equal(new Vector2Int(2, 4), startNode.GetNextLevelLocation(false));
        Assert.Equal(new Vector2Int(-1, 2), startNode.rewardLocation(new Vector2Int(-2, 4)));

        MapObject hard = Map(b);
        Assert.Equal(new[] { "(Basic, (0, 8))" }, hard.exits.Select(e => e.ToString()));
        Assert.Same(hard1, hard.level);
        Assert.Equal(new Vector2Int(0, 8), hard.GetNextLevelLocation(true));

        // The reward node takes Coin from its tag RewardCoin, gets no level, and has no exits
        // because no path touches it.
        MapObject reward = Map(r);
        Assert.Equal((RewardType.Coin, null, 0), (reward.rewardType, reward.level, reward.exits.Count));

        // Boss at y 8 has nothing above it; it gets the boss level and no reward.
        MapObject bossNode = Map(c);
        Assert.Equal((Level.LevelType.Boss, RewardType.None), (bossNode.levelType, bossNode.rewardType));
        Assert.Same(boss, bossNode.level);
    }

    [Fact]
    public void TheWorldsPickLevelsByTypeExitsAndLocation()
    {
        GameWorlds worlds = Worlds();
        // The length of the list is the exit count asked for: two here, one after Take(1).
        var twoExits = new List<Tuple<Level.LevelType, Vector2Int>> { Tuple.Create(Level.LevelType.Basic, new Vector2Int(0, 0)), Tuple.Create(Level.LevelType.Hard, new Vector2Int(0, 0)) };
        // Basic with two exits at First gives basic2, and Basic with one at Second gives
        // basicSecond, not basic1. Start and Boss come back even though their exit counts (2 and
        // 0) don't match. Hard with two exits at First matches no level, and the call throws.
        Assert.Same(basic2, worlds.getLevel(Level.LevelType.Basic, twoExits, Level.LevelLocation.First));
        Assert.Same(basicSecond, worlds.getLevel(Level.LevelType.Basic, twoExits.Take(1).ToList(), Level.LevelLocation.Second));
        Assert.Same(start, worlds.getLevel(Level.LevelType.Start, twoExits.Take(1).ToList(), Level.LevelLocation.First));
        Assert.Same(boss, worlds.getLevel(Level.LevelType.Boss, twoExits, Level.LevelLocation.Second));
        Assert.ThrowsAny<ArgumentOutOfRangeException>(() => worlds.getLevel(Level.LevelType.Hard, twoExits, Level.LevelLocation.First));
    }

    [Fact]
    public void TheCentreOfEachConnectionComesOutOfTheGraphAndConnectionsSplitByHeight()
    {
        var runner = new GameObject("Runner").AddComponent<ScriptGraphRunner>();
        var node = new ConnectionCenterPointsNode();
        var connections = new OutPort();
        // Centres are the halved sums truncated toward zero: (1+4)/2 = 2.5 gives 2 and (2+5)/2
        // gives 3, while (-3+0)/2 = -1.5 gives -1, not -2.
        connections.Set(() => new[] { new Pair<Vector2Int>(new Vector2Int(1, 2), new Vector2Int(4, 5)), new Pair<Vector2Int>(new Vector2Int(-3, 0), new Vector2Int(0, 4)) });
        node.InPorts["Connections"].Connect(connections);
        runner.Nodes.Add(node);
        // The node's Center Points port is exposed as output Centers, which OnProcessed hands
        // back. The result is only read after two frames have run.
        runner.OutputParameters["Centers"] = node.OutPorts["Center Points"];
        object centers = null;
        runner.OnProcessed += output => centers = output["Centers"];
        runner.RunAsync();
        Run("frames 2");
        Assert.Equal(new[] { new Vector2Int(2, 3), new Vector2Int(-1, 2) }, (Vector2Int[])centers);

        Vector2Int point = new Vector2Int(0, 4);
        var below = new Pair<Vector2Int>(new Vector2Int(0, 0), point);
        var above = new Pair<Vector2Int>(point, new Vector2Int(2, 8));
        var level = new Pair<Vector2Int>(new Vector2Int(3, 4), point);
        var incoming = new List<Pair<Vector2Int>> { above };
        var outgoing = new List<Pair<Vector2Int>> { below };
        // For point (0,4): below reaches it from y 0, above leaves it for y 8, and level joins
        // (3,4) at the same height. Same-height links count as incoming, and the filter replaces
        // both lists' earlier contents ([above] and [below]).
        PointConnections.FilterByDirection(point, new HashSet<Pair<Vector2Int>> { below, above, level }, ref incoming, ref outgoing);
        Assert.Equal(new[] { below, level }, incoming);
        Assert.Equal(new[] { above }, outgoing);
    }

    [Fact]
    public void TheHandFansOutFromTheMiddle()
    {
        StartGame();
        Deal(Named("Step"), Named("Dash"));
        // Two cards sit 100 apart at x 860 and 960, y 120, tilted 3 and -3 degrees (eulerAngles
        // reports -3 as 357). Five cards run from 710 to 1110 with tilts 6, 3, 0, -3 and -6, and
        // middle cards are raised by 0.1 or 0.2.
        Assert.Equal(new[] { "(860.00, 120.00) 3", "(960.00, 120.00) 357" }, Layout());
        Deal(Named("Step"), Named("Dash"), Named("Turn"), Named("Jump"), Named("Rest"));
        Assert.Equal(new[] { "(710.00, 120.00) 6", "(810.00, 120.10) 3", "(910.00, 120.20) 0", "(1010.00, 120.20) 357", "(1110.00, 120.10) 354" }, Layout());
    }

    /// <summary>
    /// The cast to Vector2 drops z, and the z angle is rounded to whole degrees, so small float
    /// errors don't break the strings.
    /// </summary>
    private static IEnumerable<string> Layout() => Hand.cardsInHand.Select(c => (Vector2)c.transform.position + " " + Math.Round(c.transform.eulerAngles.z));

    [Fact]
    public void TheDrawPileTakesTheShuffledDiscardsBackWhenItRunsOut()
    {
        var manager = new CardManager();
        Deck deck = Gm.deck;
        manager.LoadDeck(deck, true);
        // Loading with true and then false leaves the draw pile in the asset's own order.
        manager.LoadDeck(deck, false);
        Assert.Equal(deck.cards, manager.deck);

        // The first three cards go to the hand in order, and one more is taken off the top,
        // leaving the cards from index 4 on.
        Assert.Equal(deck.cards.Take(3), manager.DrawFromDeckToHand(3));
        manager.RemoveTopCardFromDeck();
        Assert.Equal(deck.cards.Skip(4), manager.deck);
        manager.DiscardHand();
        Assert.Equal((0, 3), (manager.hand.Count, manager.discardPile.Count));

        // Twenty are asked from a pile of 8, and 11 come: the 8 left, then the 3 discards shuffled
        // back in. The card taken off the top is gone, and both piles end empty.
        List<Card> drawn = manager.DrawFromDeckToHand(20);
        Assert.Equal(11, drawn.Count);
        Assert.Equal(deck.cards.Skip(4), drawn.Take(8));
        // The shuffled discards are sorted by hash code on both sides, which checks only that they
        // are the same cards.
        Assert.Equal(deck.cards.Take(3).OrderBy(c => c.GetHashCode()), drawn.Skip(8).OrderBy(c => c.GetHashCode()));
        Assert.Empty(manager.deck);
        Assert.Empty(manager.discardPile);
    }

    [Fact]
    public void ThePreviewClimbsLaddersAndWallsJumpsGapsAndStopsSturdyMovesAtWalls()
    {
        StartGame();
        // Deals the card and previews it, reads each marker except the player and path markers as
        // its first two letters plus x, z, then cancels so the player stays at the start.
        string Preview(Card card)
        {
            Deal(card);
            Run("card 1", "frames 1");
            string markers = string.Join(" ", Host.SceneObjects.Where(g => g.name.EndsWith("Marker(Clone)") && g.name != "PlayerMarker(Clone)" && g.name != "PathMarker(Clone)")
                .Select(g => g.name.Substring(0, 2) + (Vector2)new Vector2(g.transform.position.x, g.transform.position.z)));
            Run("click 1", "frames 1");
            return markers;
        }
        // The card's first action must be a MoveAction, or the cast throws.
        Card With(Card card, Action<MoveAction> set)
        {
            set((MoveAction)card.actions[0]);
            return card;
        }

        // An arrow marker shares the square of an active one, (-2,1) here, ahead of the step to
        // (-2,2).
        Assert.Equal("Ac(-1.00, 0.00) Ac(-2.00, 0.00) Ac(-2.00, 1.00) Ar(-2.00, 1.00) Ac(-2.00, 2.00)", Preview(Move(Left, Left, Up, Up)));
        Assert.Equal("Ac(0.00, 1.00) Ac(0.00, 2.00) Ac(-1.00, 2.00) Ar(-1.00, 2.00) Ac(-2.00, 2.00)", Preview(Move(Up, Up, Left, Left)));
        // Without flags, Up, Up, Up marks (0,3) invalid (see the stumble test in PlayTests). Climb
        // reaches (0,3) with an arrow at (0,2), and sturdy stops at (0,2) and drops the third
        // step.
        Assert.Equal("Ac(0.00, 1.00) Ac(0.00, 2.00) Ar(0.00, 2.00) Ac(0.00, 3.00)", Preview(With(Move(Up, Up, Up), m => m.climb = true)));
        Assert.Equal("Ac(0.00, 1.00) Ac(0.00, 2.00)", Preview(With(Move(Up, Up, Up), m => m.sturdy = true)));
        // With jump, all five steps land, up to (2,3), and none is marked invalid.
        Assert.Equal("Ac(1.00, 0.00) Ac(2.00, 0.00) Ac(2.00, 1.00) Ac(2.00, 2.00) Ac(2.00, 3.00)", Preview(With(Move(Right, Right, Up, Up, Up), m => m.jump = true)));

        // A random move draws its steps anew each time and walks at once; after 24 draws (seed 7) it
        // walks off the spawn and stays on the level.
        var random = new MoveRandomAction { type = ActionType.RandomMovement, directions = new List<Direction> { Up, Up, Up } };
        // Twenty-four draws on seed 7 cover all four directions. Distinct then OrderBy compares
        // them in the enum's order, which the expected array assumes is Up, Down, Left, Right.
        Assert.Equal(new[] { Up, Down, Left, Right }, Enumerable.Range(0, 24).SelectMany(i => random.GetDirections()).Distinct().OrderBy(d => d));
        Deal(new Card { name = "Random", actions = { random } });
        // The card walks with no confirm click. After 100 frames the player is off the spawn, the
        // guide is back at CardPick and the card is discarded.
        Run("card 1", "frames 100");
        Assert.NotEqual(new Vector3(0, 1, 0), PlayerAt);
        Assert.Equal(PlayerGuide.TurnStages.CardPick, Guide.currentStage);
        Assert.Contains(Gm.cardManager.discardPile, c => c.name == "Random");
    }

    [Fact]
    public void SkippingTheRewardLetsThePlayerWalkOnAndCoinsCountByTheirTag()
    {
        StartGame();
        int deck = Gm.cardManager.deck.Count;
        // The walk stops at the card pickup at (-1,1,1). Skip closes the dialog without adding a
        // card, and the last Up finishes at (-1,1,2).
        Deal(Move(Left, Up, Up));
        Run("card 1", "click 0", "frames 30");
        Assert.Equal(new Vector3(-1, 1, 1), PlayerAt);
        Run("button skip", "frames 30");
        Assert.Equal(new Vector3(-1, 1, 2), PlayerAt);
        Assert.Equal(deck, Gm.cardManager.deck.Count);

        Collectable coin = Host.SceneObjects.First(g => g.name == "Coin").GetComponent<Collectable>();
        // Raising the coin's event with its item tagged Coin10 pays $10 and with Untagged $1. Only
        // these two "Message: You" lines may appear, so the walk itself took no coin.
        foreach (string tag in new[] { "Coin10", "Untagged" })
        {
            coin.item.tag = tag;
            coin.gameEvent.Raise(coin);
        }
        Assert.Equal(new[] { "Message: You Collected $10", "Message: You Collected $1" }, logs.Where(l => l.StartsWith("Message: You")));
    }

    [Fact]
    public void AnActionThatFailsItsRollEndsTheCardWhichIsStillPaid()
    {
        StartGame();
        // A percentChance of -1 fails the roll. The card is still paid (3 to 2), draws nothing
        // (deck stays 7) and goes to the discard pile.
        var card = new Card { name = "Never", cost = 1, actions = { new DrawCardAction { name = "Never", type = ActionType.Draw, numberOfCardsToDraw = 2, percentChance = -1 } } };
        Deal(card);
        Run("card 1", "frames 5");
        Assert.Contains("Never Action failed!", logs);
        Assert.Equal((2, 7), (Gm.energy, Gm.cardManager.deck.Count));
        Assert.Equal(new[] { card }, Gm.cardManager.discardPile);
    }
}
