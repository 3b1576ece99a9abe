// The example player: the program's start. It does the host's part of a Unity player: loads the
// Level scene, runs frames, and reads typed commands in place of touches and button clicks.
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// One frame is a sixtieth of a second; wait and swipe turn seconds into frames by rounding
    /// seconds / Step, so 0.5 s gives 30 frames.
    /// </summary>
    public const float Step = 1f / 60f;
    /// <summary>
    /// Pointer x at the last frame or press; Frame moves a held shop panel by the pointer's x
    /// change since this value.
    /// </summary>
    static float lastX;

    public static void Main()
    {
        Begin();
        string line;
        // Reads commands until input ends; a blank line is read too and reported as unreadable.
        while ((line = System.Console.ReadLine()) != null)
        {
            Run(line);
        }
        // Writes the preferences to file once input ends, in addition to any Save the game's
        // scripts make.
        PlayerPrefs.Save();
    }

    public static void Begin()
    {
        Scenes.Register();
        Engine.Load("Level");
        // One frame before any command, so the Level scripts' Start methods have run when the
        // first command arrives.
        Engine.Frame(Step);
    }

    /// <summary>Carries out one command line; every command but show runs at least one frame.</summary>
    public static void Run(string line)
    {
        // Runs of spaces count as one; an empty or blank line leaves no words and falls through to
        // the Cannot read message.
        string[] w = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        // Invariant culture, so 0.5 parses the same whatever the system culture; a missing word
        // throws IndexOutOfRangeException and a bad number FormatException, and both end in the
        // Cannot read message below.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "wait":
                    // At least one frame: wait 0 runs 1 frame, wait 0.5 runs 30.
                    for (int i = 0; i < System.Math.Max(1, (int)System.Math.Round(F(1) / Step)); i++) Frame();
                    return;
                case "down":
                    Engine.PointerDown(F(1), F(2));
                    // The press sets lastX to its own x, so the next Frame drags no panel for the
                    // jump from the old pointer position.
                    lastX = F(1);
                    Frame();
                    return;
                case "move":
                    Engine.PointerMove(F(1), F(2));
                    Frame();
                    return;
                case "up":
                    Engine.PointerUp();
                    Frame();
                    return;
                case "swipe":
                    // The press runs its own frame first; then n moves, each with a frame, the
                    // last landing on the end point; then the release frame. swipe 100 200 500 200
                    // 0.1 gives n = 6, x steps of 66.67 up to 500, and 8 frames in all.
                    Run($"down {w[1]} {w[2]}");
                    int n = System.Math.Max(1, (int)System.Math.Round(F(5) / Step));
                    for (int i = 1; i <= n; i++)
                    {
                        Engine.PointerMove(F(1) + (F(3) - F(1)) * i / n, F(2) + (F(4) - F(2)) * i / n);
                        Frame();
                    }
                    Run("up");
                    return;
                // Words after the method name are parsed as ints and passed as arguments; with
                // fewer than three words the case does not match and the line is reported.
                case "call" when w.Length >= 3:
                    Call(w[1], w[2], w.Skip(3).Select(int.Parse).Cast<object>().ToArray());
                    Frame();
                    return;
                case "scene" when w.Length == 2:
                    // Only requests the scene; the frame below builds it at its end, and Frame
                    // then runs one more so the new scripts start.
                    UnityEngine.SceneManagement.SceneManager.LoadScene(w[1]);
                    Frame();
                    return;
                case "show":
                    // The one command that runs no frame.
                    System.Console.WriteLine(Show());
                    return;
            }
        }
        catch (System.FormatException) { }
        catch (System.IndexOutOfRangeException) { }
        // Reached on an unknown command, a call or scene with the wrong word count, or a parse or
        // index error.
        System.Console.WriteLine("Cannot read: " + line);
    }

    // What a UI button's click does: the public method on a component of the active object.
    static void Call(string objectName, string method, object[] args)
    {
        GameObject target = GameObject.Find(objectName);
        // Every argument is an int, so only a public method taking exactly that many int
        // parameters matches; with no arguments, a parameterless one.
        System.Type[] types = args.Select(a => a.GetType()).ToArray();
        // The first component whose type has such a method; a missing object leaves c null.
        Component c = target?.components.FirstOrDefault(x => x.GetType().GetMethod(method, types) != null);
        if (c == null)
        {
            System.Console.WriteLine($"No active object {objectName} with a method {method}({args.Length} int)");
            return;
        }
        try
        {
            c.GetType().GetMethod(method, types).Invoke(c, args);
        }
        catch (TargetInvocationException e)
        {
            // An exception thrown inside the method is reported like a script's, and the command
            // still goes on to its frame.
            Engine.Report(e.InnerException);
        }
    }

    // One frame. While the pointer is held over a shop list, its panel follows the pointer, as
    // the scene's scroll view would.
    static void Frame()
    {
        foreach (ShopListSelector list in Object.FindObjectsOfType<ShopListSelector>())
        {
            // A list takes the pointer on its own side of yToUp: above it for the up list, below
            // it for the other.
            if (Engine.held && (Engine.pointer.y > list.yToUp) == list.upMenu)
            {
                // Moves the panel by the pointer's x change since the last frame: a move from 100
                // to 166.67 shifts it 66.67.
                list.panel.transform.position += new Vector3(Engine.pointer.x - lastX, 0f, 0f);
            }
        }
        lastX = Engine.pointer.x;
        // A scene that has just loaded starts in the next frame, as in a player.
        if (Engine.Frame(Step))
        {
            Engine.Frame(Step);
        }
    }

    /// <summary>One or two lines of the current scene's state.</summary>
    public static string Show()
    {
        switch (Engine.scene)
        {
            case "Level":
                var gm = Object.FindObjectOfType<GameManager>();
                // Names of those of the three panels that are active, in this order.
                string panels = string.Join(" ", new[] { gm.losePanel, gm.menuPanel, gm.continuePanel }.Where(p => p.activeSelf).Select(p => p.name));
                Vector3 t = gm.currentTarget.position;
                return $"Level: mode {gm.curMode}, {(gm.gameMode ? "playing" : "not playing")}, score {gm.curScore}, moving {gm.curMoving}, "
                    + $"keys {PlayerPrefs.GetInt("CurKeys", 0)}, time {gm.leftTime:F1}, wind {gm.windDirection.x:F2}, panels [{panels}], "
                    + $"target ({t.x:F2}, {t.y:F2}), arrows in flight {gm.activeArrows.Count(a => a != null && !a.GetIsTargeted())}, "
                    + $"skins {Object.FindObjectOfType<Control>().curArrow?.rend.sprite?.name}/{gm.currentTarget.GetComponent<TargetBlinder>().rend2.sprite?.name}\n"
                    + $"bests: practice {PlayerPrefs.GetInt("practiceBest", 0)}, time {PlayerPrefs.GetInt("challengeBest", 0)}, "
                    + $"wind {PlayerPrefs.GetInt("windBest", 0)}, memory {PlayerPrefs.GetInt("memoryBest", 0)}";
            case "Shop":
                string lists = string.Join(", ", Object.FindObjectsOfType<ShopListSelector>().Select(l =>
                {
                    // The item at each list's current index; it counts as locked while its price
                    // label is active.
                    ItemData item = l.items[l.curSelected].GetComponent<ItemData>();
                    return $"{l.name} {item.key} " + (item.priceInfo.activeSelf ? "locked, price " + item.price : "owned");
                }));
                // The defaults are the two skins that Scenes prices at 0.
                return $"Shop: {lists}, keys {PlayerPrefs.GetInt("CurKeys", 0)}, curArrow {PlayerPrefs.GetString("curArrow", "A2")}, "
                    + $"curTarget {PlayerPrefs.GetString("curTarget", "T1")}";
            default:
                // Of the scenes Scenes registers, only Menu reaches here, and it builds the gift
                // object read below.
                return $"{Engine.scene}: keys {PlayerPrefs.GetInt("CurKeys", 0)}, gift button takes a tap: "
                    + (GameObject.Find("gift").GetComponent<BoxCollider2D>().enabled ? "yes" : "no");
        }
    }
}
