/*
 * Drives the menu scene through the World helper and checks the result. Each test starts it, may
 * advance time, and types scripted lines such as "click Host Game" or "key Escape up". The
 * assertions read the selection, the active panels, the stored PlayerPrefs, labels, the scene and
 * presence state. Small helpers read the EventSystem selection, find hidden objects through
 * Resources, read TMP labels by object name, and capture Console output. Tests that change
 * process-wide state (environment variables, the Console writer, quit handlers, the Bolt session)
 * restore it in finally blocks, so later tests start from the same settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Bolt;
using Michsky.UI.Zone;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Returns null when nothing is selected; the ternary relies on UnityEngine.Object's implicit
    /// bool conversion rather than a plain null check.
    /// </summary>
    static string Selected()
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        return selected ? selected.name : null;
    }

    // Finds an object by name, hidden ones too.
    static GameObject Any(string name)
    {
        // First throws when no Transform has that name; unlike GameObject.Find,
        // FindObjectsOfTypeAll also returns inactive objects.
        return Resources.FindObjectsOfTypeAll<Transform>().First(t => t.name == name).gameObject;
    }

    static string Label(string name)
    {
        // GameObject.Find only sees active objects, so the label must be showing; a missing object
        // or text component throws rather than failing an assertion.
        return GameObject.Find(name).GetComponent<TMP_Text>().text;
    }

    // Runs the action with Console output captured.
    static string Output(Action action)
    {
        // The previous writer is kept and restored in finally, so a throwing action cannot leave
        // Console redirected for later tests.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    // M1
    [Fact]
    public void SplashAnimatesAfterTwoSecondsAndGoesOnAnyKeySelectingHostGame()
    {
        World.Start();
        Animator text = GameObject.Find("PressAnyKey").GetComponent<Animator>();
        Assert.True(GameObject.Find("SplashScreen"));
        Assert.Null(Selected());

        // The animation is due at two seconds: at 1.9 s nothing has played, and after another 0.2
        // s (2.1 s in all) the SplashScreenText state has.
        World.Run(1.9f);
        Assert.Null(text.PlayedState);
        World.Run(0.2f);
        Assert.Equal("SplashScreenText", text.PlayedState);

        // Any key closes the splash and hands the selection to the first main-menu item.
        World.Type("key Space");
        Assert.False(GameObject.Find("SplashScreen"));
        Assert.Equal("Host Game", Selected());
    }

    // M2
    [Fact]
    public void FirstStartStoresARandomNameThatIsKeptAndRenewedOnRequest()
    {
        World.Start();
        NameManager names = NameManager.Instance;
        // The pattern accepts one title, a space, then a colour followed directly by a side name
        // with no separator between them.
        Regex shape = new Regex("^(" + string.Join("|", names.Titles) + ") (" + string.Join("|", names.Colors) + ")(" + string.Join("|", names.SideNames) + ")$");
        string stored = PlayerPrefs.GetString("username");
        Assert.Matches(shape, stored);
        Assert.Equal(stored, Label("Username"));

        // The next start keeps it.
        Engine.LoadScene("Menu");
        // Reloading the menu and running one short frame repeats the start-up code, which must
        // reuse the stored name instead of drawing a new one.
        World.Run(0.02f);
        Assert.Equal(stored, PlayerPrefs.GetString("username"));
        Assert.Equal(stored, Label("Username"));

        // "New Name" draws again (ten draws of 720 names cannot all repeat the first).
        World.SkipSplash();
        World.Type("click Settings");
        List<string> drawn = new List<string>();
        // Every draw must match the shape and update the stored preference and the visible label
        // together.
        for (int i = 0; i < 10; i++)
        {
            World.Type("click New Name");
            drawn.Add(PlayerPrefs.GetString("username"));
            Assert.Matches(shape, drawn[i]);
            Assert.Equal(drawn[i], Label("Username"));
        }
        // Passes if at least one of the ten draws differs from the first name, so repeats among
        // the draws are allowed.
        Assert.Contains(drawn, name => name != stored);
    }

    // M3
    [Fact]
    public void LanguageSwitchRelabelsEveryButtonOnHiddenPanelsToo()
    {
        World.Start();
        World.SkipSplash();
        World.Type("click Settings", "click Pirate");
        // Collected after the switch and including inactive buttons; the next line proves at least
        // one is hidden, so relabelling only visible buttons would fail.
        UIButton[] buttons = Resources.FindObjectsOfTypeAll<UIButton>();
        Assert.Contains(buttons, b => !b.gameObject.activeInHierarchy);
        Assert.All(buttons, b => Assert.Equal(b.PirateLanguage, b.Text.text));
        Assert.Equal("2 hands on deck", Any("2PlayerPerBoat").GetComponent<UIButton>().Text.text);

        World.Type("click English");
        // Switching back must restore every English text, hidden buttons included.
        Assert.All(buttons, b => Assert.Equal(b.EnglishLanguage, b.Text.text));
    }

    // M4
    [Fact]
    public void PanelsOpenOnTheirFirstItemAndBackReselectsTheMainItem()
    {
        World.Start();
        World.SkipSplash();
        // Each tuple names a main item, the panel it opens and the item selected on opening; Back
        // must close that panel, show MainPanel and reselect the same main item.
        foreach ((string item, string panel, string first) in new[] { ("Host Game", "HostPanel", "2PlayerPerBoat"), ("Join Game", "JoinPanel", "Back"), ("Settings", "SettingsPanel", "Pirate") })
        {
            World.Type("click " + item);
            Assert.True(GameObject.Find(panel));
            Assert.False(GameObject.Find("MainPanel"));
            Assert.Equal(first, Selected());

            World.Type("click Back");
            Assert.False(GameObject.Find(panel));
            Assert.True(GameObject.Find("MainPanel"));
            Assert.Equal(item, Selected());
        }

        // A click on nothing clears the selection; the menu takes the last item back.
        World.Type("click");
        // Settings was the last item the loop reselected, so it is the one restored after the
        // empty click.
        Assert.Equal("Settings", Selected());
    }

    // M5
    [Fact]
    public void HostingStoresPerBoatShowsLoadingAndOpensRoomInGame()
    {
        // Sessions go to a new temp folder named with a Guid, so only the file this run writes is
        // searched; the previous value is put back afterwards.
        string before = Environment.GetEnvironmentVariable("BOLT_SESSIONS_DIR");
        string sessions = Path.Combine(Path.GetTempPath(), "sessions-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("BOLT_SESSIONS_DIR", sessions);
        try
        {
            World.Start();
            World.SkipSplash();
            World.Type("click Host Game");
            // Choosing four per boat must store the count, show the loading screen and start a
            // multiplayer server at once, before any time passes.
            Commands.Apply("click 4PlayerPerBoat");
            Assert.Equal(4, PlayerPrefs.GetInt("PlayersOnBoat"));
            Assert.True(GameObject.Find("LoadingScreen"));
            Assert.True(BoltNetwork.IsServer && !BoltNetwork.IsSinglePlayer);

            // Half a second is enough for the scene to switch to Game and for a session file
            // naming the room to appear.
            World.Run(0.5f);
            Assert.Equal("Game", Engine.ActiveScene);
            string room = "Room of " + PlayerPrefs.GetString("username");
            Assert.Contains(Directory.GetFiles(sessions, "*.json"), file => File.ReadAllText(file).Contains(room));
        }
        finally
        {
            // Shutdown, the variable restore and the recursive delete run even when an assertion
            // fails; the delete is guarded because the folder may never have been made.
            BoltNetwork.Shutdown();
            Environment.SetEnvironmentVariable("BOLT_SESSIONS_DIR", before);
            if (Directory.Exists(sessions))
            {
                Directory.Delete(sessions, true);
            }
        }
    }

    // M9
    [Fact]
    public void DebugGameStartsASinglePlayerRound()
    {
        World.Start();
        World.SkipSplash();
        // The typed commands run in order, so the wait advances time after the click.
        World.Type("click Debug Game", "wait 0.5");
        Assert.Equal("Game", Engine.ActiveScene);
        Assert.True(BoltNetwork.IsSinglePlayer);
    }

    // M10
    [Fact]
    public void QuitButtonAndEscapeQuitAndDiscordOpensTheInvite()
    {
        World.Start();
        World.SkipSplash();
        // Quits are counted through Application.quitting; the handler is removed in finally.
        int quits = 0;
        Action counted = () => quits++;
        Application.quitting += counted;
        try
        {
            World.Type("click Quit");
            Assert.Equal(1, quits);
            // A full press and release of Escape must raise exactly one more quit.
            World.Type("key Escape", "key Escape up");
            Assert.Equal(2, quits);
        }
        finally
        {
            Application.quitting -= counted;
        }
        // The Discord button is checked only for printing an invite to the console.
        Assert.Contains("https://discord.gg/", Output(() => World.Type("click Discord")));
    }

    // M11
    [Fact]
    public void DiscordPresenceFollowsMenuHostingWarmUpEndAndWarmUpMode()
    {
        World.Start();
        // Presence is already set while the splash is still showing.
        Assert.Equal("In Menu", Discord.ActivityManager.Current.State);

        World.SkipSplash();
        // Hosting with three per boat must still report a party maximum of 75.
        World.Type("click Host Game", "click 3PlayerPerBoat", "wait 0.5");
        Discord.Activity party = Discord.ActivityManager.Current;
        Assert.Equal("Warm-up Phase", party.State);
        Assert.Equal(75, party.Party.Size.MaxSize);
        // The join secret is the room name, built from the stored username as in the hosting test.
        Assert.Equal("Room of " + PlayerPrefs.GetString("username"), party.Secrets.Join);

        // The host's Select + Start ends warm-up: the party no longer offers a join.
        World.EndWarmUp();
        Assert.False(GameManager.Instance.IsWarmUpPhase);
        Assert.Equal("Currently Playing.", Discord.ActivityManager.Current.State);
        Assert.Null(Discord.ActivityManager.Current.Secrets.Join);

        // The Warm-up button of the game-over menu opens it again.
        Any("GameOverMenu").SetActive(true);
        // The game-over menu is activated directly, so its Warm-up button can be clicked without
        // playing a round to its end.
        World.Type("click Warm-up");
        Assert.Equal("Warm-up Phase", Discord.ActivityManager.Current.State);
        Assert.Equal(75, Discord.ActivityManager.Current.Party.Size.MaxSize);
        Assert.Equal("Room of " + PlayerPrefs.GetString("username"), Discord.ActivityManager.Current.Secrets.Join);

        World.Type("click Back To Menu");
        Assert.Equal("In Menu", Discord.ActivityManager.Current.State);
    }

    // M12
    [Fact]
    public void SteamTestLogsThePersonaNameAtStart()
    {
        string before = Environment.GetEnvironmentVariable("STEAM_PERSONA_NAME");
        Environment.SetEnvironmentVariable("STEAM_PERSONA_NAME", "Persona Of The Test");
        try
        {
            // The output is split on newlines and Contains compares whole elements, so the persona
            // name must be printed as a line of its own.
            Assert.Contains("Persona Of The Test", Output(World.Start).Split(Environment.NewLine));
        }
        finally
        {
            Environment.SetEnvironmentVariable("STEAM_PERSONA_NAME", before);
        }
    }

    // X4
    [Fact]
    public void HoldingTabShowsTheControlsHintAndAnyFrameUpHidesIt()
    {
        World.Start();
        World.SkipSplash();
        GameObject hint = Any("ControlsHint");
        Assert.False(hint.activeSelf);

        // Tab is held for 0.2 s before the hint is checked.
        World.Type("key Tab", "wait 0.2");
        Assert.True(hint.activeSelf);
        World.Type("key Tab up");
        Assert.False(hint.activeSelf);

        // releaseAction runs on every frame the key is up, not only when it is let go.
        hint.SetActive(true);
        // The hint is activated by hand while Tab is not held, and one 0.02 s step must hide it
        // again.
        World.Run(0.02f);
        Assert.False(hint.activeSelf);
    }

    /// <summary>
    /// Counts OnEnable calls, so the test can see whether Buttons is disabled and enabled again.
    /// </summary>
    class EnableCounter : MonoBehaviour
    {
        public int Count;

        void OnEnable()
        {
            Count++;
        }
    }

    // X5
    [Fact]
    public void LayoutFixesRefreshOnceThenRemoveThemselves()
    {
        World.Start();
        GameObject main = GameObject.Find("MainPanel");
        GameObject buttons = GameObject.Find("Buttons");
        Assert.True(main.GetComponent<ContentSizeFitterFix>());
        Assert.True(buttons.GetComponent<LayoutGroupPositionFix>());
        // AddComponent on an active object calls OnEnable at once, hence the count of 1.
        EnableCounter enables = buttons.AddComponent<EnableCounter>();
        Assert.Equal(1, enables.Count);

        World.Run(0.02f);
        // One frame later the position fix has turned Buttons off and on, raising the count to 2.
        Assert.Equal(2, enables.Count);
        // After a further 0.1 s both fixes are gone, the fitter is left enabled, Buttons stays
        // active and no further re-enable has happened.
        World.Run(0.1f);
        Assert.False(main.GetComponent<ContentSizeFitterFix>());
        Assert.False(buttons.GetComponent<LayoutGroupPositionFix>());
        Assert.True(main.GetComponent<ContentSizeFitter>().enabled);
        Assert.True(buttons.activeSelf);
        Assert.Equal(2, enables.Count);
    }
}
