using System.Collections.Generic;
using System.Linq;
using CardGame;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example game afresh for each test and drives it with the example's typed commands.
/// </summary>
public abstract class GameTest : System.IDisposable
{
    protected readonly List<string> logs = new List<string>();

    protected GameTest()
    {
        Host.Reset();
        AudioSource.Played.Clear();
        Host.Log = logs.Add;
        Program.Start(7);
    }

    // A test fails on an exception that the frame loop only logged, unless it expects it.
    public void Dispose() => Assert.DoesNotContain(logs, l => l.StartsWith("Exception: "));

    protected static GameManager Gm => GameManager.instance;
    protected static PlayerGuide Guide => Gm.playerGuide.GetComponent<PlayerGuide>();
    protected static HandManager Hand => Gm.hand.GetComponent<HandManager>();
    protected static Vector3 PlayerAt => Guide.player.transform.position;

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    protected static void StartGame() => Run("frames 2", "button start", "frames 3");

    protected static Card Move(params Direction[] directions) => new Card
    {
        name = "Test",
        cost = 1,
        actions = { new MoveAction { type = ActionType.Movement, directions = directions.ToList() } },
    };

    // The hand the game deals at the end of a turn, with these cards in it.
    protected static void Deal(params Card[] cards)
    {
        Gm.cardManager.hand = cards.ToList();
        Hand.ClearHand();
        Gm.LoadCards();
        Run("frames 1");
    }

    protected static int Count(string name) => Host.SceneObjects.Count(g => g.name == name);
}
