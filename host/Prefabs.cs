/*
 * Builds every game-object template the game uses in code, keeping the plain ones in static fields
 * and registering the networked ones with BoltNetwork under their BoltPrefabs ids. Build runs in
 * dependency order. The particle effects come first, then the two ball kinds that copy those
 * effect fields, then the boat, whose front cannon and broadside hold the ball templates.
 * BuildBoat assembles the boat's hierarchy of stations and hands each child controller to
 * BoatController. ParticleStopAction times out the pooled effects by deactivating them.
 */
using Bolt;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs, built in code as templates (never live); the networked ones are registered with Bolt.
/// </summary>
static class Prefabs
{
    /// <summary>
    /// Each field stays null until Build has run, so anything that reads one must run after Build.
    /// </summary>
    public static GameObject ServerItem;
    public static GameObject MessageSystemItem;
    public static GameObject OceanTile;
    public static GameObject MuzzleFire;
    public static GameObject CannonTrain;
    public static GameObject WaterSplash;
    public static GameObject Cannonball;
    public static GameObject CannonballVolley;
    public static GameObject Shark;
    public static GameObject Whirlpool;

    /// <summary>
    /// The order of assignments matters because later builders read earlier fields. Ball copies
    /// MuzzleFire, CannonTrain and WaterSplash, and BuildBoat copies Cannonball and
    /// CannonballVolley. Moving a line above the one it depends on would hand those builders a null
    /// template.
    /// </summary>
    public static void Build()
    {
        ServerItem = Engine.Prefab("ServerItem", row =>
        {
            UIServerItem item = row.AddComponent<UIServerItem>();
            item.Button = row.AddComponent<Button>();
            item.RoomText = Scenes.Text("Room", row.transform, "");
            item.PlayersOnBoatText = Scenes.Text("PlayersOnBoat", row.transform, "");
            item.PlayersInRoomText = Scenes.Text("PlayersInRoom", row.transform, "");
        });
        MessageSystemItem = Engine.Prefab("MessageSystemItem", item => item.AddComponent<TextMeshProUGUI>());
        OceanTile = Engine.Prefab("OceanTile", BuildOceanTile);
        // Muzzle fire and water splash get a ParticleStopAction, so a pooled copy deactivates
        // itself after 1 and 1.5 seconds.
        MuzzleFire = Effect("MuzzleFireEffect", 1);
        // The trail flies with its ball until the ball goes, so it needs no stop action.
        CannonTrain = Engine.Prefab("CannonTrainEffect", trail => trail.AddComponent<ParticleSystem>());
        WaterSplash = Effect("WaterSplashEffect", 1.5f);
        Cannonball = Ball("Cannonball");
        CannonballVolley = Ball("CannonballVolley");
        Shark = Engine.Prefab("Shark", shark =>
        {
            shark.AddComponent<BoltEntity>();
            shark.AddComponent<Shark>();
            shark.AddComponent<DeathZone>();
            Scenes.Mesh(shark);
        });
        Whirlpool = Engine.Prefab("Whirlpool", whirlpool =>
        {
            whirlpool.AddComponent<BoltEntity>();
            Scenes.Mesh(whirlpool);
            GameObject dark = Scenes.Child("DarkWhirlpoolModel", whirlpool.transform);
            Scenes.Mesh(dark);
            whirlpool.AddComponent<Whirlpool>().DarkWhirlpoolModel = dark.transform;
            whirlpool.AddComponent<DeathZone>();
        });

        // Cannonball, CannonballVolley, Shark and Whirlpool are registered further down as the
        // very objects held in the fields. What Bolt instantiates for an id is therefore the same
        // template the boat's weapons point at.
        BoltNetwork.RegisterPrefab(BoltPrefabs.Player, Engine.Prefab("Player", player =>
        {
            player.tag = "Player";
            player.AddComponent<BoltEntity>();
            player.AddComponent<PlayerController>();
            player.AddComponent<InputManager>();
        }));
        // Not tagged Player: GameManager reads every Player-tagged object as a PlayerController.
        BoltNetwork.RegisterPrefab(BoltPrefabs.AIPlayer, Engine.Prefab("AIPlayer", bot =>
        {
            bot.AddComponent<BoltEntity>();
            bot.AddComponent<AIPlayerController>();
        }));
        BoltNetwork.RegisterPrefab(BoltPrefabs.Boat, Engine.Prefab("Boat", BuildBoat));
        BoltNetwork.RegisterPrefab(BoltPrefabs.Cannonball, Cannonball);
        BoltNetwork.RegisterPrefab(BoltPrefabs.CannonballVolley, CannonballVolley);
        BoltNetwork.RegisterPrefab(BoltPrefabs.Shark, Shark);
        BoltNetwork.RegisterPrefab(BoltPrefabs.Whirlpool, Whirlpool);
    }

    /// <summary>
    /// A boat of about 3 m radius, facing +z. Paddles, sail and shield hang directly under the
    /// boat; the weapons one level deeper (their scripts look two parents up).
    /// </summary>
    static void BuildBoat(GameObject boat)
    {
        boat.tag = "Boat";
        boat.layer = 10;
        boat.AddComponent<BoltEntity>();
        Rigidbody body = boat.AddComponent<Rigidbody>();
        body.mass = 200000;
        // It falls onto the solid water (or off its edge) and stays level.
        body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        // The child offsets below are set against this 3 m radius. The spray sits at z 3 and the
        // shield at z 3.5. The broadside cannons sit at x ±3.3, and the paddle blades end at x
        // ±3.4, at or just outside the hull.
        boat.AddComponent<CapsuleCollider>().radius = 3;
        BoatController controller = boat.AddComponent<BoatController>();
        boat.AddComponent<BoatPositionManager>();
        boat.AddComponent<BoatPhysics>();
        Skins skins = boat.AddComponent<Skins>();
        // Each texture slot gets four blank 1×1 textures. The flag colours are a separate list of
        // six.
        skins.sailTextures = Textures(4);
        skins.flagTextures = Textures(4);
        skins.shipTextures = Textures(4);
        skins.flagColors = new[] { Color.red, Color.blue, Color.green, Color.yellow, Color.black, Color.white };
        controller.message = boat.AddComponent<MessageController>();
        controller.ShipMesh = Scenes.Mesh(Scenes.Child("ShipMesh", boat.transform));

        // In ShipSoundEnum order: sail down, sail up, harpoon, paddle, volley, cannon shots.
        GameObject sounds = Scenes.Child("SoundContainer", boat.transform);
        Scenes.Audio(sounds, 24);
        controller.SoundContainer = sounds;

        GameObject spray = Scenes.Child("WaterSpray", boat.transform, new Vector3(0, 0, 3));
        spray.AddComponent<BoatVFXHandler>().WaterSpray = spray.AddComponent<ParticleSystem>();

        PaddleController paddles = Scenes.Child("Paddles", boat.transform).AddComponent<PaddleController>();
        // The side argument mirrors each bank, so -1 places the left oars at negative x and 1
        // places the right ones at positive x.
        paddles.LeftPaddles = Paddle("LeftPaddles", paddles.transform, -1, sounds);
        paddles.RightPaddles = Paddle("RightPaddles", paddles.transform, 1, sounds);
        controller.paddleController = paddles;

        // The flag is child 0 of the sail's parent, the mast.
        SailController sail = Scenes.Child("SailRig", boat.transform).AddComponent<SailController>();
        sail.Mast = Scenes.Child("Mast", sail.transform, new Vector3(0, 1, 0.5f));
        // src takes a mast yaw of 90 as neutral.
        sail.Mast.transform.localEulerAngles = new Vector3(0, 90, 0);
        // The Flag must be created before the Sail so it is the mast's first child. Adding another
        // mast child ahead of it would move the flag off index 0.
        Scenes.Mesh(Scenes.Child("Flag", sail.Mast.transform, new Vector3(0, 7, 0)));
        sail.Sail = Scenes.Child("Sail", sail.Mast.transform, new Vector3(0, 3.5f, 0));
        Scenes.Mesh(sail.Sail);
        sail.Rudder = Scenes.Child("Rudder", sail.transform, new Vector3(0, 0, -3.2f));
        sail.UIMarker = Marker("RudderMarker", sail.transform, new Vector3(0, 0.2f, -3.5f));
        controller.sail = sail;

        // The shield sits in front of the boat and swings around it with its controller.
        ShieldController shield = Scenes.Child("ShieldRig", boat.transform).AddComponent<ShieldController>();
        shield.ShieldActiveMaterial = new Material();
        shield.ShieldInactiveMaterial = new Material();
        GameObject shieldMesh = Scenes.Child("Shield", shield.transform, new Vector3(0, 1, 3.5f));
        shieldMesh.tag = "Shield";
        Scenes.Mesh(shieldMesh);
        Scenes.Sphere(shieldMesh, 1.5f, true);
        controller.shield = shield;

        Transform weapons = Scenes.Child("Weapons", boat.transform).transform;
        // The marker is a sibling of the cannon under Weapons, not its child. Turning the cannon
        // therefore does not carry the marker, which stays 2 m ahead of it at z 4.
        CannonController cannon = Scenes.Child("FrontCannon", weapons, new Vector3(0, 1, 2)).AddComponent<CannonController>();
        cannon.BulletForce = 1500;
        cannon.ReloadTime = 1;
        cannon.CannonRotationSpeed = 90;
        cannon.BulletPrefab = Cannonball;
        cannon.UIMarker = Marker("CannonMarker", weapons, new Vector3(0, 0.2f, 4));
        controller.frontCannon = cannon;

        // Each side's cannons face outwards, just outside the hull.
        CannonVolleyController volley = Scenes.Child("Broadside", weapons).AddComponent<CannonVolleyController>();
        volley.LeftCannonVolley = Scenes.Child("LeftCannonVolley", volley.transform, new Vector3(-3.3f, 1, -1.5f)).transform;
        // The boat faces +z, so a yaw of -90 points this side's cannons along -x and the right
        // side's yaw of 90 points along +x. Both fire away from the hull.
        volley.LeftCannonVolley.localEulerAngles = new Vector3(0, -90, 0);
        volley.RightCannonVolley = Scenes.Child("RightCannonVolley", volley.transform, new Vector3(3.3f, 1, -1.5f)).transform;
        volley.RightCannonVolley.localEulerAngles = new Vector3(0, 90, 0);
        volley.Cannonball = CannonballVolley;
        volley.CannonsPerSide = 3;
        volley.CannonZDistance = 1.5f;
        volley.BulletForce = 1200;
        volley.Cooldown = 2;
        controller.volleyCannons = volley;

        // The anchor sits at z -3, at the stern end of the 3 m hull.
        controller.anchor = Scenes.Child("Anchor", weapons, new Vector3(0, 0.5f, -3)).AddComponent<AnchorController>();

        HarpoonController launcher = Scenes.Child("HarpoonLauncher", weapons, new Vector3(1, 1.2f, 1.5f)).AddComponent<HarpoonController>();
        launcher.BoatController = controller;
        launcher.HarpuneMarker = Marker("HarpoonMarker", weapons, new Vector3(1, 0.2f, 4));
        GameObject harpoon = Scenes.Child("Harpoon", launcher.transform, new Vector3(0, 0, -0.044f));
        Rigidbody harpoonBody = harpoon.AddComponent<Rigidbody>();
        // While isKinematic is set, neither gravity nor the ConstantForce moves the harpoon, so it
        // stays on the launcher.
        harpoonBody.isKinematic = true;
        harpoon.AddComponent<ConstantForce>();
        HarpoonProjectile projectile = harpoon.AddComponent<HarpoonProjectile>();
        projectile.Boat = boat;
        // Fast enough that a swap across the harpoon's reach ends before the boats, triggers while
        // they pass each other, sink through the water.
        projectile.PullSpeed = 25;
        Scenes.Audio(harpoon, 2);
        Scenes.Mesh(harpoon);
        Scenes.Sphere(harpoon, 0.3f, true);
        launcher.Harpoon = harpoon;
        controller.harpune = launcher;
    }

    // An oar bank on one side (-1 left, 1 right); its blade's trigger plays the paddle sound in the water.
    static GameObject Paddle(string name, Transform parent, float side, GameObject sounds)
    {
        // For the left bank (side -1) the oars sit at x -2.2. The blade adds a further -1.2, which
        // puts it at x -3.4 and 0.2 m below the boat's origin (0.2 - 0.4).
        GameObject paddles = Scenes.Child(name, parent, new Vector3(2.2f * side, 0.2f, 0));
        paddles.AddComponent<AudioSource>();
        Scenes.Mesh(paddles);
        GameObject blade = Scenes.Child("Blade", paddles.transform, new Vector3(1.2f * side, -0.4f, 0));
        Scenes.Sphere(blade, 0.25f, true);
        blade.AddComponent<PaddleSound>().SoundContainer = sounds;
        return paddles;
    }

    // An aiming marker drawn flat on the water, hidden until its station is used.
    static GameObject Marker(string name, Transform parent, Vector3 position)
    {
        GameObject marker = Scenes.Child(name, parent, position);
        // A 90° turn about x lays the sprite's plane horizontal, so it lies on the water instead
        // of standing up.
        marker.transform.localEulerAngles = new Vector3(90, 0, 0);
        marker.AddComponent<SpriteRenderer>().sharedMaterial = new Material();
        // The template is inactive, so every copy made from it also starts hidden until a
        // controller activates it.
        marker.SetActive(false);
        return marker;
    }

    /// <summary>
    /// Gives count separate 1×1 textures, or an empty array when count is 0.
    /// </summary>
    static Texture[] Textures(int count)
    {
        Texture[] textures = new Texture[count];
        for (int i = 0; i < count; i++)
        {
            textures[i] = new Texture2D(1, 1);
        }
        return textures;
    }

    static GameObject Ball(string name)
    {
        // Both ball kinds are identical apart from their name. Each needs its own template only so
        // it can have its own Bolt prefab id.
        return Engine.Prefab(name, ball =>
        {
            ball.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            ball.AddComponent<BoltEntity>();
            CannonBall cannonBall = ball.AddComponent<CannonBall>();
            cannonBall.MuzzleFireEffect = MuzzleFire;
            cannonBall.TrainEffect = CannonTrain;
            cannonBall.WaterSplashEffect = WaterSplash;
            ball.AddComponent<CannonBallCollisionManager>();
            ball.AddComponent<Rigidbody>().mass = 1;
            Scenes.Sphere(ball, 0.5f, true);
            Scenes.Mesh(ball);
            // Shield bounce, then hit.
            Scenes.Audio(ball, 2);
        });
    }

    /// <summary>
    /// Gives a particle effect that deactivates itself the given number of seconds after it is
    /// enabled. This lets a pooled copy be handed out again.
    /// </summary>
    static GameObject Effect(string name, float seconds)
    {
        return Engine.Prefab(name, effect =>
        {
            effect.AddComponent<ParticleSystem>();
            effect.AddComponent<ParticleStopAction>().Seconds = seconds;
        });
    }

    static void BuildOceanTile(GameObject tile)
    {
        OceanTile ocean = tile.AddComponent<OceanTile>();
        ocean.waterPlane = Scenes.Child("WaterPlane", tile.transform);
        Scenes.Mesh(ocean.waterPlane);
        // The waterfalls sit on the edges of a tile 10 units across. Left and right are at x ∓5,
        // front and back at z -5 and +5. The four corners combine both, e.g. front right at (5,
        // -5).
        ocean.waterFallLeft = Waterfall("WaterFallLeft", tile, -5, 0);
        ocean.waterFallRight = Waterfall("WaterFallRight", tile, 5, 0);
        ocean.waterFallBack = Waterfall("WaterFallBack", tile, 0, 5);
        ocean.waterFallFront = Waterfall("WaterFallFront", tile, 0, -5);
        ocean.cornerFrontRight = Waterfall("CornerFrontRight", tile, 5, -5);
        ocean.cornerFrontLeft = Waterfall("CornerFrontLeft", tile, -5, -5);
        ocean.cornerBackRight = Waterfall("CornerBackRight", tile, 5, 5);
        ocean.cornerBackLeft = Waterfall("CornerBackLeft", tile, -5, 5);
    }

    static GameObject Waterfall(string name, GameObject tile, float x, float z)
    {
        GameObject waterfall = Scenes.Child(name, tile.transform, new Vector3(x, 0, z));
        Scenes.Mesh(waterfall);
        return waterfall;
    }
}

/// <summary>
/// What the engine's particle "stop action: disable" does for a pooled effect: it hides itself once
/// its particles are done, so the pool can hand it out again.
/// </summary>
class ParticleStopAction : MonoBehaviour
{
    /// <summary>
    /// Build sets this on the effect template before any copy is made. Each pooled copy takes its
    /// own value from that template.
    /// </summary>
    public float Seconds = 1;

    float left;

    /// <summary>
    /// The countdown restarts from Seconds each time the object is re-enabled. A pooled effect that
    /// is reused therefore gets its full time again rather than the leftover from its last use.
    /// </summary>
    void OnEnable()
    {
        left = Seconds;
    }

    void Update()
    {
        left -= Time.deltaTime;
        // The check runs once a frame, so the effect is hidden on the first frame the countdown
        // reaches zero or below. For example, a 1.5 s splash at steady 60 fps steps of about
        // 0.0167 s goes inactive on about the 90th frame.
        if (left <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
