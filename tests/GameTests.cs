/*
 * Drives whole hosted rounds under xUnit: each test first calls World.Host with a crew size (G1's
 * Host(4) expects four bots on every other boat), advances simulated time with World.Run or
 * World.RunUntil, and feeds scripted input lines through World.Type. It then checks scene objects
 * found by name or tag, and the state held by GameManager.Instance and the water's MapState. The
 * helpers below look their objects up again on every call, because warm-up's end and a restart
 * replace the boats, so a reference kept across them goes stale (G11, G14). Shared statics such as
 * WindRandomizer.Instance and Gamepad.current are changed directly, and G19 resets the latter in a
 * finally block.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The host's round, driven by the host's typed input.
public class GameTests
{
    static MapState Map => GameObject.Find("Water").GetComponent<MapState>();
    static PlayerController Me => GameManager.Instance.LocalPlayer;
    static GameObject Canvas => GameObject.Find("Canvas");
    /// <summary>
    /// Gives null once the boat has left the match, as G13 checks with Assert.Null after the host's
    /// boat falls.
    /// </summary>
    static BoatController Boat(int id) => GameManager.Instance.GetBoatById(id);
    static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;

    // Boats below -5 count as sunk on the next step.
    static void Sink(IEnumerable<int> ids)
    {
        // All boats are moved first and then removed together in one run; 0.04 s is two frames at
        // the 50 FPS that G15 reads off the HUD.
        foreach (int id in ids.ToList())
        {
            Boat(id).transform.position = new Vector3(0, -6, 0);
        }
        World.Run(0.04f);
    }

    // G1
    [Fact]
    public void HostingBuildsTwentyFiveBoatsOnACircleWithBotsInWarmUp()
    {
        // Boat id sits at 14·id degrees on a circle of radius 160, so boat 1 is at about (155.25,
        // y, 38.71) and boat 24 at 336°, which leaves a 24° gap before boat 0.
        World.Host(4);
        Assert.Equal(25, GameManager.Instance.Boats.Count);
        for (int id = 0; id < 25; id++)
        {
            BoatController boat = Boat(id);
            Vector3 position = boat.transform.position;
            float angle = 14 * id * Mathf.PI / 180;
            // Set down at 0.8, it has settled on the water.
            Assert.True((position - new Vector3(Mathf.Cos(angle) * 160, 0.6479483f, Mathf.Sin(angle) * 160)).magnitude < 0.01f, "boat " + id + " at " + position);
            // A dot product above 0.999 allows at most about 2.6° between the boat's heading and
            // the way to the centre.
            Assert.True(Vector3.Dot(boat.transform.forward, -new Vector3(position.x, 0, position.z).normalized) > 0.999f, "boat " + id + " faces the centre");
            // Textures repeat every 4 ids and flag colours every 6, so boat 7 gets textures[3] and
            // flagColors[1].
            Skins skins = boat.GetComponent<Skins>();
            Assert.Same(skins.sailTextures[id % 4], boat.sail.Sail.GetComponent<MeshRenderer>().material.GetTexture("_BaseMap"));
            Assert.Same(skins.shipTextures[id % 4], boat.ShipMesh.material.GetTexture("_BaseMap"));
            Assert.Equal(skins.flagColors[id % 6], boat.sail.Mast.transform.GetChild(0).GetComponent<MeshRenderer>().material.GetColor("_BaseColor"));
        }
        Assert.Equal((0, 0), (Me.state.boat, Me.state.position));
        Assert.Same(Boat(0), Me.BoatController);
        Assert.Same(Me, GameObject.Find("Main Camera").GetComponent<SmoothCamera>().Target);
        // Assert.Equal on sequences also checks order, so each bot boat's bots must come back
        // holding seats 3, 1, 2, 4 in that order, which leaves seat 0 free on those boats.
        AIPlayerController[] bots = Resources.FindObjectsOfTypeAll<AIPlayerController>();
        Assert.Equal(24 * 4, bots.Length);
        for (int id = 1; id < 25; id++)
        {
            Assert.Equal(new[] { 3, 1, 2, 4 }, bots.Where(b => b.state.boat == id).Select(b => b.state.position));
        }
        Assert.True(Map.state.WarmUp);
        Assert.True(GameManager.Instance.IsWarmUpPhase);
        Assert.Equal(200, Map.state.Radius);
    }

    // G2
    [Fact]
    public void RightShoulderShowsSeatsAndAFreeSeatIsTakenAtOnce()
    {
        World.Host(2);
        GameObject panel = Canvas.GetComponent<PositionUI>().positionUI;
        Assert.False(panel.activeSelf);
        // North chooses the seat only while RightShoulder holds the panel open, and the wait gives
        // the game frames to act on the input.
        World.Type("press RightShoulder", "press North", "wait 0.1");
        Assert.True(panel.activeSelf);
        Assert.Equal((int)BoatPositionEnum.Cannon, Me.state.position);
        // The feed line names the old seat by its number (0) and the new seat by its name.
        Assert.Contains(World.Feed(), line => line.Contains(Me.state.username) && line.EndsWith(" changed from 0 to Cannon"));
        TMP_Text cannon = panel.transform.GetChild(0).GetComponent<TMP_Text>();
        Assert.Equal(Me.state.username, cannon.transform.GetChild(0).GetComponent<TMP_Text>().text);
        // Color32 (0, 255, 0, 255) converts to exactly (0, 1, 0, 1), since 255 / 255f is 1.
        Assert.Equal((Color)new Color32(0, 255, 0, 255), cannon.color);
        World.Type("release North", "release RightShoulder", "wait 0.1");
        Assert.False(panel.activeSelf);
    }

    // G9
    [Fact]
    public void TwoDPadPressesShowAQuickChatPhraseForFiveSeconds()
    {
        World.Host(2);
        string name = Me.state.username;
        // Right then Down chooses the phrase; with the 0.1 s wait, the checks below still see it
        // at 4.6 s and no longer at 5.2 s, which brackets its five seconds.
        World.Type("press DPadRight", "release DPadRight", "press DPadDown", "wait 0.1", "release DPadDown");
        string line = World.Feed().Last();
        Assert.Equal("<#ff0000>" + name + ":</color><#000000>Bring a Spring Upon ‘er</color>", line);
        // The second press, still held after the phrase went, starts no new one.
        World.Type("press DPadUp", "release DPadUp");
        Assert.Equal(line, World.Feed().Last());
        World.Run(4.5f);
        Assert.Contains(line, World.Feed());
        World.Run(0.6f);
        Assert.DoesNotContain(line, World.Feed());
    }

    // G10
    [Fact]
    public void WindDriftsAndTheIndicatorTurnsScalesAndGoesYellowInBoostWind()
    {
        World.Host(2);
        WindHandler wind = GameObject.Find("Wind").GetComponent<WindHandler>();
        List<float> angles = new List<float>();
        // Fifty steps of 0.02 s make one second; no step may turn the wind by more than 0.5°, yet
        // the angle must have moved by the end.
        for (int i = 0; i < 50; i++)
        {
            World.Run(0.02f);
            angles.Add(Map.state.AngleDegrees);
            Assert.InRange(Map.state.Strength, 1.5f, 3.3f);
        }
        Assert.True(angles.Zip(angles.Skip(1), (a, b) => Mathf.Abs(a - b)).Max() <= 0.5f);
        Assert.NotEqual(angles.First(), angles.Last());
        Assert.Equal(Map.state.AngleDegrees, wind.Direction.AngleDegrees);

        // At the top of its swing (about 4.7 s in) the wind is strongest: boost wind.
        WindRandomizer.Instance.StrengthTime = 1.5f * Mathf.PI;
        World.Run(0.02f);
        // Precision 2 rounds both sides to two decimals, so the strength must be within about
        // 0.005 of 3.3.
        Assert.Equal(3.3f, wind.Strength, 2);
        Transform indicator = wind.WindIndicatorUI.transform;
        Assert.Equal(Color.yellow, wind.WindIndicatorUI.color);
        // At strength 3.3 the indicator's x scale is 0.66.
        Assert.Equal(wind.Strength * 0.2f, indicator.localScale.x, 4);
        float expected = -wind.Direction.AngleDegrees - 20 + Boat(0).transform.eulerAngles.y;
        // The modulo folds the difference into -180..180 so that a wrap counts as equal: 359.9
        // gives (359.9 + 540) % 360 - 180 = -0.1, and -359.9 gives 0.1, with the +540 keeping C#'s
        // signed % from going negative.
        Assert.Equal(0, ((expected - indicator.eulerAngles.z) % 360 + 540) % 360 - 180, 2);

        // Half a swing later (about 9.4 s on) the wind is at its weakest.
        WindRandomizer.Instance.StrengthTime += 3 * Mathf.PI;
        World.Run(0.02f);
        Assert.Equal(1.5f, wind.Strength, 2);
        Assert.Equal(Color.white, wind.WindIndicatorUI.color);
    }

    // G11
    [Fact]
    public void SelectAndStartEndWarmUpAndTheSeaShrinksDownToTwenty()
    {
        World.Host(2);
        BoatController before = Boat(0);
        GameObject warmUp = Canvas.GetComponent<IngameMenuController>().WarmUpUI;
        Assert.True(warmUp.activeSelf);
        // Warm-up's end replaces the boats, so the old controller reads as destroyed and Boat(0)
        // is a new one, again owned by the host.
        World.EndWarmUp();
        Assert.False(warmUp.activeSelf);
        Assert.False(Map.state.WarmUp);
        Assert.False(GameManager.Instance.IsWarmUpPhase);
        Assert.False(before);
        Assert.Same(Boat(0), Me.BoatController);

        // The sea and its red zone shrink 1.3 a second, and stop once below 20.
        float radius = Map.state.Radius;
        // At 1.3 a second, 2 s takes 2.6 off the radius; the red zone stays 80 inside the edge,
        // and the water's scale is a tenth of the radius (20 at 200).
        World.Run(2);
        Assert.Equal(radius - 2.6f, Map.state.Radius, 1);
        Assert.Equal(Map.state.Radius - 80, Map.RedZoneRadius, 3);
        Assert.Equal(Map.state.Radius / 10, Map.transform.localScale.x, 3);
        // From 20.1, steps of 0.026 give 20.074, 20.048, 20.022 and then 19.996, where shrinking
        // stops, inside 19.97..20; the red zone then reads 0, not a negative radius.
        Map.state.Radius = 20.1f;
        World.Run(1);
        Assert.InRange(Map.state.Radius, 19.97f, 20f);
        Assert.Equal(0, Map.RedZoneRadius);
    }

    // G12
    [Fact]
    public void AfterWarmUpSharksAndWhirlpoolsSpawnChaseGrowAndSinkBoats()
    {
        World.Host(2);
        World.Run(0.5f);
        Assert.Empty(Resources.FindObjectsOfTypeAll<DeathZone>());
        World.EndWarmUp();
        World.Run(1);
        DeathZone[] zones = Resources.FindObjectsOfTypeAll<DeathZone>();
        Assert.InRange(zones.Length, 5, 50);
        Assert.All(zones, zone => Assert.True(zone.transform.position.magnitude < 122));

        // A shark heads for the nearest boat.
        DeathZoneManager manager = GameObject.Find("DeathZoneManager").GetComponent<DeathZoneManager>();
        // The shark starts 4% further out than boat 3, about 6.4 beyond a boat 160 out; after a
        // second it has moved about one unit and faces the boat within about 8°.
        Vector3 start = Boat(3).transform.position * 1.04f;
        Shark shark = manager.CreateDeathZone(DeathZoneType.Shark, start).GetComponent<Shark>();
        World.Run(1);
        Assert.Same(Boat(3), shark.Target);
        Assert.Equal(1, (shark.transform.position - start).magnitude, 1);
        Assert.True(Vector3.Dot(shark.transform.forward, (Boat(3).transform.position - shark.transform.position).normalized) > 0.99f);
        // A second on, it turns to a boat that has come nearer.
        Boat(4).transform.position = shark.transform.position - shark.transform.forward * 3;
        World.Run(0.1f);
        Assert.Same(Boat(4), shark.Target);
        shark.ThisDeathZone.Remove();

        // A whirlpool grows to size 3, then shrinks and goes at 0.
        Whirlpool pool = manager.CreateDeathZone(DeathZoneType.Whirlpool, Vector3.zero).GetComponent<Whirlpool>();
        // After one second the size is about 0.2, and the scale is eight times that, about 1.6.
        World.Run(1);
        Assert.Equal(0.2f, pool.state.size, 1);
        Assert.Equal(pool.state.size * 8, pool.transform.localScale.x, 3);
        // Set just under 3, the pool reaches its top within half a second and stops growing; set
        // to 0.05 below, it shrinks to 0 within half a second and is destroyed.
        pool.state.size = 2.95f;
        World.Run(0.5f);
        Assert.False(pool.IsGrowing);
        Assert.InRange(pool.state.size, 2.8f, 3.05f);
        pool.state.size = 0.05f;
        World.Run(0.5f);
        Assert.False(pool);

        // A boat in a whirlpool's funnel (a tenth of its pull radius) sinks.
        Vector3 boat = Boat(5).transform.position;
        // The pool is half a unit from boat 5 and has size 2; one 0.04 s run sinks the boat and
        // drops it from Boats, leaving 24 of 25.
        pool = manager.CreateDeathZone(DeathZoneType.Whirlpool, boat + new Vector3(0.5f, 0, 0)).GetComponent<Whirlpool>();
        pool.state.size = 2;
        World.Run(0.04f);
        Assert.True(!Boat(5) && !GameManager.Instance.Boats.ContainsKey(5));
        Assert.Equal("Ships Alive: 24 / 25", Text("ShipsAlive"));

        // A shark just inside a boat rams it out past the edge: it falls and leaves the match. (The host's
        // boat, as no bot turns it, keeps the headway that the ram gives it.)
        BoatController rammed = Boat(0);
        // At 0.985 of the boat's position, the shark starts about 2.4 units inside a boat 160 out;
        // 3 s later both shark and boat are gone, and 23 boats remain.
        Shark ram = manager.CreateDeathZone(DeathZoneType.Shark, rammed.transform.position * 0.985f).GetComponent<Shark>();
        World.Run(3);
        Assert.True(!ram && !rammed && !GameManager.Instance.Boats.ContainsKey(0));
        Assert.Equal("Ships Alive: 23 / 25", Text("ShipsAlive"));

        // At radius 40 or less only one zone may be active: no more spawn.
        zones = Resources.FindObjectsOfTypeAll<DeathZone>();
        // Zones are compared by reference, so any zone missing from the earlier snapshot would be
        // a new spawn.
        Map.state.Radius = 30;
        World.Run(0.5f);
        Assert.Empty(Resources.FindObjectsOfTypeAll<DeathZone>().Except(zones));
    }

    // G13
    [Fact]
    public void BoatsOffTheSeaRespawnInWarmUpLaterLeaveAndTheLastOneEndsTheGame()
    {
        World.Host(2);
        // In warm-up a boat pushed off the edge falls, and respawns near the middle.
        Transform pushed = Boat(3).transform;
        // Forward faces the centre, so -forward sends the boat outward at 30 a second; from 160
        // out, it has 40 units to go before the edge at 200.
        pushed.GetComponent<Rigidbody>().velocity = -pushed.forward * 30;
        World.RunUntil(() => pushed.position.magnitude <= 20, 4);
        Assert.True(Mathf.Abs(pushed.position.x) <= 10 && Mathf.Abs(pushed.position.z) <= 10, "respawned at " + pushed.position);
        Assert.Equal(25, GameManager.Instance.Boats.Count);

        // After it (warm-up's end restarts the round), the sea closes in to 20 round the host's boat: the
        // others fall and leave, and the last one afloat has won, with the host's options.
        World.EndWarmUp();
        GameObject gameOver = Canvas.GetComponent<IngameMenuController>().GameOverMenu;
        // Boat 0 keeps its height but moves to the centre, so only it stays inside radius 20,
        // while every other boat, 160 out, is beyond the edge.
        Boat(0).transform.position = new Vector3(0, Boat(0).transform.position.y, 0);
        Map.state.Radius = 20;
        World.Run(2);
        Assert.Equal(new[] { 0 }, GameManager.Instance.Boats.Keys);
        Assert.True(gameOver.activeSelf);
        Assert.True(gameOver.transform.GetChild(0).gameObject.activeSelf && !gameOver.transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("The Game is Over\n You finished on rank 1!", gameOver.transform.GetChild(3).GetComponent<TMP_Text>().text);

        // In the next round the host's boat, left 170 out as the sea shrinks past it, falls and leaves.
        World.Type("click Restart");
        // After the restart, boat 0 is back at 0° on the circle, (160, y, 0); another 10 on x puts
        // it 170 out, and 2 s at 1.3 a second takes the radius from 170.5 to about 167.9, past the
        // boat.
        Boat(0).transform.position += new Vector3(10, 0, 0);
        Map.state.Radius = 170.5f;
        World.Run(2);
        Assert.Null(Boat(0));
        Assert.Equal("Ships Alive: 24 / 25", Text("ShipsAlive"));
        Assert.True(Me.SpectateMode);
        Assert.Equal(25, GameManager.Instance.placing);

        // The spectator's camera flies with the sticks, looking down.
        Transform camera = GameObject.Find("Main Camera").transform;
        Vector3 before = camera.position;
        // Holding the left stick fully left for one second moves the camera 14.9 to 15.7 towards
        // -x, and the camera keeps its downward pitch of 53.352°.
        World.Type("stick left -1 0", "wait 1", "stick left 0 0");
        Assert.InRange(before.x - camera.position.x, 14.9f, 15.7f);
        Assert.Equal(53.352f, camera.eulerAngles.x, 2);
    }

    class RestartListener : Bolt.GlobalEventListener
    {
        public int Restarts;

        /// <summary>
        /// Counts every RestartEvent this listener receives; G14 creates it just before clicking
        /// Restart, so it sees only that one restart.
        /// </summary>
        public override void OnEvent(RestartEvent evnt)
        {
            Restarts++;
        }
    }

    // G14
    [Fact]
    public void StartTogglesTheMenusAndTheHostRestartsOrLeavesTheRound()
    {
        World.Host(2);
        IngameMenuController menu = Canvas.GetComponent<IngameMenuController>();
        World.Type("press Start", "release Start");
        Assert.True(menu.IngameMenu.activeSelf);
        Assert.Equal("Close Menu", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        World.Type("click Stats");
        Assert.True(menu.StatisticsUI.activeSelf);
        World.Type("click Stats", "press Start", "release Start");
        Assert.False(menu.StatisticsUI.activeSelf);
        Assert.False(menu.IngameMenu.activeSelf);

        // After game over, Start opens no menu; the host restarts the round.
        World.EndWarmUp();
        // Boats 0 to 23 sink, the host's own boat included, so bot boat 24 is the last one afloat
        // and the game over menu opens.
        Sink(Enumerable.Range(0, 24));
        Assert.True(menu.GameOverMenu.activeSelf);
        BoatController survivor = Boat(24);
        World.Type("press Start", "release Start");
        Assert.False(menu.IngameMenu.activeSelf);
        RestartListener listener = new GameObject("Listener").AddComponent<RestartListener>();
        World.Type("click Restart");
        Assert.False(menu.GameOverMenu.activeSelf);
        Assert.Equal(1, listener.Restarts);
        Assert.False(survivor);
        Assert.Equal(25, GameObject.FindGameObjectsWithTag("Boat").Length);
        // The radius is back at 200, and the range leaves room for one step of shrinking: 200 -
        // 0.026 = 199.974.
        Assert.InRange(Map.state.Radius, 199.9f, 200);
        Assert.False(Me.SpectateMode);
        Assert.Same(Boat(0), Me.BoatController);

        World.Type("press Start", "release Start", "click Back To Menu");
        Assert.Equal("Menu", Engine.ActiveScene);
        Assert.False(Bolt.BoltNetwork.IsRunning);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Boat"));
        Assert.Null(GameManager.Instance.LocalPlayer);
        Assert.Empty(GameManager.Instance.Boats);
    }

    // G15
    [Fact]
    public void HudCountsShipsAndCrewShowsFpsAndTheCameraFollowsTheBoat()
    {
        World.Host(3);
        // Stats is opened so the counters show; FPS 50 matches the 0.02 s steps that the tests run
        // in.
        World.Type("press Start", "release Start", "click Stats", "wait 2");
        Assert.Equal("Ships Alive: 25 / 25", Text("ShipsAlive"));
        Assert.Equal("Crew Members: 1 / 3", Text("CrewMembers"));
        Assert.Equal("FPS: 50", Text("FPS"));

        Transform camera = GameObject.Find("Main Camera").transform;
        Transform boat = Boat(0).transform;
        // The boat moves 30 on z; 3 s later, the camera must be within 0.5 horizontally of the
        // point CAMERA_OFFSET_Z behind it, and must look at it within about 8°.
        boat.position += new Vector3(0, 0, 30);
        World.Run(3);
        Vector3 behind = boat.position - boat.forward * Constants.CAMERA_OFFSET_Z;
        Assert.True(new Vector2(camera.position.x - behind.x, camera.position.z - behind.z).magnitude < 0.5f, "camera at " + camera.position + ", boat at " + boat.position);
        Assert.True(Vector3.Dot(camera.forward, (boat.position - camera.position).normalized) > 0.99f);
    }

    // G18
    [Fact]
    public void OnScreenSticksAndTriggerButtonsDriveTheLocalInput()
    {
        World.Host(2);
        InputManager input = Me.GetComponent<InputManager>();

        // The left stick sits at (200, 200) with a reach of 80 pixels.
        World.Type("pointer 240 200", "down LeftJoystick");
        // 240 is 40 right of the stick's centre, half its reach, so the stick reads (0.5, 0), and
        // the left trigger also reads 0.5.
        Assert.Equal((new Vector2(0.5f, 0), 0.5f), (input.LeftJoystick, input.LeftTrigger));
        World.Type("pointer 200 400");
        // 400 is 200 above the centre, beyond the reach of 80, so the stick is clamped to 1.
        Assert.Equal(new Vector2(0, 1), input.LeftJoystick);
        // Lifting the finger lets go of the stick and its trigger.
        World.Type("up LeftJoystick");
        Assert.Equal((new Vector2(0, 0), 0f), (input.LeftJoystick, input.LeftTrigger));
        // The right one at (1720, 200); moving up leaves its trigger alone.
        World.Type("pointer 1720 260", "down RightJoystick");
        // 260 is 60 above the centre, and 60 / 80 = 0.75.
        Assert.Equal((new Vector2(0, 0.75f), 0f), (input.RightJoystick, input.RightTrigger));
        World.Type("up RightJoystick");
        Assert.Equal(new Vector2(0, 0), input.RightJoystick);
        World.Type("down LeftTrigger", "down RightTrigger");
        Assert.Equal((1f, 1f), (input.LeftTrigger, input.RightTrigger));
        World.Type("up LeftTrigger", "up RightTrigger");
        Assert.Equal((0f, 0f), (input.LeftTrigger, input.RightTrigger));
    }

    // G19
    [Fact]
    public void VibrationRunsTheMotorsForItsSecondsThenResetsThem()
    {
        World.Host(2);
        Gamepad pad = new Gamepad();
        try
        {
            // Gamepad.current is shared static state, so the finally block clears it even when an
            // assert fails, keeping this pad out of the other tests.
            Gamepad.current = pad;
            Vibration.MediumVibrationShort.Vibrate();
            World.Run(0.9f);
            // The motors run at 0.5 after 0.9 s and are off after 1.1 s, which puts the end of
            // this vibration between those two times.
            Assert.Equal((0.5f, 0.5f), (pad.LowFrequencyMotorSpeed, pad.HighFrequencyMotorSpeed));
            World.Run(0.2f);
            Assert.Equal((0f, 0f), (pad.LowFrequencyMotorSpeed, pad.HighFrequencyMotorSpeed));
        }
        finally
        {
            Gamepad.current = null;
        }
    }

    // X3
    [Fact]
    public void TheBarrelBobsAroundItsStartHeight()
    {
        World.Host(2);
        GameObject barrel = GameObject.FindGameObjectWithTag("Floatable");
        // Faster than in the scene, to see a whole period (2.1 s) in a short run.
        barrel.GetComponent<FloatingObject>().FloatingSpeed = 3;
        List<float> heights = new List<float>();
        // 110 steps of 0.02 s make 2.2 s, just over one period, so both the top and the bottom of
        // the bob are sampled.
        for (int i = 0; i < 110; i++)
        {
            World.Run(0.02f);
            heights.Add(barrel.transform.position.y);
        }
        // The test takes 0.2 as the start height and 0.3 as the reach either way, so it expects a
        // top of 0.5 and a bottom of -0.1.
        Assert.Equal(0.2f + 0.3f, heights.Max(), 2);
        Assert.Equal(0.2f - 0.3f, heights.Min(), 2);
    }

    // X6
    [Fact]
    public void WaterWritesItsScaleIntoItsMaterial()
    {
        World.Host(2);
        Material water = Map.GetComponent<MeshRenderer>().sharedMaterial;
        // The mesh scale is a tenth of the radius, as in G11: radius 200 gives 20, and after one
        // step at radius 100 it gives 10.
        Assert.Equal((20f, 20f), (water.GetFloat("_meshScaleX"), water.GetFloat("_meshScaleZ")));
        Map.state.Radius = 100;
        World.Run(0.02f);
        Assert.Equal((10f, 10f), (water.GetFloat("_meshScaleX"), water.GetFloat("_meshScaleZ")));
    }
}
