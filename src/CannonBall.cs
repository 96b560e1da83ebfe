/*
 * Drives a networked cannonball from launch to despawn. Attached binds its transform and callbacks
 * and starts pooled muzzle-fire and trail effects. The replicated boat id, mode and scale then
 * pick the firing sound, color and size. Update counts the ball's lifetime and despawns Regular
 * and MegaPush balls after their time limit. Triggers either reflect the ball off an active shield
 * or push a layer-10 object it hits and despawn it according to its mode, and DeactivateCannonball
 * hides the object and destroys its network entity.
 */
using Bolt;
using UnityEngine;

public class CannonBall : EntityBehaviour<ICannonBall>
{
    public GameObject MuzzleFireEffect;
    public GameObject TrainEffect;
    public GameObject WaterSplashEffect;

    /// <summary>
    /// Seconds alive; a parry resets it to zero, so a reflected ball gets a fresh lifetime.
    /// </summary>
    private float timer = 0;
    private Rigidbody rigidbody;
    /// <summary>
    /// Set once a shield reflects the ball; after that, even the firing boat's own shield reflects
    /// it.
    /// </summary>
    private bool hasBeenParried;

    private AudioSource shieldSound;
    private AudioSource hitSound;

    public CannonBallMode Mode { 
        get { return (CannonBallMode)state.Mode; }
        set { state.Mode = (int)value; } 
    }

    public float Scale
    {
        get { return state.Scale; }
        set { state.Scale = value; }
    }

    public GameObject MuzzleFire { get; set; }

    public GameObject Train { get; set; }

    public GameObject WaterSplash { get; set; }

    public GameObject ParentBoat { get; set; }

    public override void Attached()
    {
        // Relies on component order: the first AudioSource is the shield sound and the second is
        // the hit sound.
        shieldSound = GetComponents<AudioSource>()[0];
        hitSound = GetComponents<AudioSource>()[1];

        state.SetTransforms(state.Transform, transform);

        state.AddCallback("Mode", OnCannonBallModeChanged);
        state.AddCallback("Scale", OnScaleChanged);

        state.AddCallback("boatId", OnBoatIdChanged);

        rigidbody = GetComponent<Rigidbody>();

        Activate();
    }

    private void OnBoatIdChanged()
    {
        // Clients learn the firing boat only from the replicated id.
        BoatController boat = GameManager.Instance.GetBoatById(state.boatId);
        // Kept so a shield can tell its own boat's shots from others.
        ParentBoat = boat.gameObject;
        if(state.isSalve)
        {
            boat.SoundContainer.GetComponents<AudioSource>()[(int)ShipSoundEnum.Sound.CannonSalve].Play();
        } else
        {
            int[] availableSounds = { (int)ShipSoundEnum.Sound.CannonShotA, (int)ShipSoundEnum.Sound.CannonShotB, (int)ShipSoundEnum.Sound.CannonShotC, (int)ShipSoundEnum.Sound.CannonShotD, (int)ShipSoundEnum.Sound.CannonShotE };
            // Picks one of the five shot sounds; the upper bound is exclusive.
            int rand = Random.Range(0, availableSounds.Length);
            boat.SoundContainer.GetComponents<AudioSource>()[availableSounds[rand]].Play();
        }
    }

    public void Activate()
    {
        MuzzleFire = ObjectPool.Instance.ActivatePooledObject(ObjectPoolId.MuzzleFireEffect, transform.position, transform.rotation * Quaternion.Euler(90, 0, 0));
        Train = ObjectPool.Instance.ActivatePooledObject(ObjectPoolId.CannonTrainEffect, transform.position, transform.rotation * Quaternion.Euler(-90, 0, 0), transform.lossyScale);
        // Parenting the trail makes it follow the ball.
        Train.transform.parent = transform;
    }

    private void OnScaleChanged()
    {
        // Ignores scale changes that arrive before the entity is attached.
        if (entity.IsAttached)
        {
            transform.localScale = new Vector3(state.Scale, state.Scale, state.Scale);
        }
    }

    void OnCannonBallModeChanged()
    {
        switch(Mode)
        {
            case CannonBallMode.Regular:
                GetComponent<MeshRenderer>().material.color = Color.black;
                break;

            case CannonBallMode.NoDespawn:
                GetComponent<MeshRenderer>().material.color = new Color(0, 0.1f, 0.4f);
                break;

            case CannonBallMode.MegaPush:
                GetComponent<MeshRenderer>().material.color = new Color(0.4f, 0, 0.1f);
                break;
        }
    }

    void FixedUpdate()
    {
    }

    public void TriggerSplashEffect()
    {
        ObjectPool.Instance.ActivatePooledObject(ObjectPoolId.WaterSplashEffect, transform.position, transform.rotation, transform.lossyScale);
        MuzzleFire.GetComponent<ParticleSystem>().Stop();
        Train.GetComponent<ParticleSystem>().Stop();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        if(entity.IsAttached && Mode == CannonBallMode.Regular)
        {
            // Lifetime grows with size: at a lossy scale of 1 the ball lasts twice the base timer.
            // NoDespawn balls have no time limit here.
            if (timer >= Constants.SHIP_CANNON_DESPAWN_TIMER * (transform.lossyScale.x + 1)) {
                DeactivateCannonball();
            }
        }

        if(entity.IsAttached && Mode == CannonBallMode.MegaPush)
        {
            if (timer >= Constants.SHIP_CANNON_DESPAWN_TIMER_MEGAPUSH) {
                DeactivateCannonball();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        var isShield = false;
        if(other.gameObject.CompareTag("Shield") && other.gameObject.GetComponentInParent<BoatController>().state.ShieldActive)
        {
            isShield = true;

            // The shield's grandparent is its boat, so a boat's own shield lets its unparried
            // shots pass.
            if (other.gameObject.transform.parent.parent.gameObject != ParentBoat || hasBeenParried)
            {
                hasBeenParried = true;
                // Reversing the velocity sends the ball straight back, and the trail is turned 180
                // degrees to match.
                rigidbody.velocity = -rigidbody.velocity;
                timer = 0;
                other.gameObject.GetComponentInParent<ShieldController>().HitShield();
                Train.transform.Rotate(new Vector3(0, 0, 180));
                shieldSound.Play();
            }
        }

        // Layer 10 is handled only when no active shield took the ball in this call. The force is
        // the base knockback times 2 for NoDespawn, 3 for MegaPush and 1 for Regular.
        if(other.gameObject.layer == 10 && !isShield)
        {
            switch(Mode)
            {
                case CannonBallMode.NoDespawn:
                    other.GetComponent<Rigidbody>().AddForce(Vector3.Normalize(rigidbody.velocity) * Constants.SHIP_CANNON_BALL_KNOCKBACK_FORCE * 2f);
                    // NoDespawn balls keep flying after the push unless the object hit has an
                    // anchored AnchorController.
                    if (other.gameObject.GetComponentInChildren<AnchorController>().IsAnchored)
                    {
                        DeactivateCannonball();
                    }
                    break;

                case CannonBallMode.MegaPush:
                    other.GetComponent<Rigidbody>().AddForce(Vector3.Normalize(rigidbody.velocity) * Constants.SHIP_CANNON_BALL_KNOCKBACK_FORCE * 3f);
                    DeactivateCannonball();
                    break;

                case CannonBallMode.Regular:
                    other.GetComponent<Rigidbody>().AddForce(Vector3.Normalize(rigidbody.velocity) * Constants.SHIP_CANNON_BALL_KNOCKBACK_FORCE);
                    DeactivateCannonball();
                    break;
            }
        }

        // Skips the hit sound in the first 0.2 seconds after launch or a parry, and never starts
        // it while it is already playing.
        if(timer >= 0.2f && !hitSound.isPlaying)
        {
            hitSound.Play();
        }
    }

    private void DeactivateCannonball()
    {
        // Reuses the muzzle-fire effect as a puff at the point of removal.
        ObjectPool.Instance.ActivatePooledObject(ObjectPoolId.MuzzleFireEffect, transform.position, transform.rotation * Quaternion.Euler(90, 0, 0));
        gameObject.SetActive(false);
        timer = 0;
        hasBeenParried = false;

        // Only an attached entity is destroyed over the network; otherwise the object is just
        // hidden with its timer and parry flag cleared.
        if(entity.IsAttached)
        {
            BoltNetwork.Destroy(entity.gameObject);
        }
    }
}
