/*
 * Reads one line of player input as a command, drives the engine with it, and prints what changed
 * on the screen. Run first checks the shape of the words and prints "cannot read" without touching
 * the engine. Otherwise it records every visible line (path plus details) from Screen, performs
 * the command, and then prints each line that was not recorded, with a leading plus. Click and
 * Drag resolve names through Find and call the scripts' UI handler interfaces directly, and FoodAt
 * lets a slot stand for the food it holds. Show and the change report share Describe, which walks
 * only active objects inside the screen rectangle.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's typed commands: wait S, click NAME, drag NAME TARGET, swipe up|down|left|right|tap,
/// keys F V, show [NAME]. Click, drag and keys take one frame, a swipe two (press, then release).
/// After each but show, what has come into view or changed on the screen is printed, a line each.
/// </summary>
public static class Commands
{
    // The screen, centred on 0,0: what lies outside it is not seen.
    const float halfWidth = 960;
    /// <summary>
    /// An object with |x| over 960 or |y| over 540 is off screen. Describe then drops it together
    /// with its whole subtree, so a panel parked at x 2000 hides all of its children.
    /// </summary>
    const float halfHeight = 540;

    public static void Run(string line)
    {
        // Empty entries are dropped, so runs of spaces act as one separator. A blank line yields
        // no words and does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "show")
        {
            // Show runs no frame and prints no change report. Any words after the second are
            // ignored.
            Console.Write(Show(words.Length > 1 ? words[1] : null));
            return;
        }
        float seconds = 0;
        KeyCode[] keys = null;
        string[] swipes = { "up", "down", "left", "right", "tap" };
        // Only the shape is checked here. Wait needs exactly one number parsed with the invariant
        // culture, so "0.5" works and "0,5" does not. Swipe needs one of the five words, and keys
        // needs at least one name. Click and drag only count words, because a missing object is
        // reported later.
        bool readable = words[0] switch
        {
            "wait" => words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds),
            "click" => words.Length == 2,
            "drag" => words.Length == 3,
            "swipe" => words.Length == 2 && swipes.Contains(words[1]),
            "keys" => words.Length > 1 && TryKeys(words[1..], out keys),
            _ => false
        };
        if (!readable)
        {
            Console.WriteLine("cannot read: " + line);
            return;
        }
        // After the command, what has newly come into view or changed on the screen.
        HashSet<string> before = new HashSet<string>(Screen(Engine.Roots()).Select(l => l.path + l.details));
        // Only the command itself is guarded, so the change report below still runs after an
        // exception.
        try
        {
            switch (words[0])
            {
                case "wait":
                    Engine.Run(seconds);
                    break;
                case "click":
                    Click(words[1]);
                    break;
                case "drag":
                    Drag(words[1], words[2]);
                    break;
                case "swipe":
                    Swipe(words[1]);
                    break;
                default:
                    // Keys is the only command that reaches this branch. Its parsed codes go to
                    // Input.ReleaseKeys before the single frame runs.
                    Input.ReleaseKeys(keys);
                    Engine.RunFrame();
                    break;
            }
        }
        catch (Exception e)
        {
            // As in Unity, a script's exception is logged and the game goes on.
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
        // The plus lines come in Screen's pre-order walk, parents before their children.
        foreach ((int depth, string path, string details) in Screen(Engine.Roots()))
        {
            if (!before.Contains(path + details))
            {
                Console.WriteLine("+ " + path + details);
            }
        }
    }

    /// <summary>
    /// Names are matched case-insensitively. The first unknown name returns false and leaves the
    /// array partly filled, and Run then prints "cannot read" and discards it.
    /// </summary>
    static bool TryKeys(string[] names, out KeyCode[] keys)
    {
        keys = new KeyCode[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            if (!Enum.TryParse(names[i], true, out keys[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>The active object with the name, else any live one, else null.</summary>
    public static GameObject Find(string name)
    {
        // The scan follows Engine.AllObjects order. The first active match returns at once.
        // Because of the ??, only the first inactive match is kept, so a name that exists only
        // inactive still resolves; Click can then report that it takes no clicks.
        GameObject any = null;
        foreach (GameObject go in Engine.AllObjects())
        {
            if (go.name == name)
            {
                if (go.activeInHierarchy)
                {
                    return go;
                }
                any = any ?? go;
            }
        }
        return any;
    }

    static GameObject FindOrSay(string name)
    {
        // Only the message is printed here. Click and Drag then return before running any frame,
        // so a misspelt name leaves time unchanged.
        GameObject go = Find(name);
        if (go == null)
        {
            Console.WriteLine("no object named " + name);
        }
        return go;
    }

    // The food at a place: the object itself when it is a food, else the first food on it.
    static GameObject FoodAt(GameObject go)
    {
        // The object itself counts even when inactive. Otherwise only direct, active children are
        // searched, and the first one with a MeatController wins, e.g. the food inside a pot.
        if (go.GetComponent<MeatController>() != null)
        {
            return go;
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            if (child.activeInHierarchy && child.GetComponent<MeatController>() != null)
            {
                return child;
            }
        }
        return null;
    }

    static void Click(string name)
    {
        GameObject go = FindOrSay(name);
        if (go == null)
        {
            return;
        }
        Button button = go.GetComponent<Button>();
        IPointerClickHandler[] handlers = go.GetComponents<IPointerClickHandler>();
        GameObject food = FoodAt(go);
        // A slot with no Button and no click handler of its own passes the click to the food it
        // holds. A Button on the object always takes precedence.
        if (button == null && handlers.Length == 0 && food != null)
        {
            handlers = food.GetComponents<IPointerClickHandler>();
        }
        // An inactive object or a non-interactable Button is refused with a message. The frame
        // below still runs, so time advances either way.
        if (!go.activeInHierarchy || (button != null && !button.interactable))
        {
            Console.WriteLine(name + " does not take clicks now");
        }
        else if (button != null)
        {
            button.onClick.Invoke();
        }
        else
        {
            foreach (IPointerClickHandler handler in handlers)
            {
                handler.OnPointerClick(new PointerEventData());
            }
        }
        // One frame runs after the handlers so the scripts' per-frame code reacts before the
        // change report.
        Engine.RunFrame();
    }

    static void Drag(string name, string targetName)
    {
        GameObject at = FindOrSay(name);
        // Both names are looked up before the check, so two missing names produce two messages.
        GameObject target = FindOrSay(targetName);
        if (at == null || target == null)
        {
            return;
        }
        GameObject food = FoodAt(at);
        // Food whose CanvasGroup no longer blocks raycasts counts as not draggable, the same as no
        // food at all.
        if (food == null || !food.activeInHierarchy || !food.GetComponent<CanvasGroup>().blocksRaycasts)
        {
            Console.WriteLine("nothing to drag at " + name);
            return;
        }
        // A single PointerEventData is shared by the begin, drag, drop and end handlers, so
        // anything a begin handler stores on it is visible to the later ones.
        PointerEventData data = new PointerEventData();
        foreach (IBeginDragHandler handler in food.GetComponents<IBeginDragHandler>())
        {
            handler.OnBeginDrag(data);
        }
        // The pointer is set to the target's world position before OnDrag, so a handler that reads
        // Input.mousePosition moves the food onto the target.
        Input.mousePosition = target.transform.position;
        foreach (IDragHandler handler in food.GetComponents<IDragHandler>())
        {
            handler.OnDrag(data);
        }
        // A target with drop handlers, such as a pot, receives OnDrop. Only a target with none
        // gets the trigger message, so no target receives both.
        IDropHandler[] drops = target.GetComponents<IDropHandler>();
        foreach (IDropHandler handler in drops)
        {
            handler.OnDrop(data);
        }
        if (drops.Length == 0)
        {
            // A customer or the bin: the food's collider enters its trigger.
            target.SendMessage("OnTriggerEnter2D", food.GetComponent<Collider2D>());
        }
        // End drag runs after the drop or trigger within the same call, all before the one frame
        // below.
        foreach (IEndDragHandler handler in food.GetComponents<IEndDragHandler>())
        {
            handler.OnEndDrag(data);
        }
        Engine.RunFrame();
    }

    static void Swipe(string direction)
    {
        // The press is at the centre and the release 200 units away in the named direction. A tap
        // releases where it pressed. The two frames let scripts see the press and the release in
        // separate updates.
        Vector3 from = Vector3.zero;
        Vector3 to;
        switch (direction)
        {
            case "up":
                to = new Vector3(0, 200, 0);
                break;
            case "down":
                to = new Vector3(0, -200, 0);
                break;
            case "left":
                to = new Vector3(-200, 0, 0);
                break;
            case "right":
                to = new Vector3(200, 0, 0);
                break;
            default:
                to = from;
                break;
        }
        Input.PressMouse(from);
        Engine.RunFrame();
        Input.ReleaseMouse(to);
        Engine.RunFrame();
    }

    /// <summary>What the player sees under the named object, or on the whole screen.</summary>
    public static string Show(string name)
    {
        StringBuilder text = new StringBuilder();
        // A name that is not found prints its message and yields an empty string, not the whole
        // screen.
        GameObject top = name == null ? null : FindOrSay(name);
        if (name == null || top != null)
        {
            foreach ((int depth, string path, string details) in Screen(name == null ? Engine.Roots() : new[] { top }))
            {
                // Only the last path segment is printed, indented two spaces per level. For
                // example, Canvas/TitlePanel/StartButton at depth 2 prints four spaces and then
                // StartButton.
                text.Append(' ', depth * 2).Append(path.Substring(path.LastIndexOf('/') + 1)).Append(details).Append('\n');
            }
        }
        return text.ToString();
    }

    /// <summary>Each object that the player sees under the tops: its depth, its path and what it shows.</summary>
    static List<(int depth, string path, string details)> Screen(IEnumerable<GameObject> tops)
    {
        List<(int, string, string)> lines = new List<(int, string, string)>();
        foreach (GameObject top in tops)
        {
            // Each top starts at depth 0 with its own name as its path. A named top therefore
            // yields paths relative to that object, not to the scene root.
            Describe(top, top.name, 0, lines);
        }
        return lines;
    }

    static void Describe(GameObject go, string path, int depth, List<(int, string, string)> lines)
    {
        Vector3 position = go.transform.position;
        // The bounds test uses the world position. Returning here skips the children too, even if
        // their own positions are on screen.
        if (!go.activeInHierarchy || Math.Abs(position.x) > halfWidth || Math.Abs(position.y) > halfHeight)
        {
            return;
        }
        StringBuilder text = new StringBuilder();
        // A position is shown only for objects offset from their parent's origin, and it is the
        // world position, not the local offset.
        if (go.transform.localPosition != Vector3.zero)
        {
            text.Append(" at ").Append(position);
        }
        Text label = go.GetComponent<Text>();
        TMP_Text tmp = go.GetComponent<TMP_Text>();
        TextMesh mesh = go.GetComponent<TextMesh>();
        if (label != null || tmp != null || mesh != null)
        {
            // When an object has several text components, Text wins over TMP_Text, and TMP_Text
            // wins over TextMesh.
            text.Append(" \"").Append(label != null ? label.text : tmp != null ? tmp.text : mesh.text).Append('"');
        }
        Image image = go.GetComponent<Image>();
        if (image != null && image.sprite != null)
        {
            text.Append(" [").Append(image.sprite.name).Append(']');
        }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            // The invariant culture keeps a decimal point in the value, whatever the machine's
            // locale.
            text.Append(" value ").Append(slider.value.ToString(CultureInfo.InvariantCulture));
        }
        Button button = go.GetComponent<Button>();
        if (button != null && !button.interactable)
        {
            text.Append(" (disabled)");
        }
        // The object's own line is added before its children are walked, which gives the pre-order
        // that Show indents.
        lines.Add((depth, path, text.ToString()));
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            Describe(child, path + "/" + child.name, depth + 1, lines);
        }
    }
}
