// The host's part: starts the game in the engine stand-in and turns typed commands, one a line,
// into what the player's devices and clicks on the UI would do. What the game logs is printed as
// it happens, with repeats of a line folded into one (as the console's Collapse does).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CardGame;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public const string Help =
        "frames N | key NAME [FRAMES] | mouse X Y | click BUTTON | card N | free | pick N | button NAME | choose N | drag ITEM AREA | status | help";

    private static string lastLine;
    private static int repeats;

    public static int Main(string[] args)
    {
        Host.Log = Print;
        Start(args.Length > 0 ? int.Parse(args[0]) : (int?)null);
        Console.WriteLine("Commands: " + Help);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
            Flush();
        }
        Flush();
        return 0;
    }

    /// <summary>Registers the scenes and opens the main menu; a seed makes the game's randomness repeat.</summary>
    public static void Start(int? seed)
    {
        if (seed.HasValue)
        {
            UnityEngine.Random.InitState(seed.Value);
        }
        Scenes.Register();
        Host.LoadScene("MainMenu");
        Host.Frame();
    }

    private static void Print(string text)
    {
        if (text == lastLine)
        {
            repeats++;
            return;
        }
        Flush();
        lastLine = text;
        Console.WriteLine(text);
    }

    private static void Flush()
    {
        if (repeats > 0)
        {
            Console.WriteLine("  (" + repeats + " more times)");
        }
        repeats = 0;
        lastLine = null;
    }

    /// <summary>Carries out one command; a wrong one says so and the game goes on.</summary>
    public static void Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        try
        {
            switch (w[0].ToLowerInvariant())
            {
                case "frames":
                    Frames(int.Parse(w[1]));
                    return;
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(w[1], true));
                    Frames(w.Length > 2 ? int.Parse(w[2]) : 1);
                    Input.Release();
                    return;
                case "mouse":
                    Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                    break;
                case "click":
                    Input.PressMouseButton(int.Parse(w[1]));
                    Host.Frame();
                    Input.Release();
                    return;
                case "card":
                    Scenes.Click(Hand().cardsInHand[int.Parse(w[1]) - 1]);
                    break;
                case "free":
                    Scenes.Click(Find("FreeCardPos").transform.GetChild(0).gameObject);
                    break;
                case "pick":
                    SelectCardDialog dialog = Find("SelectCardDialog").GetComponent<SelectCardDialog>();
                    Scenes.Click(new[] { dialog.cardOne, dialog.cardTwo, dialog.cardThree }[int.Parse(w[1]) - 1]);
                    break;
                case "button":
                    Scenes.Click(Find(w[1]));
                    break;
                case "choose":
                    Dropdown dropdown = Find("SkyboxDropdown").GetComponent<Dropdown>();
                    dropdown.value = int.Parse(w[1]);
                    dropdown.onValueChanged.Invoke();
                    break;
                case "drag":
                    Drag(Find(w[1]), Find(w[2]));
                    break;
                case "status":
                    Flush();
                    Console.Write(Status());
                    return;
                case "help":
                    Console.WriteLine(Help);
                    return;
                default:
                    Console.WriteLine("Unknown command: " + w[0] + ". " + Help);
                    return;
            }
            Host.Frame();
        }
        catch (Exception e)
        {
            Console.WriteLine("Cannot do \"" + line.Trim() + "\": " + e.Message + " (" + Help + ")");
        }
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Host.QuitRequested; i++)
        {
            Host.Frame();
        }
    }

    // An active object by name, any case, or an error that names it.
    private static GameObject Find(string name)
    {
        return Host.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("there is no active \"" + name + "\"");
    }

    private static HandManager Hand()
    {
        return GameManager.instance != null ? GameManager.instance.hand.GetComponent<HandManager>() : throw new ArgumentException("no game is on");
    }

    // The event system's drag: begin on the item, enter and drop on the area, end on the item.
    private static void Drag(GameObject item, GameObject area)
    {
        var data = new PointerEventData { pointerDrag = item, position = area.transform.position };
        item.GetComponent<IBeginDragHandler>().OnBeginDrag(data);
        area.GetComponent<IPointerEnterHandler>().OnPointerEnter(data);
        item.GetComponent<IDragHandler>().OnDrag(data);
        area.GetComponent<IDropHandler>().OnDrop(data);
        item.GetComponent<IEndDragHandler>().OnEndDrag(data);
        area.GetComponent<IPointerExitHandler>().OnPointerExit(data);
    }

    public static string Status()
    {
        var s = new StringBuilder();
        s.AppendLine("scene: " + Host.ActiveScene + "  camera: " + string.Join(",", Host.SceneObjects.Where(g => g.GetComponent<Camera>() != null && g.activeInHierarchy).Select(g => g.name)));
        GameManager gm = GameManager.instance;
        if (gm != null && gm.playerGuide != null)
        {
            PlayerGuide guide = gm.playerGuide.GetComponent<PlayerGuide>();
            s.AppendLine("deck: " + gm.deckSizeText.text + "  discard: " + gm.discardSizeText.text + "  health: " + gm.playerHealthText.text + "  energy: " + gm.playerEnergy.text + "/" + gm.playerEnergyMax.text);
            HandManager hand = gm.hand.GetComponent<HandManager>();
            s.AppendLine("hand: " + string.Join("  ", hand.cardsInHand.Select((c, i) => (i + 1) + "." + CardText(c))) + "  free: " + string.Join(",", hand.cardsAll.Except(hand.cardsInHand).Select(CardText)));
            s.AppendLine("player: " + guide.player.transform.position + "  stage: " + guide.currentStage + (guide.playerIsMoving ? " (moving)" : ""));
            string[] markers = { "ActiveMarker(Clone)", "InvalidMarker(Clone)", "ArrowMarker(Clone)" };
            s.AppendLine("preview: " + string.Join("  ", Host.SceneObjects.Where(g => markers.Contains(g.name)).Select(g => g.name.Replace("Marker(Clone)", "").ToLowerInvariant() + " " + g.transform.position)));
            foreach (GameObject shown in new[] { gm.exitMenu, gm.deckViewer, gm.outOfEneryMessage, gm.notEnoughEneryMessage }.Where(g => g.activeInHierarchy))
            {
                s.AppendLine("showing: " + shown.name);
            }
            GameObject dialog = Host.SceneObjects.FirstOrDefault(g => g.name == "SelectCardDialog" && g.activeInHierarchy);
            if (dialog != null)
            {
                SelectCardDialog d = dialog.GetComponent<SelectCardDialog>();
                s.AppendLine("reward dialog: 1." + CardText(d.cardOne) + "  2." + CardText(d.cardTwo) + "  3." + CardText(d.cardThree));
            }
        }
        foreach (TextMeshProUGUI title in Host.SceneObjects.Where(g => g.name == "MapTitle" || g.name == "Label").Select(g => g.GetComponent<TextMeshProUGUI>()).Where(t => t.text != ""))
        {
            s.AppendLine("map title: " + title.text);
        }
        if (SSTools.CurrentMessage != null)
        {
            s.AppendLine("message: " + SSTools.CurrentMessage);
        }
        s.AppendLine("skybox: " + RenderSettings.skybox.name + " rotation " + RenderSettings.skybox.GetFloat("_Rotation").ToString("0.0"));
        foreach (DropArea area in Host.SceneObjects.Select(g => g.GetComponent<DropArea>()).Where(a => a != null))
        {
            s.AppendLine(area.name + ": " + string.Join(" ", Enumerable.Range(0, area.transform.childCount).Select(i => area.transform.GetChild(i).name)));
        }
        return s.ToString();
    }

    private static string CardText(GameObject card)
    {
        CardDisplay display = card.GetComponent<CardDisplay>();
        return display.cardObject.name + "(" + display.cardObject.cost + (display.cardIsClickable ? "" : ",off") + ")";
    }
}
