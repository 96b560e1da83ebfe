/*
 * Drives hosting and joining from the main menu through Bolt callbacks. HostGame saves the
 * per-boat player count and starts a server, and BoltStartDone then creates a matchmaking session
 * that loads the Game scene. JoinGame starts a client, and each SessionListUpdated rebuilds the
 * server list from Photon sessions. JoinLobby sets a flag so the next list update joins the
 * session whose host name matches, instead of listing it. CancelLoading shuts the launcher down
 * and restarts the client if the server list is still visible.
 */
using Bolt;
using Bolt.Matchmaking;
using System.Collections.Generic;
using UdpKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UdpKit.Platform.Photon;
using System;
using Steamworks;

public class MenuSceneBoltController : Bolt.GlobalEventListener
{
    public GameObject ServerList;
    public GameObject ServerItem;

    public Button JoinPanelBackButton;

    public GameObject LoadingOverlay;

    /// <summary>
    /// While set, session list updates join a matching host instead of filling the server list;
    /// JoinLobby sets it and CancelLoading clears it.
    /// </summary>
    bool joinLobby = false;
    string joinLobbyName;

    /// <summary>
    /// Keeps the spawned list entries so they can be destroyed on every refresh and so each new
    /// entry can link to the one above it.
    /// </summary>
    List<UIServerItem> ServerItemList = new List<UIServerItem>();


    private void Start()
    {
        Application.targetFrameRate = 144;
    }

    public void HostGame(int players)
    {
        // GameUI reads this back as the crew limit per boat and falls back to 4 when it is
        // missing.
        PlayerPrefs.SetInt("PlayersOnBoat", players);

        LoadingOverlay.SetActive(true);
        // Server start finishes asynchronously in BoltStartDone, which creates the session.
        BoltLauncher.StartServer();
    }


    public void DebugGame()
    {
        if (!BoltNetwork.IsRunning)
        {
            SceneManager.LoadScene("Game");
        }
    }

    public void CancelLoading()
    {
        LoadingOverlay.SetActive(false);
        BoltLauncher.Shutdown();
        // A cancelled invite join no longer waits for its session.
        joinLobby = false;

        // If the join panel is still open, the list is emptied and a fresh client is started so
        // sessions keep arriving.
        if (ServerList.activeSelf)
        {
            CleanupServerList();
            JoinGame();
        }
    }

    public void JoinGame()
    {
        BoltLauncher.StartClient();
    }

    public void JoinLobby(string name)
    {
        LoadingOverlay.SetActive(true);
        BoltLauncher.StartClient();

        joinLobby = true;
        joinLobbyName = name;
    }

    public override void BoltStartDone()
    {
        // BoltStartDone also runs after StartClient, so only a server creates a session.
        if (NetworkManager.Instance.IsServer())
        {
            string matchName = "Room of " + PlayerPrefs.GetString("username");
            // The session is named from the stored username, for example "Room of Anna" for the
            // username Anna.
            BoltMatchmaking.CreateSession(sessionID: matchName, sceneToLoad: "Game");
        }
    }

    private void CleanupServerList()
    {
        foreach (UIServerItem server in ServerItemList)
        {
            Destroy(server.gameObject);
        }
        ServerItemList.Clear();
    }

    public override void SessionListUpdated(Map<Guid, UdpSession> sessionList)
    {
        // The whole list is rebuilt each time, so entries for sessions that have gone away
        // disappear.
        CleanupServerList();

        foreach (KeyValuePair<Guid, UdpSession> session in sessionList)
        {
            UdpSession photonSession = session.Value;

            // Sessions from any source other than Photon are skipped.
            if (photonSession.Source == UdpSessionSource.Photon)
            {

                if (joinLobby)
                {
                    if (photonSession.HostName == joinLobbyName)
                    {
                        // JoinSession is called for every session whose host name matches, not
                        // just the first.
                        BoltMatchmaking.JoinSession(photonSession);
                    }
                }
                else
                {
                    GameObject serverItem = Instantiate(ServerItem, ServerList.transform);
                    UIServerItem uiServerItem = serverItem.GetComponent<UIServerItem>();
                    // The lambda captures this iteration's session, so each button joins its own
                    // room.
                    uiServerItem.Button.onClick.AddListener(() =>
                    {
                        LoadingOverlay.SetActive(true);
                        BoltMatchmaking.JoinSession(photonSession);
                    });
                    uiServerItem.RoomText.SetText(photonSession.HostName);
                    uiServerItem.PlayersInRoomText.SetText("Players in game: " + photonSession.ConnectionsCurrent + "/" + photonSession.ConnectionsMax);
                    uiServerItem.PlayersOnBoatText.SetText("Players on boat: 2 or 3");


                    // The first entry links upward to the back button and every later entry to the
                    // one before it, which forms a single vertical navigation chain.
                    if (ServerItemList.Count == 0)
                    {
                        LinkMenuItemsForInput(JoinPanelBackButton, uiServerItem.Button);
                    }
                    else
                    {
                        LinkMenuItemsForInput(ServerItemList[ServerItemList.Count - 1].Button, uiServerItem.Button);
                    }
                    ServerItemList.Add(uiServerItem);
                }
            }
        }
    }

    /// <summary>
    /// Overwrites only the down link of the upper item and the up link of the lower one, and keeps
    /// their other navigation settings.
    /// </summary>
    private void LinkMenuItemsForInput(Selectable upper, Selectable lower)
    {
        Navigation navigation = upper.navigation;
        navigation.selectOnDown = lower;
        upper.navigation = navigation;

        navigation = lower.navigation;
        navigation.selectOnUp = upper;
        lower.navigation = navigation;
    }
}
