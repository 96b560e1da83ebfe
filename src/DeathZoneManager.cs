/*
 * Spawns shark and whirlpool hazards as networked entities around the map centre and keeps a list
 * of the live ones. Update counts up a 0.1 s cooldown, caps the live count by the shared map
 * radius, and spawns only on the server outside the warm-up phase. The parameterless
 * CreateDeathZone picks a type and spawn distance from the radius, then the overload instantiates
 * the prefab and links it back here. DeathZone.Remove can then call RemoveDeathZone, which drops
 * the hazard from the list and destroys the entity.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeathZoneManager : MonoBehaviour
{
    public GameObject DeathZonePrefabShark;
    public GameObject DeathZonePrefabWhirlpool;

    public MapState MapState;

    List<DeathZone> DeathZones;
    
    float lastDeathZoneGenerated = 0;

    void Start()
    {
        DeathZones = new List<DeathZone>();
    }

    void Update()
    {
        // Spawns the Death zone at a random location on the map
        lastDeathZoneGenerated += Time.deltaTime;
        if (lastDeathZoneGenerated > 0.1f)
        {
            // Cap on live hazards: a radius of 100 gives 25, and any radius of 40 or less allows
            // only one.
            int deathZonesActiveMax = MapState.state.Radius > 40 ? (int) MapState.state.Radius / 4 : 1;

            if (DeathZones.Count < deathZonesActiveMax && Singleton<NetworkManager>.Instance.IsServer() && !Singleton<GameManager>.Instance.IsWarmUpPhase)
            {
                DeathZones.Add(CreateDeathZone());

                // The timer resets only after a spawn, so while the cap is reached it keeps
                // growing, and a new hazard appears on the first frame after one is removed.
                lastDeathZoneGenerated = 0;
            }
        }
    }


    public DeathZone CreateDeathZone()
    {
        DeathZoneType deathZoneType = DeathZoneType.Shark;
        float maxDistance = MapState.state.Radius;

        // Above radius 120, a fifth of spawns are whirlpools, and the spawn distance shrinks to
        // RedZoneRadius (radius minus 80).
        if (MapState.state.Radius > 120)
        {
            float randomDeathZone = Random.Range(0f, 1f);
            maxDistance = MapState.RedZoneRadius;
            if (randomDeathZone <= 0.2f)
            {
                deathZoneType = DeathZoneType.Whirlpool;
            }
            else
            {
                deathZoneType = DeathZoneType.Shark;
            }
        }

        // Below radius 40, every spawn is a whirlpool, and RedZoneRadius is 0 here, so it spawns
        // at the centre.
        if (MapState.state.Radius < 40)
        {
            deathZoneType = DeathZoneType.Whirlpool;
            maxDistance = MapState.RedZoneRadius;
        }

        // Picks a random angle and scales its sine and cosine by independent random lengths up to
        // maxDistance, on the y = 0 plane.
        float randomDegree = Random.Range(0f, 2 * Mathf.PI);
        float x = Mathf.Sin(randomDegree) * Random.Range(0f, maxDistance);
        float z = Mathf.Cos(randomDegree) * Random.Range(0f, maxDistance);

        return CreateDeathZone(deathZoneType, new Vector3(x, 0, z));
    }


    public DeathZone CreateDeathZone(DeathZoneType type, Vector3 position)
    {
        DeathZone deathZone;
        switch (type)
        {
            case DeathZoneType.Shark:
                deathZone = BoltNetwork.Instantiate(BoltPrefabs.Shark, position, Quaternion.identity).GetComponent<DeathZone>();
                break;
            case DeathZoneType.Whirlpool:
                deathZone = BoltNetwork.Instantiate(BoltPrefabs.Whirlpool, position, Quaternion.identity).GetComponent<DeathZone>();
                break;
            // Unknown types fall back to the shark prefab.
            default:
                deathZone = BoltNetwork.Instantiate(BoltPrefabs.Shark, position, Quaternion.identity).GetComponent<DeathZone>();
                break;
        }

        // The back-reference lets the hazard remove itself through RemoveDeathZone.
        deathZone.DeathZoneType = type;
        deathZone.DeathZoneManager = this;

        return deathZone;
    }

    public void RemoveDeathZone(DeathZone toRemove)
    {
        // Removing it from the list frees a slot under the spawn cap.
        DeathZones.Remove(toRemove);
        BoltNetwork.Destroy(toRemove.gameObject);
    }
}
