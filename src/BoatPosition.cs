/*
 * Pairs a boat station with the player holding it or wishing for it; the one-argument constructor
 * leaves Player null, which marks a free station.
 */
using UnityEngine;

public class BoatPosition
{
    public BoatPositionEnum Position { get; set; }

    public PlayerController Player { get; set; }

    public BoatPosition(BoatPositionEnum position, PlayerController player)
    {
        Position = position;
        Player = player;
    }

    public BoatPosition(BoatPositionEnum position)
    {
        Position = position;
    }

}
