using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using Bolt;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs that need a second process: this process plays one peer through World, a child process
/// running the built host plays the other. Each test has its own sessions folder and port.
/// </summary>
public class NetworkTests : IDisposable
{
    static readonly string[] Hosting = { "key Space", "key Space up", "click Host Game", "click 2PlayerPerBoat" };

    readonly string folder = Path.Combine(Path.GetTempPath(), "network-test-" + Guid.NewGuid());
    readonly string sessions;
    readonly string port;
    readonly string[] settings = { "BOLT_SESSIONS_DIR", "BOLT_PORT" };
    readonly string[] oldSettings;
    readonly List<Peer> peers = new List<Peer>();

    public NetworkTests()
    {
        sessions = Path.Combine(folder, "sessions");
        Directory.CreateDirectory(folder);
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
        probe.Stop();
        oldSettings = settings.Select(Environment.GetEnvironmentVariable).ToArray();
        Environment.SetEnvironmentVariable("BOLT_SESSIONS_DIR", sessions);
        Environment.SetEnvironmentVariable("BOLT_PORT", port);
    }

    public void Dispose()
    {
        peers.ForEach(peer => peer.Dispose());
        BoltNetwork.Shutdown();
        for (int i = 0; i < settings.Length; i++)
        {
            Environment.SetEnvironmentVariable(settings[i], oldSettings[i]);
        }
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Starts the other player (its stored name given) and types the lines.
    /// </summary>
    Peer Peer(string name, params string[] lines)
    {
        Peer peer = new Peer(Path.Combine(folder, name + ".txt"), name, sessions, port);
        peers.Add(peer);
        peer.Type(lines);
        return peer;
    }

    /// <summary>
    /// Runs this process's frames at about real speed, so both peers go at the same pace.
    /// </summary>
    static void Play(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.02f)
        {
            World.Run(0.02f);
            Thread.Sleep(20);
        }
    }

    static void Until(Func<bool> condition, string what)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 30, "Timed out waiting for " + what);
            Play(0.1f);
        }
    }

    static UIServerItem[] Rows()
    {
        return Resources.FindObjectsOfTypeAll<UIServerItem>().Where(row => row).ToArray();
    }

    static PlayerController Local()
    {
        return GameManager.Instance ? GameManager.Instance.LocalPlayer : null;
    }

    /// <summary>
    /// From the Menu, accepts an invite to the host's game and waits to play on its boat.
    /// </summary>
    static BoatController Invited(string host)
    {
        World.Type("invite Room of " + host);
        Until(() => Local() && Local().BoatController, "joining the game of " + host);
        return Local().BoatController;
    }

    // M6
    [Fact]
    public void JoinListShowsEachGameAsARowChainedUnderBackAndARowJoinsIt()
    {
        Peer("Captain Hook", Hosting);
        World.Start();
        World.SkipSplash();
        World.Type("click Join Game");
        Until(() => Rows().Length == 1, "the hosted game's row");

        // A second open game: the first one's session published again under another host name.
        JsonObject other = JsonNode.Parse(File.ReadAllText(Directory.GetFiles(sessions, "*.json").Single())).AsObject();
        other["Id"] = Guid.NewGuid();
        other["HostName"] = "Room of Other";
        File.WriteAllText(Path.Combine(sessions, "other.json"), other.ToJsonString());
        Until(() => Rows().Length == 2, "two rows");

        UIServerItem[] rows = Rows();
        Assert.Equal(new[] { "Room of Captain Hook", "Room of Other" }, rows.Select(row => row.RoomText.text));
        Assert.Equal("Players in game: 1/100", rows[0].PlayersInRoomText.text);
        Assert.Equal("Players on boat: 2 or 3", rows[0].PlayersOnBoatText.text);
        Button back = GameObject.Find("Back").GetComponent<Button>();
        Assert.Same(rows[0].Button, back.navigation.selectOnDown);
        Assert.Same(back, rows[0].Button.navigation.selectOnUp);
        Assert.Same(rows[1].Button, rows[0].Button.navigation.selectOnDown);
        Assert.Same(rows[0].Button, rows[1].Button.navigation.selectOnUp);

        World.Type("click ServerItem(Clone)");
        Until(() => Local() && Local().BoatController, "joining the game");
        Assert.Equal("Game", Engine.ActiveScene);
    }

    // M7
    [Fact]
    public void AcceptedInviteJoinsTheGameOfTheHostNamedInItsSecretWithoutAList()
    {
        Peer("Captain Hook", Hosting);
        World.Start();
        World.SkipSplash();
        World.Type("invite Room of Captain Hook");
        Assert.True(GameObject.Find("LoadingScreen"));

        bool listed = false;
        Until(() => (listed |= Rows().Length > 0) || Local(), "joining by invite");
        Assert.False(listed);
        Assert.Equal("Game", Engine.ActiveScene);
    }

    // M8
    [Fact]
    public void CancelLoadingStopsTheNetworkAndOnTheJoinPanelRestartsTheClient()
    {
        Peer("Captain Hook", Hosting);
        World.Start();
        World.SkipSplash();
        World.Type("click Host Game", "click 2PlayerPerBoat");
        Assert.Equal("Cancel", EventSystem.current.currentSelectedGameObject.name);
        World.Type("click Cancel", "wait 0.5");
        Assert.Equal("2PlayerPerBoat", EventSystem.current.currentSelectedGameObject.name);
        Assert.False(GameObject.Find("LoadingScreen"));
        Assert.False(BoltNetwork.IsRunning);
        Assert.Equal("Menu", Engine.ActiveScene);

        World.Type("click Back", "click Join Game");
        Until(() => Rows().Length == 1, "the hosted game's row");
        World.Type("click ServerItem(Clone)");
        Assert.True(GameObject.Find("LoadingScreen"));
        World.Type("click Cancel");
        Assert.False(GameObject.Find("LoadingScreen"));
        Assert.Empty(Rows());
        Assert.True(BoltNetwork.IsRunning && !BoltNetwork.IsServer);

        // The list fills again, and the host no longer counts the cancelled join.
        Until(() => Rows().Length == 1 && Rows()[0].PlayersInRoomText.text == "Players in game: 1/100", "the list again");
        Assert.Equal("Menu", Engine.ActiveScene);

        // So it does after a cancelled invite join.
        World.Type("invite Room of Nobody", "click Cancel");
        Until(() => Rows().Length == 1, "the list after a cancelled invite");
    }

    // C1
    [Fact]
    public void HostSeatsJoinersByJoinCountShowsTheirNamesAndClearsTheBoatTheyFill()
    {
        World.Host(2);
        string invite = "invite Room of " + PlayerPrefs.GetString("username");
        Peer anne = Peer("Anne Bonny");
        Peer mary = Peer("Mary Read");
        Func<string, PlayerController> player = name => GameManager.Instance.GetPlayers().FirstOrDefault(p => p.state.username == name);

        anne.Type(invite);
        Until(() => player("Anne Bonny"), "Anne's name");
        Until(() => World.Feed().Contains("<#ff0000>Anne Bonny</color> joined!"), "Anne's join message");
        // The party keeps offering the host's room after a join.
        mary.Type("invite " + Discord.ActivityManager.Current.Secrets.Join);
        Until(() => player("Mary Read"), "Mary's name");

        Assert.Equal((0, 1), (player("Anne Bonny").state.boat, player("Anne Bonny").state.position));
        Assert.Equal((1, 0), (player("Mary Read").state.boat, player("Mary Read").state.position));
        // With Mary the players fill two boats' worth: boat 1's bots are gone, boat 2's stay.
        AIPlayerController[] bots = Resources.FindObjectsOfTypeAll<AIPlayerController>().Where(bot => bot).ToArray();
        Assert.DoesNotContain(bots, bot => bot.state.boat == 1);
        Assert.Equal(2, bots.Count(bot => bot.state.boat == 2));

        Assert.DoesNotContain("Player: Anne Bonny", Commands.Show());
        World.Type("press RightShoulder", "wait 0.1");
        Assert.Contains("Player: Anne Bonny", Commands.Show());
        World.Type("release RightShoulder");
        Assert.Equal((3, 50), (Discord.ActivityManager.Current.Party.Size.CurrentSize, Discord.ActivityManager.Current.Party.Size.MaxSize));

        // Anne leaves: her player goes, and the next joiner takes her seat, not Mary's.
        anne.Close();
        Until(() => !player("Anne Bonny"), "Anne's leaving");
        Peer("Calico Jack").Type(invite);
        Until(() => player("Calico Jack"), "Jack's name");
        Assert.Equal((0, 1), (player("Calico Jack").state.boat, player("Calico Jack").state.position));
    }

    // C2
    [Fact]
    public void ClientDrivesItsSeatAndSeesTheHostsSeatsAndChat()
    {
        Peer host = Peer("Captain Hook", Hosting);
        World.Start();
        BoatController boat = Invited("Captain Hook");
        Assert.Equal((int)BoatPositionEnum.Cannon, Local().state.position);

        // The client's cannon fires on the host, whose ball reaches the client.
        World.Type("trigger right 1");
        Play(0.6f);
        World.Type("trigger right 0");
        Until(() => Resources.FindObjectsOfTypeAll<CannonBall>().Any(ball => ball && ball.entity.IsAttached && ball.state.boatId == 0), "the client's cannonball");

        // The host aims the harpoon; at the sail it sets the sail, turns the mast
        // and the rudder and drops anchor; then it quick-chats.
        host.Type("press RightShoulder", "press DPadRight", "wait 0.1", "release DPadRight", "release RightShoulder",
            "stick left 1 0", "wait 1", "stick left 0 0",
            "press RightShoulder", "press DPadUp", "wait 0.1", "release DPadUp", "release RightShoulder",
            "press East", "wait 0.1", "release East",
            "trigger right 1", "wait 0.5", "trigger right 0",
            "stick right 1 0", "stick right 0.94 -0.34", "stick right 0.77 -0.64", "stick right 0.5 -0.87", "stick right 0 0",
            "trigger left 1", "trigger right 1", "wait 0.3", "trigger left 0", "trigger right 0",
            "press DPadUp", "wait 0.1", "release DPadUp", "wait 0.1", "press DPadRight", "wait 0.1", "release DPadRight");

        // The harpoon's pose comes across and is eased into: a frame closes part of the gap.
        Transform harpoon = boat.harpune.transform;
        Until(() => Quaternion.Angle(boat.state.HarpuneRotation, Quaternion.identity) > 80 && Quaternion.Angle(harpoon.localRotation, boat.state.HarpuneRotation) < 1, "the harpoon aimed");
        harpoon.localRotation = Quaternion.identity;
        World.Run(0.02f);
        Assert.InRange(Quaternion.Angle(harpoon.localRotation, boat.state.HarpuneRotation) / Quaternion.Angle(Quaternion.identity, boat.state.HarpuneRotation), 0.3f, 0.9f);

        Until(() => boat.sail.Sail.transform.localScale.x == 1, "the sail set");
        Until(() => boat.state.SailAngle > 10 && Quaternion.Angle(boat.sail.Mast.transform.localRotation, Quaternion.Euler(0, 90 + boat.state.SailAngle, 0)) < 0.1f, "the mast turned");
        // The rudder's angle arrives; the client's own SailController puts its rudder back each step (first commit).
        Until(() => boat.state.RudderAngle != 0 && boat.anchor.IsAnchored, "the rudder's angle and the anchor");
        Until(() => Commands.Show().Contains("Captain Hook:</color>"), "the host's quick chat");
    }

    // C3
    [Fact]
    public void RestartResetsTheClientTheHostDropsALeaverAndLosingTheHostEndsTheGame()
    {
        Peer host = Peer("Captain Hook", Hosting);
        World.Start();
        Invited("Captain Hook");

        // As after a lost round: spectating, the camera away, the game-over menu up.
        GameObject gameOver = GameObject.Find("Canvas").GetComponent<IngameMenuController>().GameOverMenu;
        Local().SpectateMode = true;
        GameObject.Find("Camera").transform.position = new Vector3(50, 60, 70);
        gameOver.SetActive(true);
        host.Type("press Select", "press Start", "wait 0.1", "release Start", "release Select");
        Until(() => !gameOver.activeSelf, "the restart");
        Assert.False(Local().SpectateMode);
        Assert.Equal(-1, GameManager.Instance.placing);
        Assert.Equal(new Vector3(0, 0, -13.2f), GameObject.Find("Camera").transform.position);

        // Leaving and joining again gives the first joiner's seat: the host dropped the leaver.
        World.Type("press Start", "release Start", "click Back To Menu");
        Assert.Equal("Menu", Engine.ActiveScene);
        Invited("Captain Hook");
        Assert.Equal((0, (int)BoatPositionEnum.Cannon), (Local().state.boat, Local().state.position));
        // Joined after warm-up ended, it shows no warm-up text.
        Assert.False(GameObject.Find("Canvas").GetComponent<IngameMenuController>().WarmUpUI.activeSelf);

        host.Close();
        Until(() => Engine.ActiveScene == "Menu" && !BoltNetwork.IsRunning, "the menu after the host left");
    }

    // G15 (the client's ping)
    [Fact]
    public void ClientStatsShowThePingToTheHost()
    {
        Peer("Captain Hook", Hosting);
        World.Start();
        Invited("Captain Hook");
        World.Type("press Start", "release Start", "click Stats");
        TMP_Text ping = GameObject.Find("Ping").GetComponent<TMP_Text>();
        Until(() => ping.text.StartsWith("Ping: ") && int.TryParse(ping.text.Substring(6), out int ms) && ms > 0, "a ping");
    }
}

/// <summary>
/// The other player: the built host in a child process with its own PlayerPrefs, fed typed input.
/// </summary>
sealed class Peer : IDisposable
{
    readonly Process process;

    public Peer(string prefs, string name, string sessions, string port)
    {
        File.WriteAllText(prefs, "username\t" + name + "\n");
        ProcessStartInfo start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        start.Environment["PLAYERPREFS_FILE"] = prefs;
        start.Environment["BOLT_SESSIONS_DIR"] = sessions;
        start.Environment["BOLT_PORT"] = port;
        process = Process.Start(start);
        // What it prints is read and dropped, so it never blocks on a full pipe.
        process.BeginOutputReadLine();
    }

    public void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            process.StandardInput.WriteLine(line);
        }
    }

    /// <summary>Ends the input: the host quits.</summary>
    public void Close()
    {
        process.StandardInput.Close();
    }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            process.Kill(true);
        }
        process.WaitForExit();
        process.Dispose();
    }
}
