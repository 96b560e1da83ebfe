/*
 * Session registry for the game: a dictionary of networked boats keyed by boat id, the local
 * player, and the placing, plus scene lookups of boats and players by tag. RemoveBoat ends the
 * round by broadcasting a Bolt game-over event once at most one boat remains. Boats is created in
 * Start, so calling Clear, Restart or RemoveBoat before Start would throw on a null dictionary.
 */
using Bolt;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    public bool IsWarmUpPhase { get; set; } = true;

    public int placing { get; set; } = -1;
    public PlayerController LocalPlayer { get; set; } 
    public Dictionary<int, BoltEntity> Boats { get; set; } 

    void Start()
    {
        Boats = new Dictionary<int, BoltEntity>();
    }

    public void Clear() {
        LocalPlayer = null;
        Boats.Clear();
        placing = -1; 
    }

    public List<BoatController> GetBoats() {
        
        List<BoatController> boats = new List<BoatController>();

        // Scans the scene on every call. An object tagged Boat that has no BoatController adds a
        // null entry.
        foreach (GameObject boat in GameObject.FindGameObjectsWithTag("Boat")) {
            boats.Add(boat.GetComponent<BoatController>());
        }
        return boats;
    }

    public BoatController GetBoatById(int id) {
        foreach (BoatController boat in GetBoats()) {
            // Skips null or destroyed entries. If two boats share an id, the first one found wins.
            if (boat && boat.state.boatId == id) {
                return boat;
            }
        }
        return null;
    }

    public List<PlayerController> GetPlayers()
    {
        List<PlayerController> players = new List<PlayerController>();

        foreach (GameObject player in GameObject.FindGameObjectsWithTag("Player"))
        {
            players.Add(player.GetComponent<PlayerController>());
        }
        return players;
    }

    public List<PlayerController> GetPlayersByBoatId(int id) {
        List<PlayerController> players = new List<PlayerController>();
        foreach (var player in GetPlayers()) {
            if (player != this && player.state.boat == id) {
                players.Add(player);
            }
        }
        return players; 
    }

    public void Restart()
    {
        foreach (KeyValuePair<int, BoltEntity> boat in Boats)
        {
            BoltNetwork.Destroy(boat.Value.gameObject);
        }

        Boats.Clear();
        // Reset after the loop: the local boat's Detached sets placing.
        placing = -1;
    }

    public void RemoveBoat(int boatId)
    {
        Boats.Remove(boatId);

        if (Boats.Count <= 1)
        {
            // Example: removing boat 2 from {1,2} leaves {1}, so the winner is 1. Removing the
            // last boat gives -1. The event is sent again on every later call while at most one
            // boat remains.
            int winnerBoatId = Boats.Count == 1 ? Boats.Keys.First() : -1;

            var gameOverEvent = SendGameOverEvent.Create();
            gameOverEvent.winnerBoatId = winnerBoatId;
            gameOverEvent.Send();
        }
    }
}
