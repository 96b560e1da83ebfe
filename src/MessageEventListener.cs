/*
 * Shows the text of each incoming MessageEvent in the chat UI, only on clients and only in the
 * Game scene.
 */
using Bolt;

using UnityEngine;
using UnityEngine.UI;

using Steamworks;

[BoltGlobalBehaviour(BoltNetworkModes.Client, "Game")]
public class MessageEventListener : GlobalEventListener
{
    public override void OnEvent(MessageEvent evnt)
    {
        MessageSystem.Instance.ChatUI.DisplayMessage(evnt.MessageString);
    }
}
