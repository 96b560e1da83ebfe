/*
 * Mirrors the game's lobby state into Discord Rich Presence through the Discord Game SDK.
 * Initialize must run first because it creates the SDK handle. Every later method skips its work
 * while that handle is null. CreateLobby records the lobby capacity. OpenLobby, UpdateLobbyUsers
 * and CloseLobby then rebuild the whole activity from the stored lastMaxSize and lastPlayerSize,
 * because each UpdateActivity call replaces the previous activity. SDK callbacks, including the
 * update results and invite joins, run only inside RunCallbacks, which Update pumps every frame.
 */
using UnityEngine;
using System;

public class DiscordManager : Singleton<DiscordManager>
{
    private const long DiscordClientId = 0;

    private Discord.Discord discord;
    private Discord.ActivityManager activityManager;
    private Discord.LobbyManager lobbyManager;
    /// <summary>
    /// Set only by CreateLobby. Until that runs it is 0, and the other updates publish a maximum
    /// party size of 0.
    /// </summary>
    private int lastMaxSize;
    /// <summary>
    /// Starts at 1 for the local player. Only UpdateLobbyUsers changes it.
    /// </summary>
    private int lastPlayerSize = 1;

    public void Initialize()
    {
        try
        {
            // If this constructor throws, discord stays null and every other method does nothing.
            // The catch below swallows every exception type.
            discord = new Discord.Discord(DiscordClientId, (UInt64)Discord.CreateFlags.NoRequireDiscord);
            activityManager = discord.GetActivityManager();
            lobbyManager = discord.GetLobbyManager();

            Discord.Activity activity = new Discord.Activity
            {
                State = "In Menu"
            };

            // The result of this first update is ignored.
            activityManager.UpdateActivity(activity, res =>
            {
            });

            // A join from an invite hands its secret to the menu's lobby join; this needs the
            // "2D" object carrying MenuSceneBoltController.
            activityManager.OnActivityJoin += (string secret) =>
            {
                Debug.Log("OnActivityJoin. Secret: " + secret);
                GameObject.Find("2D").GetComponent<MenuSceneBoltController>().JoinLobby(secret);
            };

        }
        catch
        {
            Debug.LogError("Discord not found!");
        }

    }
    public void CreateLobby(int players)
    {      
        // Only the server publishes a lobby. On a client, or with no SDK handle, presence and
        // lastMaxSize stay as they were.
        if (NetworkManager.Instance.IsServer() && discord != null)
        {
            lastMaxSize = players;
            // Format yyyyMMddHHmmssffff is precise to ten-thousandths of a second. It is followed
            // by "-" and the stored username, so every lobby gets a different party Id.
            string secret = DateTime.Now.ToString("yyyyMMddHHmmssffff") + "-" + PlayerPrefs.GetString("username");

            Discord.Activity activity = new Discord.Activity
            {
                State = "Warm-up Phase",
                Details = "Join the Game!",
                Party =
                {
                    Id = secret,
                    Size =
                    {
                        CurrentSize = 1,
                        MaxSize = players
                    }
                },
                Secrets =
                {
                    Match = "secret",
                    Join = "Room of " + PlayerPrefs.GetString("username"),
                    Spectate = "spectateSecret"
                }
            };

            activityManager.UpdateActivity(activity, res =>
            {
                if (res == Discord.Result.Ok)
                {
                    Debug.Log("Updated Discord Activity");
                }
            });
        }
    }

    public void OpenLobby()
    {
        
        if (discord == null)
        {
            return;
        }

        // Unlike CreateLobby, this uses a fixed party Id and sets no Spectate secret.
        Discord.Activity activity = new Discord.Activity
        {
            State = "Warm-up Phase",
            Details = "Join the Game!",
            Party =
                {
                    Id = "id1",
                    Size =
                    {
                        CurrentSize = lastPlayerSize,
                        MaxSize = lastMaxSize
                    },
                },
            Secrets =
                {
                    Match = "test1",
                    Join = "Room of " + PlayerPrefs.GetString("username"),
                }
        };

        activityManager.UpdateActivity(activity, res =>
        {
            if (res == Discord.Result.Ok)
            {
                Debug.Log("Updated Discord Activity");
            }
        });
    }

    public void UpdateLobbyUsers(int currentSize)
    {
        
        if (discord == null)
        {
            return;
        }
        // Stored so that OpenLobby and CloseLobby keep publishing the latest count.
        lastPlayerSize = currentSize;
        Discord.Activity activity = new Discord.Activity
        {
            State = "Warm-up Phase",
            Details = "Join the Game!",
            Party =
                {
                    Id = "id1",
                    Size =
                    {
                        CurrentSize = lastPlayerSize,
                        MaxSize = lastMaxSize
                    },
                },
            Secrets =
                {
                    Match = "test1",
                    Join = "Room of " + PlayerPrefs.GetString("username"),
                }
        };

        activityManager.UpdateActivity(activity, res =>
        {
            if (res == Discord.Result.Ok)
            {
                Debug.Log("Updated Discord Activity");
            }
        });
    }

    public void CloseLobby()
    {
        
        if (discord == null)
        {
            return;
        }

        // Drops Details and Secrets and keeps only the party Id and size.
        Discord.Activity activity = new Discord.Activity
        {
            State = "Currently Playing.",
            Party =
                {
                    Id = "id1",
                    Size =
                    {
                        CurrentSize = lastPlayerSize,
                        MaxSize = lastMaxSize
                    },
                },

        };

        activityManager.UpdateActivity(activity, res =>
        {
            if (res == Discord.Result.Ok)
            {
                Debug.Log("Updated Discord Activity");
            }
        });
    }

    private void Update()
    {
        if (discord != null)
        {
            // Drives the SDK. Without this call, no UpdateActivity result or OnActivityJoin
            // handler would ever run.
            discord.RunCallbacks();
        }
    }
}
