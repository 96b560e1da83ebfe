/*
 * Networked shark hazard whose owner steers it toward the nearest boat. Each owner tick it picks
 * the closest boat again when its search timer runs out or when it has no target, turns to face
 * that boat and moves forward at a fixed speed. Reaching kill distance shoves the boat with a
 * large force and removes the shark. Staying at or beyond follow range until the timer runs out
 * also removes it, while coming back into range resets that timer.
 */
using System.Collections.Generic;
using UnityEngine;


public class Shark : Bolt.EntityBehaviour<IDeathZone>
{
    public float TimeRemaining { get; set; } = Constants.DEATHZONE_SHARK_TARGET_OUT_OF_PROXIMITY_REMOVE_SHARK_TIMER;
    public DeathZone ThisDeathZone { get; set; }
    public BoatController Target { get; set; }

    private float targetSearchTimer;

    public override void Attached()
    {
        ThisDeathZone = GetComponent<DeathZone>();
        // Binds the replicated transform to this object so its position and rotation sync to
        // peers.
        state.SetTransforms(state.transform, transform);
    }

    public override void SimulateOwner()
    {
        // The nearest boat is looked for again every second.
        targetSearchTimer -= Time.deltaTime;
        // Target starts null, so the first tick always searches.
        if (targetSearchTimer < 0 || Target == null)
        {
            SearchForTarget();
        }

        if (Target)
        {
            MoveSharkToTarget();
        }

        if (Target)
        {
            if ((Target.transform.position - transform.position).magnitude >= Constants.DEATHZONE_SHARK_TARGET_PROXIMITY_TO_FOLLOW)
            {
                TimeRemaining -= Time.deltaTime;
                if (TimeRemaining <= 0)
                {
                    ThisDeathZone.Remove();
                }
            }
            else
            {
                TimeRemaining = Constants.DEATHZONE_SHARK_TARGET_OUT_OF_PROXIMITY_REMOVE_SHARK_TIMER;
            }
        }

    }

    // Searching for the closest target and follow him
    private void SearchForTarget()
    {
        // With no boats the loop does not run, and Target keeps its previous value.
        float closestBoatDist = float.MaxValue;
        List<BoatController> ships = Singleton<GameManager>.Instance.GetBoats();
        foreach (BoatController boat in ships)
        {
            float magnitude = (boat.transform.position - transform.position).magnitude;
            if (closestBoatDist > magnitude)
            {
                closestBoatDist = magnitude;
                Target = boat;
            }
        }

        targetSearchTimer = Constants.DEATHZONE_SHARK_TARGET_SEARCH_INTERVAL_IN_SECONDS;
    }


    private void MoveSharkToTarget()
    {
        if ((Target.transform.position - transform.position).magnitude < Constants.DEATHZONE_SHARK_KILL_BOAT_DISTANCE)
        {
            Target.GetComponent<Rigidbody>().AddForce(transform.forward * 9000000 * 100, ForceMode.Force);
            Target = null;
            ThisDeathZone.Remove();
        }
        else
        {
            transform.LookAt(Target.transform);
        }

        transform.position += transform.forward * Time.deltaTime * Constants.DEATHZONE_SHARK_MOVE_SPEED;
    }
}
