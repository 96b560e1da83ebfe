/*
 * Builds the Menu and Game scenes by creating objects and components in code and wiring them
 * together. Register builds the shared prefabs, then hands BuildMenu and BuildGame to the engine,
 * which calls one of them when that scene loads. Each builder first makes its own EventSystem and
 * NetworkManager through Managers. The helpers Child, Ui, Text, Button, Mesh and Sphere each make
 * one object under a parent and return it for wiring. Creation order matters, because several
 * controllers reach their panels by child index, and objects meant to start hidden are passed
 * active false.
 */
using System.Collections.Generic;
using System.Reflection;
using Bolt;
using Michsky.UI.Zone;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The Menu and Game scenes, built in code in place of the engine's scene files (art is blank).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Builds the prefabs and registers both scenes with the engine; load "Menu" afterwards.
    /// </summary>
    public static void Register()
    {
        // Prefabs are built here, before either builder runs, because both builders read Prefabs
        // fields such as ServerItem and Shark.
        Prefabs.Build();
        Engine.RegisterScene("Menu", BuildMenu);
        Engine.RegisterScene("Game", BuildGame);
    }

    static void BuildMenu()
    {
        Managers();
        new GameObject("DiscordManager").AddComponent<DiscordManager>();
        new GameObject("InitializeManager").AddComponent<InitializeManager>();
        new GameObject("SteamTest").AddComponent<SteamTest>();

        // The menu's UI root has no parent, so Commands.Show prints its tree; the menu controllers
        // sit on this root.
        GameObject root = Ui("2D", null);
        MenuSceneBoltController bolt = root.AddComponent<MenuSceneBoltController>();
        MenuSceneController menu = root.AddComponent<MenuSceneController>();
        root.AddComponent<Quit>();
        // The username text starts empty, so Show leaves it out until a name is set.
        new GameObject("NameManager").AddComponent<NameManager>().NameDisplay = Text("Username", root.transform, "");

        // Active from the start, so the splash screen finds "Host Game"; Start shows it again anyway.
        GameObject main = Ui("MainPanel", root.transform);
        main.AddComponent<ContentSizeFitter>();
        main.AddComponent<ContentSizeFitterFix>();
        Text("Title", main.transform, "Main Menu");
        GameObject buttons = Ui("Buttons", main.transform);
        buttons.AddComponent<LayoutGroupPositionFix>();
        // The object name is what the host's click command finds, as in "click Host Game"; the two
        // labels are the English and pirate texts.
        Button("Host Game", buttons.transform, "Host Game", "Raise a Crew", menu.HostGameClicked);
        Button("Join Game", buttons.transform, "Join Game", "Join a Crew", menu.JoinGameClicked);
        Button("Settings", buttons.transform, "Settings", "Ship's Log", menu.SettingsClicked);
        Button("Debug Game", buttons.transform, "Practice", "Sail Alone", bolt.DebugGame);
        Button("Discord", buttons.transform, "Discord", "The Tavern", menu.DiscordClicked);
        Button("Steam", buttons.transform, "Steam", "The Harbour", menu.SteamClicked);
        Button("Quit", buttons.transform, "Quit", "Abandon Ship", menu.QuitGame);
        // Made hidden; holding Tab shows it and releasing hides it again, through the two events
        // below.
        GameObject hint = Text("ControlsHint", main.transform, "Gamepad: sticks paddle and aim, triggers dip and fire, right shoulder + button switches station", false).gameObject;
        HoldKeyEvent hold = main.AddComponent<HoldKeyEvent>();
        hold.hotkey = KeyCode.Tab;
        hold.holdAction = new UnityEvent();
        hold.releaseAction = new UnityEvent();
        hold.holdAction.AddListener(() => hint.SetActive(true));
        hold.releaseAction.AddListener(() => hint.SetActive(false));

        GameObject host = Ui("HostPanel", root.transform, false);
        Text("Title", host.transform, "Players per boat");
        // Each crew-size button has two listeners, run in the order they were added: HostGame with
        // that size first, then the loading screen.
        Button("2PlayerPerBoat", host.transform, "2 per boat", "2 hands on deck", () => bolt.HostGame(2)).onClick.AddListener(menu.ActivateLoadingScreen);
        Button("3PlayerPerBoat", host.transform, "3 per boat", "3 hands on deck", () => bolt.HostGame(3)).onClick.AddListener(menu.ActivateLoadingScreen);
        Button("4PlayerPerBoat", host.transform, "4 per boat", "4 hands on deck", () => bolt.HostGame(4)).onClick.AddListener(menu.ActivateLoadingScreen);
        Button("Back", host.transform, "Back", "Back to Port", menu.ReturnToMainMenu);

        // The join panel is also the server list: the rows follow its back button (child 0).
        GameObject join = Ui("JoinPanel", root.transform, false);
        // The menu's Bolt controller keeps this back button as well as the panel itself.
        bolt.JoinPanelBackButton = Button("Back", join.transform, "Back", "Back to Port", menu.ReturnToMainMenu);
        Text("Title", join.transform, "Open games");
        bolt.ServerList = join;
        bolt.ServerItem = Prefabs.ServerItem;

        GameObject settings = Ui("SettingsPanel", root.transform, false);
        Button("Pirate", settings.transform, "Pirate speak", "Pirate speak", () => menu.SwitchLanguage(true));
        Button("English", settings.transform, "English", "Landlubber speak", () => menu.SwitchLanguage(false));
        // NameManager.Instance is read when the button is clicked, not when the scene is built.
        Button("New Name", settings.transform, "New name", "New moniker", () => NameManager.Instance.SetRandomUsername());
        Button("Back", settings.transform, "Back", "Back to Port", menu.ReturnToMainMenu);

        // Shown while the network starts (LoadingOverlay); child 1 cancels.
        GameObject loading = Ui("LoadingScreen", root.transform, false);
        Text("Loading", loading.transform, "Loading...");
        Button("Cancel", loading.transform, "Cancel", "Belay That", menu.DeactivateLoadingScreen);
        // Hidden at first; it is child 2, after Loading and Cancel.
        Text("Joining", loading.transform, "Joining...", false);
        bolt.LoadingOverlay = loading;

        GameObject splash = Ui("SplashScreen", root.transform);
        Text("Title", splash.transform, "Ahoy!");
        // The Press any key text carries the Animator that the splash controller is given.
        splash.AddComponent<SplashScreenController>().textAnimation = Text("PressAnyKey", splash.transform, "Press any key").gameObject.AddComponent<Animator>();

        // The panels are handed over only after all of them are built.
        menu.MainPanel = main;
        menu.HostPanel = host;
        menu.JoinPanel = join;
        menu.SettingsPanel = settings;
        menu.SplashScreen = splash;
        // LoadingScreen is a non-public instance field, so it is set by reflection; if the field
        // is renamed, GetField returns null and building the menu throws.
        typeof(MenuSceneController).GetField("LoadingScreen", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(menu, loading);
    }

    static void BuildGame()
    {
        Managers();
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("SinglePlayerHandler").AddComponent<SinglePlayerHandler>();
        new GameObject("VibrationManager").AddComponent<VibrationManager>();

        GameObject rig = new GameObject("Camera");
        // The rig stands 13.2 back from the origin; its camera sits 12 above the rig and pitches
        // 35 degrees down.
        rig.transform.position = new Vector3(0, 0, -13.2f);
        GameObject view = Child("Main Camera", rig.transform, new Vector3(0, 12, 0));
        view.transform.localEulerAngles = new Vector3(35, 0, 0);
        view.AddComponent<Camera>();
        view.AddComponent<SmoothCamera>();

        GameObject canvas = Ui("Canvas", null);
        IngameMenuController ingame = canvas.AddComponent<IngameMenuController>();
        Ui("MessageList", canvas.transform);
        canvas.AddComponent<MessageSystem>();
        canvas.AddComponent<MessageUI>().MessageSystemItem = Prefabs.MessageSystemItem;
        GameUI hud = canvas.AddComponent<GameUI>();
        hud.ShipsAlive = Text("ShipsAlive", canvas.transform, "");
        hud.CrewMembers = Text("CrewMembers", canvas.transform, "");
        // Made here with the HUD and handed to WindHandler further down.
        Image windIndicator = Ui("WindIndicator", canvas.transform).AddComponent<Image>();

        PositionUI positions = canvas.AddComponent<PositionUI>();
        positions.positionUI = Ui("PositionUI", canvas.transform);
        positions.positionUIs = new List<GameObject>();
        // In station order (Cannon = 1 ... Sail = 4); each slot's child shows who sits there.
        foreach (string station in new[] { "Cannon (North/East)", "Harpoon (D-pad right)", "Paddles (South/West)", "Sail (D-pad up/down/left)" })
        {
            // Each slot is named by the label's first word, so "Cannon (North/East)" gives an
            // object named Cannon that shows the full label.
            TextMeshProUGUI slot = Text(station.Substring(0, station.IndexOf(' ')), positions.positionUI.transform, station);
            // The empty child that later shows who sits in the slot.
            Text("Player", slot.transform, "");
            positions.positionUIs.Add(slot.gameObject);
        }

        // Child 0 for clients, child 1 for the host (IngameMenuController.Start swaps them); shown
        // while MapState.WarmUp is set.
        GameObject warmUp = Ui("WarmUpUI", canvas.transform, false);
        Text("WaitingForHost", warmUp.transform, "Warm-up: waiting for the captain to start the battle");
        Text("HostHint", warmUp.transform, "Warm-up: press Select + Start to start the battle", false);
        ingame.WarmUpUI = warmUp;

        GameObject menu = Ui("IngameMenu", canvas.transform, false);
        Button("Close Menu", menu.transform, "Resume", "Back to the Helm", ingame.CloseIngameMenu);
        Button("Stats", menu.transform, "Statistics", "Ship's Log", ingame.ShowStatsMenu);
        Button("Back To Menu", menu.transform, "Back to menu", "Back to Port", ingame.BackToMenu);
        ingame.IngameMenu = menu;

        // Child 0 host only, child 1 clients only, child 3 the result.
        GameObject gameOver = Ui("GameOverMenu", canvas.transform, false);
        // HostOptions is child 0, WaitingForHost child 1, Back To Menu child 2 and Result child 3;
        // inserting a child before Result would shift its index.
        GameObject hostOptions = Ui("HostOptions", gameOver.transform);
        Button("Restart", hostOptions.transform, "Restart", "Another Round", ingame.RestartGame);
        Button("Warm-up", hostOptions.transform, "Warm-up", "Muster the Crew", ingame.TriggerWarmupMode);
        Text("WaitingForHost", gameOver.transform, "Waiting for the captain");
        Button("Back To Menu", gameOver.transform, "Back to menu", "Back to Port", ingame.BackToMenu);
        Text("Result", gameOver.transform, "The Game is Over");
        ingame.GameOverMenu = gameOver;

        GameObject stats = Ui("StatisticsUI", canvas.transform, false);
        Statistics statistics = stats.AddComponent<Statistics>();
        statistics.FPS = Text("FPS", stats.transform, "FPS:");
        statistics.Ping = Text("Ping", stats.transform, "Ping:");
        ingame.StatisticsUI = stats;

        // On-screen controls, in screen pixels; the host presses them with down/up.
        canvas.AddComponent<MobileControls>();
        GameObject triggers = Ui("TriggerButtons", canvas.transform);
        Ui("LeftTrigger", triggers.transform).AddComponent<Image>();
        Ui("RightTrigger", triggers.transform).AddComponent<Image>();
        Stick(canvas.transform, "LeftJoystick", "left", new Vector3(200, 200, 0));
        // The sticks sit at x 200 and x 1720, both 200 up; the side word tells each JoyStick which
        // stick it is.
        Stick(canvas.transform, "RightJoystick", "right", new Vector3(1720, 200, 0));

        GameObject water = new GameObject("Water");
        water.tag = "Water";
        // Scaled 20 times on x and z. The SolidWater child inherits this scale, so the physics
        // step treats its collider as a disc of radius 10 × 20 = 200 at height 0.6479483.
        water.transform.localScale = new Vector3(20, 1, 20);
        water.AddComponent<BoltEntity>();
        // This one MapState is shared: the warm-up UI, the wind randomizer and the death zones all
        // get it.
        MapState map = water.AddComponent<MapState>();
        map.WarmUpUI = warmUp;
        water.AddComponent<AudioSource>();
        Mesh(water);
        water.AddComponent<WaterStartup>();
        // The solid water the boats rest on, at the height src levels them to (HarpoonProjectile); it
        // scales with Water, so its edge is the sea's radius.
        Child("SolidWater", water.transform, new Vector3(0, 0.6479483f, 0)).AddComponent<MeshCollider>();

        // The surface as the top of a very large sphere (trigger colliders are spheres), apart from
        // the scaled water plane.
        GameObject surface = new GameObject("WaterCollider");
        surface.tag = "WaterCollider";
        // The sphere's centre is a million units down and its radius is a million, so its top lies
        // at y = -1000000 + 1000000 = 0.
        surface.layer = 9;
        surface.transform.position = new Vector3(0, -1000000, 0);
        Sphere(surface, 1000000, true);

        GameObject wind = new GameObject("Wind");
        WindHandler handler = wind.AddComponent<WindHandler>();
        handler.WindIndicatorUI = windIndicator;
        // Blank materials, one for each wind state.
        handler.normalWindMaterial = new Material();
        handler.boostWindMaterial = new Material();
        wind.AddComponent<WindRandomizer>().MapState = map;

        DeathZoneManager deathZones = new GameObject("DeathZoneManager").AddComponent<DeathZoneManager>();
        deathZones.DeathZonePrefabShark = Prefabs.Shark;
        deathZones.DeathZonePrefabWhirlpool = Prefabs.Whirlpool;
        deathZones.MapState = map;

        ObjectPool pool = new GameObject("ObjectPool").AddComponent<ObjectPool>();
        pool.ObjectsToPool = new List<GameObject> { Prefabs.MuzzleFire, Prefabs.CannonTrain, Prefabs.WaterSplash };
        // Paired by index with ObjectsToPool: 100 muzzle fires, 3000 cannon trains and 50
        // splashes. Both lists must keep the same order and length.
        pool.AmountsToPool = new List<int> { 100, 3000, 50 };

        new GameObject("Ocean").AddComponent<OceanController>().oceanTilePrefab = Prefabs.OceanTile;

        // With no parent, the local position is the world position.
        GameObject island = Child("Island", null, new Vector3(40, 0, 60));
        island.tag = "Environment";
        Mesh(island);
        // A solid sphere of radius 8 stands for the island.
        Sphere(island, 8, false);
        island.AddComponent<DropEnvironment>();

        GameObject barrel = Child("Barrel", null, new Vector3(-20, 0.2f, 30));
        barrel.tag = "Floatable";
        Mesh(barrel);
        // A solid sphere of radius 1, a little above the water level, tagged Floatable.
        Sphere(barrel, 1, false);
        barrel.AddComponent<FloatingObject>();
    }

    // Each scene's own EventSystem and NetworkManager.
    static void Managers()
    {
        // Both builders call this first, so each scene has its own event system and network
        // manager.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("NetworkManager").AddComponent<NetworkManager>();
    }

    static void Stick(Transform canvas, string name, string side, Vector3 position)
    {
        GameObject stick = Ui(name, canvas);
        stick.transform.localPosition = position;
        stick.AddComponent<Image>();
        Ui(name + "Handle", stick.transform).AddComponent<Image>();
        // The handle is a child named after its stick, such as LeftJoystickHandle.
        stick.AddComponent<JoyStick>().joystickPosition = side;
    }

    internal static GameObject Child(string name, Transform parent, Vector3 position = default)
    {
        GameObject go = new GameObject(name);
        // SetParent with false keeps the object's local values, which are then set directly; a
        // null parent leaves the object at the root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    internal static GameObject Ui(string name, Transform parent, bool active = true)
    {
        // Created with a RectTransform so it lays out as UI; active false makes a panel hidden
        // from the start.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    internal static TextMeshProUGUI Text(string name, Transform parent, string text, bool active = true)
    {
        TextMeshProUGUI label = Ui(name, parent, active).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A button with an English label (UIButton switches it to pirate speak and back).
    /// </summary>
    internal static Button Button(string name, Transform parent, string english, string pirate, UnityAction onClick)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // UIButton keeps both texts and the child Text, which starts in English.
        UIButton labels = go.AddComponent<UIButton>();
        labels.EnglishLanguage = english;
        labels.PirateLanguage = pirate;
        labels.Text = Text("Text", go.transform, english);
        // A null action leaves the button with no listener.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    internal static MeshRenderer Mesh(GameObject go)
    {
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        // Each renderer gets its own blank material, so no material is shared between objects.
        renderer.sharedMaterial = new Material();
        return renderer;
    }

    internal static SphereCollider Sphere(GameObject go, float radius, bool trigger)
    {
        SphereCollider collider = go.AddComponent<SphereCollider>();
        collider.radius = radius;
        collider.isTrigger = trigger;
        return collider;
    }

    internal static void Audio(GameObject go, int count)
    {
        // Adds count AudioSources to one object; a count of zero or less adds none.
        for (int i = 0; i < count; i++)
        {
            go.AddComponent<AudioSource>();
        }
    }
}
