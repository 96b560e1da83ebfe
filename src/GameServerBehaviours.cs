/*
 * Server-side setup and seating for the Game scene. On load the server creates boat 0 for its own
 * player, then boats 1 to 24 each filled with bots. Each client that finishes loading gets a
 * player entity and the lowest free seat, and completing a boat's count removes that boat's bots.
 * RestartGame rebuilds the boats and reseats players; a disconnect destroys the leaver's player.
 */
using Bolt;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[BoltGlobalBehaviour(BoltNetworkModes.Server, "Game")]
public class GameServerBehaviours : GlobalEventListener
{
    /// <summary>
    /// Remote connections only; the host's own player is held in thisPlayer.
    /// </summary>
    Dictionary<BoltConnection, BoltEntity> players = new Dictionary<BoltConnection, BoltEntity>();
    private BoltEntity thisPlayer;
    private MapState mapState;
    /// <summary>
    /// Bots are added boat by boat, so bots of a boat sit together and lower boats come first.
    /// </summary>
    List<BoltEntity> bots = new List<BoltEntity>();

    public override void SceneLoadLocalDone(string scene, IProtocolToken token)
    {
        mapState = GameObject.Find("Water").GetComponent<MapState>();
       
        //Server
        CreateBoat(0);

        // Spawn player
        BoltEntity player = BoltNetwork.Instantiate(BoltPrefabs.Player);
        PlayerController playerController = player.GetComponent<PlayerController>();
        playerController.state.username = PlayerPrefs.GetString("username");
        playerController.state.boat = 0;
        playerController.state.position = 0;
        thisPlayer = player;
        player.TakeControl();

        // Get the current number of players on a boat from the playerprefs
        int playersOnBoat = PlayerPrefs.GetInt("PlayersOnBoat", 4);

        // Spawn Boats
        for (int i = 1; i < 25; i++)
        {
            CreateBoat(i);

            // The j-th bot on a boat takes positions[j]; with 2 per boat the bots take seats 3 and
            // 1.
            int[] positions = new int[] { 3, 1, 2, 4 };
            for (int j = 0; j < playersOnBoat; j++)
            {
                BoltEntity botAI = BoltNetwork.Instantiate(BoltPrefabs.AIPlayer);
                AIPlayerController aiController = botAI.GetComponent<AIPlayerController>();
                aiController.state.username = "Bot " + i;
                aiController.state.boat =  i;
                aiController.state.position = positions[j];
                thisPlayer = player;
                botAI.TakeControl();

                bots.Add(botAI);
            }
        }

        // Lobby size is the per-boat count times 25 boats, 100 with the default of 4.
        DiscordManager.Instance.CreateLobby(playersOnBoat * 25);
    }

    public override void SceneLoadRemoteDone(BoltConnection connection, IProtocolToken token)
    {
        int playersOnBoat = PlayerPrefs.GetInt("PlayersOnBoat", 4);

        // With 4 per boat, the 4th joiner sees (3 + 1) % 4 == 0 and clears boat 1, the boat that
        // joiner is seated on below.
        if ((players.Count + 1) % playersOnBoat == 0)
        {
            int currentBoat = (players.Count + 1) / playersOnBoat;
            // Bots are removed from the front while they belong to that boat; the loop also stops
            // on an empty list.
            while (bots.Count > 0 && bots[0].GetComponent<AIPlayerController>().state.boat == currentBoat)
            {
                BoltNetwork.Destroy(bots[0]);
                bots.RemoveAt(0);
            }
        }
        BoltEntity player = BoltNetwork.Instantiate(BoltPrefabs.Player);
        player.AssignControl(connection);
        players.Add(connection, player);

        // Set boat and Position
        PlayerController playerController = player.GetComponent<PlayerController>();
        // The joiner takes the lowest join slot that no other joiner holds, which is the join count
        // while no one has left. For example, the 4th joiner with 4 per boat gets boat 1, seat 0.
        List<int> takenSlots = players.Values.Select(p => p.GetComponent<PlayerController>().state).Select(seat => seat.boat * playersOnBoat + seat.position).ToList();
        // Starting at 1 skips slot 0, which is boat 0, seat 0, held by the host.
        int slot = 1;
        while (takenSlots.Contains(slot))
        {
            slot++;
        }
        playerController.state.boat = slot / playersOnBoat;
        playerController.state.position = slot % playersOnBoat;
        // The count is taken after adding the joiner and includes the host.
        DiscordManager.Instance.UpdateLobbyUsers(players.Count + 1);
    }

    

    private BoltEntity CreateBoat(int id)
    {
        BoltEntity boat = BoltNetwork.Instantiate(BoltPrefabs.Boat, GetBoatSpawnPosition(id), Quaternion.identity);
        boat.GetComponent<BoatController>().state.boatId = id;
        // The boat faces the map centre, then only its yaw is kept so it sits level at spawn
        // height.
        boat.transform.LookAt(Vector3.zero);
        boat.transform.rotation = Quaternion.Euler(0, boat.transform.rotation.eulerAngles.y, 0);
        GameManager.Instance.Boats.Add(id, boat);
        return boat;
    }

    public void RestartGame()
    {
        mapState.state.Radius = Constants.MAP_START_RADIUS;
        GameManager.Instance.Restart();
        
        CreateBoat(0);

        int index = 1;
        int lastboat = 1;
        int playersOnBoat = PlayerPrefs.GetInt("PlayersOnBoat", 4);

        foreach (KeyValuePair<BoltConnection, BoltEntity> player in players)
        {
            // Only every playersOnBoat-th player in dictionary order gets a new boat and seat;
            // with 4 per boat the 4th and 8th take boats 1 and 2 at seat 0.
            if (index % playersOnBoat == 0)
            {
                int boatId = index / playersOnBoat;
                CreateBoat(boatId);
                lastboat++;
                PlayerController playerController = player.Value.GetComponent<PlayerController>();
                playerController.state.boat = index / playersOnBoat;
                playerController.state.position = index % playersOnBoat;
                player.Value.AssignControl(player.Key);
            }
            index++;
        }
        // Ids after the boats made in the loop are filled up to 24.
        for (int j = lastboat; j < 25; j++)
        {
            CreateBoat(j);
        }

        // The host's player goes back to boat 0 before the restart event reaches all peers.
        thisPlayer.GetComponent<PlayerController>().SpectateMode = false;
        thisPlayer.GetComponent<PlayerController>().state.boat = 0;
        RestartEvent evnt = RestartEvent.Create();
        evnt.Send();
    }

    public override void Disconnected(BoltConnection connection)
    {
        // The leaver's player goes too, which frees its seat.
        if (players.TryGetValue(connection, out BoltEntity player))
        {
            BoltNetwork.Destroy(player);
        }
        // Dropping the entry frees its slot for the next joiner's search.
        players.Remove(connection);
    }

    // Server
    public override void OnEvent(SendUserData evnt)
    {
        // The sender must already have an entry, as the dictionary indexer throws
        // KeyNotFoundException otherwise.
        players[evnt.RaisedBy].GetComponent<PlayerController>().state.username = evnt.username;
    }

    Vector3 GetBoatSpawnPosition(int id)
    {
        int spawnRadius = 160;
        // Boats sit 14 degrees apart on a circle of radius 160: id 0 at (160, 0.8, 0), id 1 at
        // about (155.2, 0.8, 38.7), and ids 0 to 24 span 336 degrees.
        float angle = (14 * id * Mathf.PI) / 180;
        Vector2 boatPosition = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
        return new Vector3(boatPosition.x * spawnRadius, 0.8f, boatPosition.y * spawnRadius);
    }
}
