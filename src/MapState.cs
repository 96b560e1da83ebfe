/*
 * Networked map state: when the entity attaches, the server sets the starting radius and the
 * warm-up flag. Once warm-up ends, it shrinks the radius each owner tick while the radius is at
 * least MAP_MIN_SIZE. RedZoneRadius is recomputed alongside on the owner only. Every peer
 * registers callbacks that rescale the map circle and toggle the warm-up UI when those replicated
 * values change.
 */
using UnityEngine;

public class MapState : Bolt.EntityBehaviour<IMap>
{
    public GameObject WarmUpUI;

    public float RedZoneRadius { get; set; }

    public override void Attached()
    {

        if (Singleton<NetworkManager>.Instance.IsServer())
        {
            // warmup phase
            state.Radius = Constants.MAP_START_RADIUS;
            CalculateRedZoneRadius();
            state.WarmUp = true;
        }

        //functions
        state.AddCallback("Radius", OnRadiusChanged);
        state.AddCallback("WarmUp", OnWarmUpChanged);
    }

    public override void SimulateOwner()
    {
        if (!state.WarmUp)
        {
            if (state.Radius >= Constants.MAP_MIN_SIZE)
            {
                state.Radius -= Time.deltaTime * Constants.MAP_SIZE_DECREASE_SPEED;
                CalculateRedZoneRadius();
            }
        }

    }

    private void CalculateRedZoneRadius()
    {

        // A radius of 130 gives 50, and anything at or under 80 gives 0.
        RedZoneRadius = Mathf.Max(0, state.Radius - 80);
    }


    private void OnRadiusChanged()
    {
        // change circle scale
        transform.localScale = new Vector3(state.Radius * 2 / Constants.MAP_MESH_SCALE, transform.localScale.y, state.Radius * 2 / Constants.MAP_MESH_SCALE);
    }

    private void OnWarmUpChanged()
    {
        if (state.WarmUp)
        {
            // turn on warmup UI
            WarmUpUI.SetActive(true);
        }
        else
        {
            // change warmup ui
            GetComponent<AudioSource>().Play();
            WarmUpUI.SetActive(false);
        }
    }
}
