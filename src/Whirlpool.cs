/*
 * Networked whirlpool hazard that grows until its size reaches 3, then shrinks until it removes
 * itself. Each owner tick it first updates the replicated size, then pulls every boat inside its
 * radius toward the centre. Boats that reach the inner funnel are destroyed. Every peer rescales
 * the model through the size callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class Whirlpool : Bolt.EntityBehaviour<IDeathZone>
{
    public Transform DarkWhirlpoolModel;

    public bool IsGrowing { get; set; }
    public DeathZone ThisDeathZone { get; set; }

    public override void Attached()
    {
        state.AddCallback("size", OnSizeChanged);
        IsGrowing = true;

        ThisDeathZone = GetComponent<DeathZone>();
    }

    public void OnSizeChanged()
    {
        if (entity.IsAttached)
        {
            // The diameter is size times 8, matching the radius of size * 8 / 2 used for the pull.
            transform.localScale = new Vector3(state.size * 8, transform.localScale.y, state.size * 8);
            DarkWhirlpoolModel.localScale = new Vector3(0.1f, DarkWhirlpoolModel.localScale.y, 0.1f);
        }
    }

    public override void SimulateOwner()
    {
        if (entity.IsAttached)
        {
            UpdateSize();

        }

        if (entity.IsAttached)
        {
            MoveBoats();
        }
    }

    private void MoveBoats()
    {
        List<BoatController> ships = Singleton<GameManager>.Instance.GetBoats();
        foreach (BoatController boat in ships)
        {
            Vector3 direction = boat.transform.position - transform.position;
            float dist = direction.magnitude;

            float normaleRadius = state.size * 8 / 2;
            float funnelRadius = normaleRadius * Constants.DEATHZONE_WHIRLPOOL_KILL_SHIP_RADIUS_PERCENTAGE;

            if (dist < funnelRadius)
            {
                Singleton<GameManager>.Instance.RemoveBoat(boat.state.boatId);
                BoltNetwork.Destroy(boat.gameObject);
            }

            if (dist < normaleRadius)
            {
                // The pull grows as the boat nears the centre and as the whirlpool grows, since
                // the force scales with size / dist.
                boat.GetComponent<Rigidbody>().AddForce(direction.normalized * -1 / dist * Constants.DEATHZONE_WHIRLPOOL_PULL_FORCE * state.size);
            }
        }
    }

    private void UpdateSize()
    {

        // At 0.2 per second, shrinking from 3 back to 0 takes 15 s, and once size is at or below
        // zero the hazard removes itself.
        if (state.size >= 3)
        {
            IsGrowing = false;
        }

        if (IsGrowing)
        {
            state.size += Time.deltaTime * 0.2f;
        }
        else
        {
            state.size -= Time.deltaTime * 0.2f;
        }

        if (state.size <= 0)
        {
            ThisDeathZone.Remove();
        }
    }
}
