using System;
using System.Collections.Generic;
using System.Linq;
using Bolt;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs that move things, driven by the host's typed input: the seats, cannonballs, harpoon, sail and
/// anchor, the shrinking sea and its death zones, bots and boat physics; and two components of no scene.
/// </summary>
public class PhysicsTests
{
    static PlayerController Me => GameManager.Instance.LocalPlayer;
    static BoatController Boat => Me.BoatController;
    static BoatController BoatById(int id) => GameManager.Instance.GetBoatById(id);
    static Vector3 Velocity(Component body) => body.GetComponent<Rigidbody>().velocity;
    static float Flat(Vector3 v) => new Vector2(v.x, v.z).magnitude;

    // The balls of the local boat's front cannon, and the broadside balls still in the air near it.
    static CannonBall[] Shots() => Resources.FindObjectsOfTypeAll<CannonBall>().Where(b => b.ParentBoat == Boat.gameObject).ToArray();
    static CannonBall[] Broadside() => Resources.FindObjectsOfTypeAll<CannonBall>().Where(b => b.name.StartsWith("Cannonball_")
        && b.transform.position.y > 0 && Vector3.Distance(b.transform.position, Boat.transform.position) < 12).ToArray();

    // Holds the right shoulder and presses the seat's button, as a player asks for a seat.
    static void TakeSeat(string button) => World.Type("press RightShoulder", "press " + button, "release " + button, "release RightShoulder");

    // Puts the local boat on the water at a spot, facing a direction (the test's arrangement).
    static void Place(Vector3 position, Vector3 forward)
    {
        Boat.transform.position = new Vector3(position.x, 0.8f, position.z);
        Boat.transform.rotation = Quaternion.LookRotation(new Vector3(forward.x, 0, forward.z));
    }

    // G3
    [Fact]
    public void PaddleSweepsWithTheOarDownDriveThatSide()
    {
        World.Host();
        TakeSeat("South");
        Transform boat = Boat.transform, oar = Boat.paddleController.LeftPaddles.transform;
        Vector3 start = boat.position;
        // With the oar up a sweep only turns the oar.
        World.Type("stick left 0 1", "wait 0.5", "stick left 1 0", "stick left 0 -1", "wait 0.5");
        Assert.Equal(start, boat.position);
        Assert.InRange(oar.localEulerAngles.y, 40, 45);
        // The left trigger dips the left oar; the sweep back then drives the left side: ahead and round to the right.
        World.Type("stick left 0 1", "wait 0.5", "trigger left 1", "wait 0.6");
        Assert.Equal(40, oar.localEulerAngles.z, 1);
        Assert.Equal(0, Boat.paddleController.RightPaddles.transform.localEulerAngles.z, 1);
        World.Type("stick left 1 0", "stick left 0 -1", "trigger left 0", "wait 1");
        Assert.True(Vector3.Dot(boat.position - start, boat.forward) > 1, "moved " + (boat.position - start));
        Assert.True(boat.eulerAngles.y > 273, "heading " + boat.eulerAngles.y);
        // Raised, the oar rolls back; the right one dips the other way.
        World.Type("trigger right 1", "wait 0.6");
        Assert.Equal(0, oar.localEulerAngles.z, 1);
        Assert.Equal(320, Boat.paddleController.RightPaddles.transform.localEulerAngles.z, 1);
    }

    // G4
    [Fact]
    public void CannonAimsChargesFiresAtThreeSecondsAndBroadsidesKeepTheirCooldown()
    {
        World.Host();
        TakeSeat("North");
        CannonController cannon = Boat.frontCannon;
        World.Type("stick right 1 0", "wait 1.2", "stick right 0 0", "trigger right 1", "wait 2.1");
        Assert.Equal(90, cannon.transform.localEulerAngles.y, 0);
        // A held trigger grows and tints the marker; at 3 s the ball goes, of full size, and the boat recoils.
        Assert.Equal(1.3f, cannon.UIMarker.transform.localScale.x, 2);
        Assert.Equal(new Color(0.8f, 0.8f, 1f), cannon.UIMarker.GetComponent<SpriteRenderer>().color);
        Assert.Empty(Shots());
        Assert.True(World.RunUntil(() => Shots().Any(), 1.5f));
        Assert.True(Shots()[0].Mode == CannonBallMode.MegaPush && Shots()[0].Scale == 1.5f);
        Assert.True(Vector3.Dot(Velocity(Boat), -cannon.transform.forward) > 5, "recoil " + Velocity(Boat));
        // Holding on, or letting go after it, fires nothing more.
        World.Type("wait 0.5", "trigger right 0", "wait 0.5");
        Assert.Single(Shots());
        // West fires the left broadside; another tap within its 2 s cooldown does not.
        World.Type("press West", "release West", "wait 0.1");
        CannonBall[] volley = Broadside();
        Assert.Equal(3, volley.Length);
        Assert.All(volley, b => Assert.True(Vector3.Dot(Velocity(b), -Boat.transform.right) > 10));
        World.Type("wait 0.3", "press West", "release West", "wait 0.1");
        Assert.Empty(Broadside().Except(volley));
        World.Type("wait 2", "press West", "release West", "wait 0.1");
        Assert.Equal(3, Broadside().Except(volley).Count());
    }

    // G5
    [Fact]
    public void CannonballPushesTheBoatItHitsSplashesAndLivesItsTime()
    {
        World.Host();
        TakeSeat("North");
        World.Type("wait 1");
        BoatController target = BoatById(1);
        Vector3 side = target.transform.right;
        Place(target.transform.position + side * 12, -side);
        // A short charge fires a regular ball on release, with muzzle fire and trail from the pool.
        World.Type("trigger right 1", "wait 0.3", "trigger right 0");
        Assert.True(World.RunUntil(() => Shots().Any(), 0.2f));
        CannonBall ball = Shots()[0];
        Assert.Equal(CannonBallMode.Regular, ball.Mode);
        Assert.True(ball.MuzzleFire.activeSelf && ball.MuzzleFire.name.StartsWith("0_") && ball.Train.transform.parent == ball.transform);
        // It hits the boat alongside, pushes it away and is gone.
        float before = Vector3.Dot(Velocity(target), -side);
        Assert.True(World.RunUntil(() => !ball, 0.5f));
        World.Run(0.02f);
        Assert.True(Vector3.Dot(Velocity(target), -side) - before > 3, "pushed to " + Velocity(target));
        // Fired out over the water, a ball splashes down and goes when its time is up.
        World.Type("stick right 1 0", "wait 1.2", "stick right 0 0", "trigger right 1", "wait 0.3", "trigger right 0", "wait 0.1");
        ball = Shots()[0];
        GameObject[] splashes = Resources.FindObjectsOfTypeAll<ParticleSystem>().Select(p => p.gameObject).Where(o => o.name.StartsWith("2_")).ToArray();
        Assert.True(World.RunUntil(() => splashes.Any(o => o.activeSelf), 1));
        Assert.True(ball.Train.GetComponent<ParticleSystem>().isStopped);
        World.Type("wait 0.5");
        // Past 1 s in flight it still holds its own trail.
        Assert.True(ball.Train.activeSelf && ball.Train.transform.parent == ball.transform);
        Assert.True(ball && World.RunUntil(() => !ball, 1));
    }

    // G4, G5
    [Fact]
    public void TheLeftStickTurnsAndLowersTheShieldAndAHitOnItReflectsTheBallThenCoolsDown()
    {
        World.Host();
        TakeSeat("North");
        ShieldController shield = Boat.shield;
        // Held past 0.7 the left stick swings the shield to the left side, lowered; let go, it is up there.
        World.Type("stick left 0.5 0", "wait 0.2");
        Assert.True(Boat.state.ShieldActive);
        World.Type("stick left -1 0", "wait 0.8");
        Assert.False(Boat.state.ShieldActive);
        Assert.Same(shield.ShieldInactiveMaterial, shield.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Equal(270, shield.transform.localEulerAngles.y, 0);
        World.Type("stick left 0 0", "wait 0.1");
        Assert.True(Boat.state.ShieldActive);
        // The left broadside meets it: one ball flies back, and the shield stays down for its cooldown.
        World.Type("press West", "release West");
        Assert.True(World.RunUntil(() => Broadside().Any(b => Vector3.Dot(Velocity(b), Boat.transform.right) > 10), 0.1f));
        World.Type("wait 4.2");
        Assert.False(Boat.state.ShieldActive);
        World.Type("wait 0.5");
        Assert.True(Boat.state.ShieldActive);
    }

    // G6
    [Fact]
    public void HarpoonThrowPullsTheBoatToSceneryOrSwapsWithAFloatingObjectAndASecondReleaseRecallsIt()
    {
        World.Host();
        TakeSeat("DPadRight");
        HarpoonController launcher = Boat.harpune;
        Transform harpoon = launcher.Harpoon.transform, barrel = GameObject.Find("Barrel").transform;
        Vector3 island = GameObject.Find("Island").transform.position;
        Place(island + new Vector3(13, 0, 0), Vector3.forward);
        // The island lies to the left: the left stick turns the launcher there; the held trigger shows the marker.
        World.Type("stick left -1 0", "wait 0.8", "stick left 0 0", "trigger right 1", "wait 0.5");
        Assert.Equal(270, launcher.transform.localEulerAngles.y, 0);
        Assert.True(launcher.HarpuneMarker.activeSelf);
        World.Type("trigger right 0", "wait 0.1");
        Assert.True(!Boat.state.HarpuneAttached && harpoon.parent == null);
        // It strikes the island and hauls the boat over to it, then docks.
        World.Type("wait 1.5");
        Assert.True(Vector3.Distance(Boat.transform.position, island) < 11, "boat at " + Boat.transform.position);
        Assert.True(Boat.state.HarpuneAttached && harpoon.parent == launcher.transform);
        // Thrown out over open water it flies on, until the next release calls it back.
        World.Type("stick left 1 0", "wait 1.3", "stick left 0 0", "trigger right 1", "trigger right 0", "wait 1");
        Assert.True(Vector3.Distance(harpoon.position, Boat.transform.position) > 8);
        World.Type("trigger right 1", "trigger right 0", "wait 0.1");
        Assert.True(Boat.state.HarpuneAttached && harpoon.parent == launcher.transform);
        // Straight ahead of the launcher (1 m right of the middle) lies the barrel: a hit swaps their places.
        World.Type("stick left 0 1", "wait 1.3", "stick left 0 0");
        Place(barrel.position - new Vector3(1, 0, 12.5f), Vector3.forward);
        Vector3 boatStart = Boat.transform.position, barrelStart = barrel.position;
        World.Type("trigger right 1", "wait 0.5", "trigger right 0", "wait 3.5");
        Assert.True(Flat(Boat.transform.position - barrelStart) < 1.5f, "boat at " + Boat.transform.position);
        Assert.True(Flat(barrel.position - boatStart) < 1.5f, "barrel at " + barrel.position);
        Assert.True(Boat.state.HarpuneAttached && !Boat.GetComponent<Collider>().isTrigger);
        // Having passed through the water as a trigger, it is afloat again.
        Assert.Equal(0.6479483f, Boat.transform.position.y);
    }

    // G7
    [Fact]
    public void SetSailCatchesTheWindByTheMastAndTheRudderTurnsTheBoat()
    {
        World.Host();
        TakeSeat("DPadUp");
        SailController sail = Boat.sail;
        Transform boat = Boat.transform;
        // East sets the sail; with the mast turned away from the wind it does not drive.
        World.Type("press East", "release East", "trigger left 1", "wait 2", "trigger left 0");
        Assert.True(sail.SailDown && Boat.state.SailDown == false);
        Assert.Equal(1, sail.Sail.transform.localScale.x);
        Assert.Equal(10, sail.Mast.transform.localEulerAngles.y, 1);
        float drift = Velocity(Boat).magnitude;
        World.Type("wait 1");
        Assert.Equal(drift, Velocity(Boat).magnitude, 3);
        // Turned to the wind it catches it: the boat sails ahead.
        World.Type("trigger right 1", "wait 3.2", "trigger right 0", "wait 1");
        Assert.Equal(170, sail.Mast.transform.localEulerAngles.y, 1);
        Assert.True(Vector3.Dot(Velocity(Boat), boat.forward) > 3, "velocity " + Velocity(Boat));
        // Spinning the right stick clockwise turns the rudder, and the boat turns under way.
        float heading = boat.eulerAngles.y;
        for (int step = 0; step <= 36; step++)
        {
            World.Type(FormattableString.Invariant($"stick right {Math.Sin(step * Math.PI / 9):F3} {Math.Cos(step * Math.PI / 9):F3}"));
        }
        World.Type("stick right 0 0");
        Assert.Equal(-30, sail.RudderDirection.AngleDegrees);
        Assert.Equal(330, sail.Rudder.transform.localEulerAngles.y, 1);
        World.Type("wait 2");
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, heading, 0), boat.rotation) > 5, "heading " + boat.eulerAngles.y);
        // East again furls it: the wind no longer drives the boat.
        float speed = Velocity(Boat).magnitude;
        World.Type("press East", "release East", "wait 1");
        Assert.True(!sail.SailDown && Velocity(Boat).magnitude <= speed);
    }

    // G7
    [Fact]
    public void BoostBuildsOnlyInBoostWindAndWestSpendsAHundredOnADodge()
    {
        World.Host();
        TakeSeat("DPadUp");
        SailController sail = Boat.sail;
        WindHandler wind = GameObject.Find("Wind").GetComponent<WindHandler>();
        World.Type("press East", "release East", "trigger right 1", "wait 1.6", "trigger right 0");
        // Under sail with the mast to the wind, boost builds while the wind blows above 3, and only then
        // (across a change of wind either step may count).
        float boost = sail.BoostAmount;
        bool calm = false;
        for (float t = 0; t < 30 && !(calm && boost >= 100); t += 0.02f)
        {
            bool blowing = wind.IsBoostWind;
            World.Run(0.02f);
            Assert.True(blowing != wind.IsBoostWind || blowing == sail.BoostAmount > boost, "boost " + boost + " at " + wind.Strength);
            calm |= boost > 0 && !blowing;
            boost = sail.BoostAmount;
        }
        Assert.True(calm && boost >= 100);
        World.Type("press West", "release West");
        Assert.InRange(sail.BoostAmount, boost - 100, boost - 99);
    }

    // G8
    [Fact]
    public void BothTriggersAtTheSailAnchorTheBoatAndTenClockwiseTurnsWeighIt()
    {
        World.Host();
        TakeSeat("DPadUp");
        World.Type("press East", "release East", "trigger right 1", "wait 2", "trigger right 0", "wait 1");
        Assert.True(Velocity(Boat).magnitude > 2);
        // Both triggers drop the anchor (and cancel out on the mast): the boat stays put under sail.
        float mast = Boat.sail.SailDirection.AngleDegrees;
        World.Type("trigger left 1", "trigger right 1", "wait 0.5", "trigger left 0", "trigger right 0");
        Vector3 anchored = Boat.transform.position;
        World.Type("wait 1");
        Assert.True(Boat.anchor.IsAnchored && Boat.state.IsAnchored);
        Assert.Equal(mast, Boat.sail.SailDirection.AngleDegrees);
        Assert.True(Vector3.Distance(anchored, Boat.transform.position) < 0.1f);
        // Ten clockwise turns of the right stick, quarter by quarter, weigh it; nine and three quarters do not.
        for (int turn = 0; turn < 10; turn++)
        {
            World.Type("stick right -1 1", "stick right 1 1", "stick right 1 -1", "stick right -1 -1");
        }
        Assert.True(Boat.anchor.IsAnchored);
        World.Type("stick right -1 1", "stick right 0 0");
        Assert.False(Boat.anchor.IsAnchored || Boat.state.IsAnchored);
        World.Type("wait 1");
        Assert.True(Vector3.Distance(anchored, Boat.transform.position) > 1);
    }

    // G2
    [Fact]
    public void AWishForATakenSeatIsQueuedAndGrantedWhenItFrees()
    {
        World.Host();
        // A second player on the host's boat, seated at the paddles as the server does it.
        PlayerController mate = BoltNetwork.Instantiate(BoltPrefabs.Player).GetComponent<PlayerController>();
        mate.state.username = "Mate";
        BoatPositionManager seats = Boat.GetComponent<BoatPositionManager>();
        seats.PlayerWishesForPosition(mate, BoatPositionEnum.Paddle);
        // Held over many steps, the press is one wish.
        World.Type("press RightShoulder", "press South", "wait 0.5", "release South", "release RightShoulder");
        Assert.True(Me.state.position == 0 && Me.state.wish == (int)BoatPositionEnum.Paddle);
        Assert.Single(World.Feed(), line => line.EndsWith(" wants to go from 0 to Paddle"));
        // The mate moves on to the cannon: the paddles go to the waiting wish.
        seats.PlayerWishesForPosition(mate, BoatPositionEnum.Cannon);
        World.Run(0.1f);
        Assert.True(Me.state.position == (int)BoatPositionEnum.Paddle && Me.state.wish == 0);
        Assert.Same(Me, seats.GetPlayerFromPosition(BoatPositionEnum.Paddle));
        Assert.Contains(World.Feed(), line => line.EndsWith(" changed from 0 to Paddle"));
    }

    // G11
    [Fact]
    public void TheShrinkingSeaDropsSceneryBeyondItAndOceanTilesFallRingByRing()
    {
        World.Host();
        GameObject island = GameObject.Find("Island");
        OceanTile Tile(float x, float z) => Resources.FindObjectsOfTypeAll<OceanTile>().Single(t => t.transform.position == new Vector3(x, 0, z));
        OceanTile corner = Tile(35, 35), edge = Tile(45, 5), middle = Tile(5, 5);
        // The outermost ring (49.5 m out) starts at once and shows the waterfalls of the tiles inside it.
        Assert.True(corner.GetComponent<OceanTileFallOffHandler>() && !edge.GetComponent<OceanTileFallOffHandler>());
        Assert.True(corner.leftNeighbour.waterFallRight.activeSelf && !middle.waterFallRight.activeSelf);
        // After warm-up the sea shrinks past the island within a second: it falls, and goes 5 s later.
        World.EndWarmUp();
        GameObject.Find("Water").GetComponent<MapState>().state.Radius = island.transform.position.magnitude + 1;
        World.Run(0.5f);
        Assert.Null(island.GetComponent<Rigidbody>());
        World.Run(1.5f);
        Assert.True(!island.GetComponent<Collider>() && island.transform.position.y < 0);
        World.Run(5);
        Assert.False(island);
        // Ten seconds on the outer ring falls, while the ring 45 m out has started; four more and it is gone.
        World.Run(3);
        Assert.True(corner.GetComponent<Rigidbody2D>() && corner.transform.position.y < 0);
        Assert.True(edge.GetComponent<OceanTileFallOffHandler>() && !edge.GetComponent<Rigidbody2D>());
        World.Run(4);
        Assert.True(!corner && edge && !middle.GetComponent<OceanTileFallOffHandler>());
    }

    // G12
    [Fact]
    public void AWhirlpoolPullsTheBoatInAndASharkRamsIt()
    {
        World.Host();
        DeathZoneManager zones = GameObject.Find("DeathZoneManager").GetComponent<DeathZoneManager>();
        Transform boat = Boat.transform;
        Whirlpool pool = zones.CreateDeathZone(DeathZoneType.Whirlpool, boat.position + boat.forward * 5).GetComponent<Whirlpool>();
        pool.state.size = 2;
        World.Run(0.5f);
        Assert.True(Vector3.Dot(Velocity(Boat), boat.forward) > 0.5f, "velocity " + Velocity(Boat));
        pool.ThisDeathZone.Remove();
        // A shark just ahead swims at the boat and rams it backwards.
        Shark shark = zones.CreateDeathZone(DeathZoneType.Shark, boat.position + boat.forward * 3).GetComponent<Shark>();
        Assert.True(World.RunUntil(() => !shark, 2));
        World.Run(0.02f);
        Assert.True(Vector3.Dot(Velocity(Boat), boat.forward) < -50, "velocity " + Velocity(Boat));
    }

    // G16
    [Fact]
    public void BotsPaddleToPointsInTheMiddleAndFireVolleysEveryFiveToFourteenSeconds()
    {
        World.Host();
        float start = Time.time;
        // A paddle bot makes for points in the middle; one turned side-on to them steers back round.
        BoatController turned = BoatById(1), straight = BoatById(2);
        turned.transform.rotation = Quaternion.LookRotation(Vector3.Cross(Vector3.up, turned.transform.position));
        float distance = Flat(straight.transform.position), closest = 90;
        // A boat's volley sound (a salvo's first ball plays it) tells when its cannon bot fired.
        List<float>[] volleys = Enumerable.Range(0, 25).Select(_ => new List<float>()).ToArray();
        for (float t = 0; t < 16; t += 0.02f)
        {
            World.Run(0.02f);
            closest = Math.Min(closest, Vector3.Angle(turned.transform.forward, -turned.transform.position));
            foreach (int id in Enumerable.Range(1, 24).Where(id => BoatById(id).SoundContainer.GetComponents<AudioSource>()[18].PlayCount > volleys[id].Count))
            {
                volleys[id].Add(Time.time - start);
            }
        }
        Assert.True(closest < 30, "closest heading " + closest);
        Assert.True(Flat(straight.transform.position) < distance - 30, "at " + straight.transform.position);
        Assert.All(volleys.Skip(1), v => Assert.InRange(v[0], 4, 10.5f));
        Assert.All(volleys.SelectMany(v => v.Skip(1).Zip(v, (next, last) => next - last)), gap => Assert.InRange(gap, 4.9f, 15.1f));
        Assert.Contains(volleys, v => v.Count > 1);
    }

    // G17
    [Fact]
    public void BoatsKeepHeadwayLoseSideDriftSprayWithSpeedRamSlowerBoatsAndSplashTheirOars()
    {
        World.Host();
        TakeSeat("South");
        World.Type("trigger right 1", "wait 0.6");
        Assert.True(Boat.SoundContainer.GetComponents<AudioSource>().Skip(8).Take(10).Sum(s => s.PlayCount) > 0);
        World.Type("trigger right 0", "wait 1");
        // Headway is kept, sideways drift dies away (4% a step), and the spray follows the speed.
        Rigidbody body = Boat.GetComponent<Rigidbody>();
        ParticleSystem spray = Boat.gameObject.GetComponentInChildren<BoatVFXHandler>().WaterSpray;
        Assert.Equal(0, spray.velocityOverLifetime.speedModifierMultiplier);
        body.velocity = Boat.transform.forward;
        World.Run(1);
        Assert.Equal(1, body.velocity.magnitude, 4);
        Assert.Equal(1.2f, spray.velocityOverLifetime.speedModifierMultiplier, 3);
        body.velocity = Boat.transform.right * 5;
        World.Run(1);
        Assert.InRange(body.velocity.magnitude, 0.6f, 0.7f);
        // Faster than 3 and than the other boat, it rams it aside and sails on.
        BoatController other = BoatById(1);
        Vector3 side = other.transform.right;
        Place(other.transform.position + side * 8, -side);
        body.velocity = -side * 14;
        float before = Vector3.Dot(Velocity(other), -side);
        World.Run(0.3f);
        Assert.True(Vector3.Dot(Velocity(other), -side) - before > 10, "rammed to " + Velocity(other));
        Assert.Equal(14, body.velocity.magnitude, 1);
    }

    // X1
    [Fact]
    public void TheAxesRollTheBodyByTorque()
    {
        Rigidbody body = null;
        World.Load(() =>
        {
            body = new GameObject("Ball", typeof(SphereCollider), typeof(Rigidbody)).GetComponent<Rigidbody>();
            body.useGravity = false;
            body.gameObject.AddComponent<DALVAREXPlayerController>().Speed = 10;
        });
        World.Run(0.5f);
        Assert.Equal(Quaternion.identity, body.transform.rotation);
        // Horizontal turns it about the x axis, on the spot.
        World.Type("axis Horizontal 1", "wait 1", "axis Horizontal 0");
        Assert.Equal(Vector3.zero, body.transform.position);
        Assert.True(Mathf.Abs(body.transform.up.x) < 0.001f && body.transform.up.z > 0.1f, "up " + body.transform.up);
    }

    // X2
    [Fact]
    public void APlayerTaggedColliderPicksUpThePowerUp()
    {
        GameObject effect = Engine.Prefab("Sparkle", sparkle => sparkle.AddComponent<ParticleSystem>());
        GameObject powerUp = null;
        World.Load(() =>
        {
            powerUp = new GameObject("PowerUp", typeof(SphereCollider));
            powerUp.transform.position = new Vector3(0, 0, 5);
            powerUp.GetComponent<SphereCollider>().isTrigger = true;
            powerUp.AddComponent<PowerUp>().pickupEffect = effect;
            // A crate, then a player, glide through it along +z.
            foreach ((string name, float z) in new[] { ("Crate", 3f), ("Player", -3f) })
            {
                GameObject mover = new GameObject(name, typeof(SphereCollider), typeof(Rigidbody));
                mover.tag = name == "Player" ? "Player" : "Untagged";
                mover.transform.position = new Vector3(0, 0, z);
                mover.GetComponent<Rigidbody>().useGravity = false;
                mover.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 5);
            }
        });
        World.Run(1);
        Assert.True(powerUp && !GameObject.Find("Sparkle(Clone)"));
        World.Run(1);
        Assert.False(powerUp);
        Assert.Equal(new Vector3(0, 0, 5), GameObject.Find("Sparkle(Clone)").transform.position);
    }
}
