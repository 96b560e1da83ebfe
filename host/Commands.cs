/*
 * Turns typed host lines into the input a player would give, and prints text snapshots of the
 * screen. Apply splits a line into words, skips blank lines and # comments, and dispatches on the
 * first word. Clicks and pointer presses go to objects found by name, and keys and axes go to
 * Input. Gamepad sticks, triggers and buttons reach the local player's InputManager by reflection,
 * each with a hand-built CallbackContext. A missing word, a bad number or an unknown handler is
 * reported as bad input and does not stop the host.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The typed input of the host, one command a line: what a player's mouse, keyboard, gamepad and
/// Discord client would do, and `show` to print the screen.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Applies one line; returns the seconds the game runs before the next line (for `wait`).
    /// </summary>
    public static float Apply(string line)
    {
        // Runs of spaces collapse, so "  click   Host  Game " gives the words click, Host and
        // Game.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return 0;
        }
        // The words after the command are joined with single spaces, so "click Host Game" passes
        // the name "Host Game"; a name holding two spaces in a row can never be matched.
        string rest = string.Join(" ", words.Skip(1));
        try
        {
            switch (words[0])
            {
                case "click":
                    Click(rest);
                    break;
                case "down":
                case "up":
                    Pointer(rest, words[0] == "down");
                    break;
                case "pointer":
                    // Screen pixels, as in "pointer 960 540"; a missing coordinate throws
                    // IndexOutOfRangeException, which the catch below reports.
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    break;
                case "key":
                    // The key name is matched ignoring case, so "key tab" works; the key is held
                    // unless a third word is exactly "up". An unknown name throws
                    // ArgumentException.
                    Input.SetKey(Enum.Parse<KeyCode>(words[1], true), words.Length < 3 || words[2] != "up");
                    break;
                case "axis":
                    Input.SetAxis(words[1], Number(words[2]));
                    break;
                case "press":
                case "release":
                    Button(words[1], words[0] == "press");
                    break;
                case "stick":
                    // "stick left 0.5 -1" calls SetLeftJoystick with a Performed context holding
                    // (0.5, -1); with no local player nothing is called.
                    Player()?.Call("Set" + Side(words[1]) + "Joystick", new InputAction.CallbackContext(InputActionPhase.Performed, new Vector2(Number(words[2]), Number(words[3]))));
                    break;
                case "trigger":
                    Player()?.Call("Set" + Side(words[1]) + "Trigger", new InputAction.CallbackContext(InputActionPhase.Performed, Number(words[2])));
                    break;
                case "invite":
                    Discord.Discord.AcceptInvite(rest);
                    break;
                case "wait":
                    // The only case that returns a nonzero time; every other path ends at the
                    // final return 0.
                    return Number(words[1]);
                case "show":
                    // Write, not WriteLine, because every line of Show already ends with a line
                    // break.
                    Console.Write(Show());
                    break;
                default:
                    Console.WriteLine("Unknown input: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            // Only these three kinds are caught: missing words, bad numbers, unknown sides or
            // keys, and a handler that Call cannot find. Any other exception leaves Apply.
            Console.WriteLine("Bad input: " + line);
        }
        return 0;
    }

    static float Number(string word)
    {
        // Invariant culture, so "0.5" reads the same on every machine and "0,5" throws
        // FormatException.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static string Side(string word)
    {
        // Only the lowercase words left and right are accepted; anything else throws
        // FormatException.
        return word == "left" ? "Left" : word == "right" ? "Right" : throw new FormatException();
    }

    // A click selects the button, as a pointer does, and runs its onClick; a click on nothing
    // clears the selection.
    static void Click(string name)
    {
        if (name == "")
        {
            EventSystem.current?.SetSelectedGameObject(null);
            return;
        }
        Button button = GameObject.Find(name)?.GetComponent<Button>();
        if (!button)
        {
            Console.WriteLine("No button '" + name + "' on screen");
            return;
        }
        EventSystem.current?.SetSelectedGameObject(button.gameObject);
        // The selection is set before the listeners run, so they already see the clicked button as
        // selected.
        button.onClick.Invoke();
    }

    // Pointer down/up on an on-screen stick, or on a trigger button of the mobile controls.
    static void Pointer(string name, bool down)
    {
        GameObject target = GameObject.Find(name);
        // A stick is tried first; otherwise the named object only has to exist, and the handler is
        // looked up on the first MobileControls found.
        JoyStick stick = target ? target.GetComponent<JoyStick>() : null;
        MobileControls controls = Resources.FindObjectsOfTypeAll<MobileControls>().FirstOrDefault();
        if (stick)
        {
            stick.Call(down ? "OnTouchDown" : "OnTouchUp");
        }
        else if (target && controls)
        {
            // "down LeftTrigger" calls OnLeftTriggerDown; a name with no such method makes Call
            // throw ArgumentException.
            controls.Call("On" + name + (down ? "Down" : "Up"));
        }
        else
        {
            Console.WriteLine("No control '" + name + "' on screen");
        }
    }

    static InputManager Player()
    {
        // Prints the reason and returns null when there is no GameManager or no local player, so
        // every caller uses ?. and the command does nothing more.
        PlayerController player = GameManager.Instance ? GameManager.Instance.LocalPlayer : null;
        if (!player)
        {
            Console.WriteLine("No local player");
            return null;
        }
        return player.GetComponent<InputManager>();
    }

    // Gamepad buttons reach the InputManager as the Input System calls it: Started and Performed
    // on press, Canceled on release.
    static void Button(string name, bool press)
    {
        // D-pad names become compass handlers, so "DPadUp" gives SetCrossNorth and "DPadLeft"
        // gives SetCrossWest; any other name is prefixed, so "press A" calls SetButtonA.
        string handler = name.StartsWith("DPad") ? "SetCross" + name.Substring(4).Replace("Up", "North").Replace("Down", "South").Replace("Left", "West").Replace("Right", "East")
            : "SetButton" + name;
        InputManager manager = Player();
        if (press)
        {
            manager?.Call(handler, new InputAction.CallbackContext(InputActionPhase.Started));
            manager?.Call(handler, new InputAction.CallbackContext(InputActionPhase.Performed));
        }
        else
        {
            manager?.Call(handler, new InputAction.CallbackContext(InputActionPhase.Canceled));
        }
    }

    static void Call(this Component target, string method, params object[] args)
    {
        // The handler is found by name alone on the component's runtime type; when none matches,
        // ArgumentException carries the name to Apply's catch.
        System.Reflection.MethodInfo info = target.GetType().GetMethod(method);
        if (info == null)
        {
            throw new ArgumentException(method);
        }
        // An empty argument list is passed as null, so parameterless handlers such as OnTouchDown
        // can be invoked.
        info.Invoke(target, args.Length == 0 ? null : args);
    }

    /// <summary>
    /// The active screen: each UI tree's visible texts and buttons, the selection, the local boat
    /// and the Discord presence.
    /// </summary>
    public static string Show()
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        text.AppendLine("== " + Engine.ActiveScene + " ==");
        // Only active objects without a parent, so each UI tree is walked once from its top.
        foreach (RectTransform root in Resources.FindObjectsOfTypeAll<RectTransform>().Where(t => t.parent == null && t.gameObject.activeInHierarchy))
        {
            ShowTree(root, 0, text);
        }
        GameObject selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
        text.AppendLine("Selected: " + (selected ? selected.name : "nothing"));
        PlayerController player = GameManager.Instance ? GameManager.Instance.LocalPlayer : null;
        if (player)
        {
            text.Append("You: boat " + player.state.boat + ", seat " + (BoatPositionEnum)player.state.position + (player.SpectateMode ? ", spectating" : ""));
            if (player.BoatController)
            {
                Transform boat = player.BoatController.transform;
                Rigidbody body = boat.GetComponent<Rigidbody>();
                text.Append(", at " + boat.position + ", heading " + boat.eulerAngles.y.ToString("F0") + ", speed " + (body ? body.velocity.magnitude : 0).ToString("F2"));
            }
            text.AppendLine();
        }
        Discord.Activity activity = Discord.ActivityManager.Current;
        // Printed only while a presence state is set. The party count, as in "(2/4)", appears only
        // when a maximum size is set, and the join field only when it is not null.
        if (activity.State != null)
        {
            text.AppendLine("Discord: " + activity.State + (activity.Party.Size.MaxSize > 0 ? " (" + activity.Party.Size.CurrentSize + "/" + activity.Party.Size.MaxSize + ")" : "")
                + (activity.Secrets.Join != null ? ", join " + activity.Secrets.Join : ""));
        }
        return text.ToString();
    }

    // Prints the objects that hold a text or a button, indented under the panels that hold them.
    static bool ShowTree(Transform node, int depth, System.Text.StringBuilder text)
    {
        if (!node.gameObject.activeInHierarchy)
        {
            return false;
        }
        // Children are written to their own buffer first and appended after this node's line, so a
        // panel prints above what it holds even though its children are visited first.
        System.Text.StringBuilder below = new System.Text.StringBuilder();
        bool any = false;
        foreach (Transform child in node)
        {
            any |= ShowTree(child, depth + 1, below);
        }
        TMP_Text label = node.GetComponent<TMP_Text>();
        bool button = node.GetComponent<Button>();
        // A node with no printed child, no button and no non-empty text is dropped, so empty
        // panels vanish from the output.
        if (!any && !button && (!label || label.text == ""))
        {
            return false;
        }
        // Two spaces per level, with buttons in brackets: the Host Game button prints "[Host
        // Game]", and its label child prints one level deeper as "Text: Host Game".
        text.Append(new string(' ', depth * 2) + (button ? "[" + node.name + "]" : node.name));
        if (label && label.text != "")
        {
            text.Append(": " + label.text);
        }
        text.AppendLine();
        text.Append(below);
        return true;
    }
}
