/*
 * Builds colored or bold TextMesh Pro rich-text chat lines for game events and shows them through
 * the MessageUI on the same object. Each public static method formats its text with EncolorMessage
 * or EnboldMessage and passes it to DisplayMessage, which uses the static Instance set in Start.
 * DisplayMessage shows the line locally and also sends it as a Bolt MessageEvent, so nothing is
 * shown or sent until Start has run.
 */
using UnityEngine;
using Bolt;
using System.Collections.Generic;

[RequireComponent(typeof(MessageUI))]
public class MessageSystem : MonoBehaviour
{
    public MessageUI ChatUI { get; set; }
    public static MessageSystem Instance { get; set; }

    /// <summary>
    /// Indexed by quickChatId in DisplayQuickChatMessage; the sixteen entries give valid ids 0 to
    /// 15, and any other id throws from the list indexer.
    /// </summary>
    private static List<string> quickChats = new List<string>
    {
        "Ahoy",
        "Ahoy Matey",
        "Aye, Aye",
        "Batten Down The Hatches",
        "Blimey!",
        "Blow me down!",
        "Bring a Spring Upon ‘er",
        "Fire in the Hole",
        "Heave To!",
        "No Prey, No Pay",
        "Run a Shot Across the Bow",
        "Savvy?",
        "Sail, Ho!",
        "Scourge of the 7 Seas",
        "Shiver Me Timbers!",
        "Son of a Biscuit Eater",
    };

    void Start()
    {
        ChatUI = GetComponent<MessageUI>();
        Instance = this;
    }

    /// <summary>
    /// Wraps message in the &lt;#rrggbb&gt; color shorthand. A hex string of the wrong length only
    /// logs a warning, and the tag is still built with it.
    /// </summary>
    private static string EncolorMessage(string message, string colorHex)
    {
        if (colorHex.Length != 6)
        {
            Debug.LogWarning("Textcolor not set correctly");
        }
        return "<#" + colorHex + ">" + message + "</color>";
    }

    private static string EnboldMessage(string message)
    {
        return "<b>" + message + "</b>";
    }

    /// <summary>
    /// With no Instance the line is dropped silently and no event is sent.
    /// </summary>
    private static void DisplayMessage(string messageString)
    {
        if (Instance)
        {
            Instance.ChatUI.DisplayMessage(messageString);
            MessageEvent evnt = MessageEvent.Create();
            evnt.MessageString = messageString;
            evnt.Send();
        }
    }

    public static void DisplayQuickChatMessage(string playerName, int quickChatId)
    {
        DisplayMessage(EncolorMessage(playerName + ":", "ff0000") +
            EncolorMessage(quickChats[quickChatId], "000000"));
    }

    public static void DisplayPlayerJoinedMessage(string playerName)
    {
        DisplayMessage(EncolorMessage(playerName, "ff0000") + " joined!");
    }

    public static void DisplayPlayerLeftMessage(string playerName)
    {
        DisplayMessage(EncolorMessage(playerName, "ff0000") + " left!");
    }

    public static void DisplayPlayerInvokedPositionWishMessage(string playerName, BoatPositionEnum currentPosition, BoatPositionEnum positionWish)
    {
        DisplayMessage(EncolorMessage(playerName, "ff0000") + " wants to go from " + currentPosition + " to " + positionWish);
    }

    public static void DisplayPlayerCanceledPositionWishMessage(string playerName, BoatPositionEnum positionWish)
    {
        DisplayMessage(EncolorMessage(playerName, "ff0000") + " no longer wants to go to " + positionWish);
    }

    public static void DisplayPlayerChangedPositionMessage(string playerName, BoatPositionEnum oldPosition, BoatPositionEnum newPosition)
    {
        DisplayMessage(EncolorMessage(playerName, "ff0000") + " changed from " + oldPosition + " to " + newPosition);
    }

    public static void DisplayBoatLostMessage(string boatName)
    {
        DisplayMessage("Boat " + EncolorMessage(boatName, "ff0000") + " fell out of the world!");
    }

    public static void DisplayBoatsRemainingMessage(int amountBoats)
    {
        // Concatenating with an empty string turns the int into text, so 3 becomes <b>3</b> Boats
        // remaining.
        DisplayMessage(EnboldMessage("" + amountBoats) + " Boats remaining");
    }
}
