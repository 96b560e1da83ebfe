/*
 * Drives the wind from the networked map state. The server drifts the angle with Perlin noise and
 * sets the strength from a sine wave. Every peer copies both into its WindHandler each physics
 * step once the map entity is attached.
 */
using UnityEngine;
using Bolt;

[RequireComponent(typeof(WindHandler))]
public class WindRandomizer : Singleton<WindRandomizer>
{
    public PerlinNoise DirectionNoise { get; set; }

    public float StrengthTime { get; set; }

    public MapState MapState;

    private WindHandler WindHandler;

    float amplitude = 1;

    void Start()
    {
        DirectionNoise = new PerlinNoise(6, 6, amplitude, 0.01f, 0, 0);
        WindHandler = GetComponent<WindHandler>();
    }

    private void FixedUpdate()
    {
        DirectionNoise.OffsetX += Time.fixedDeltaTime;
        DirectionNoise.OffsetY += Time.fixedDeltaTime;
        StrengthTime += Time.fixedDeltaTime;

        if (MapState.entity.IsAttached)
        {
            if (Singleton<NetworkManager>.Instance.IsServer())
            {
                MapState.state.AngleDegrees += DirectionNoise.GetPerlinAtPosition(0, 0) - amplitude * 0.5f;
                // Strength swings between 1.5 and 3.3, with a period of about 18.8 s.
                MapState.state.Strength = Mathf.Sin(StrengthTime / 3) * 0.9f + 2.4f;
            }
            WindHandler.Direction.AngleDegrees = MapState.state.AngleDegrees;
            WindHandler.Strength = MapState.state.Strength;
        }
    }
}
