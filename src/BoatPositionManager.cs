/*
 * Tracks which player holds each of the four boat stations and queues requests for stations
 * already taken. PlayerWishesForPosition either moves the player straight into a free station or
 * adds, replaces or cancels that player's wish. It then calls ResolvePositionWishes, which hands
 * any free station to the earliest queued wish for it. Assignments go through
 * SetPlayerForPosition, which vacates the player's old station and mirrors the new one into the
 * player's replicated state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BoatPositionManager : MonoBehaviour
{

    public GameObject PositionUI { get; set; }

    /// <summary>
    /// One entry per station, created in Start; a null Player means the station is free.
    /// </summary>
    public List<BoatPosition> BoatPositions { get; set; }

    /// <summary>
    /// Pending wishes in the order they were made; this class keeps at most one per player by
    /// removing an old wish before adding a new one.
    /// </summary>
    public List<BoatPosition> PositionWishes { get; set; }


    // Start is called before the first frame update
    void Start()
    {
        PositionUI = GameObject.Find("PositionUI");

        BoatPositions = new List<BoatPosition>
        {
            new BoatPosition(BoatPositionEnum.Paddle),
            new BoatPosition(BoatPositionEnum.Cannon),
            new BoatPosition(BoatPositionEnum.Harpoon),
            new BoatPosition(BoatPositionEnum.Sail)
        };

        PositionWishes = new List<BoatPosition>();
    }


    public void PlayerWishesForPosition(PlayerController player, BoatPositionEnum position)
    {
        //if player is same position, return
        if (GetPlayerFromPosition(position) == player)
        {
            return;
        }

        //if wished position is free player changes position
        if (GetPlayerFromPosition(position) == null)
        {
            SetPlayerForPosition(player, position);
        }
        else //else, if player already wished for another position, update position wish
        {
            //look if player already wished
            var positionWish = PositionWishes.Where(p => p.Player == player).FirstOrDefault();
            
            //if already wished
            if (positionWish != null)
            {
                //remove wish
                PositionWishes.Remove(positionWish);
                player.state.wish = 0;

                // Asking again for the same station cancels the wish, and asking for one's own
                // station only clears it; for example, a player who wishes for Cannon twice ends
                // with no wish.
                if (positionWish.Position != position && position != GetPositionFromPlayer(player).Position)
                {
                    PositionWishes.Add(new BoatPosition(position, player));
                    player.state.wish = (int)position;
                    MessageSystem.DisplayPlayerInvokedPositionWishMessage(player.state.username, GetPositionFromPlayer(player).Position, position);
                }
            }
            else
            {
                // A first wish is queued; the player may hold no station yet.
                PositionWishes.Add(new BoatPosition(position, player));
                player.state.wish = (int)position;
                MessageSystem.DisplayPlayerInvokedPositionWishMessage(player.state.username, (BoatPositionEnum)player.state.position, position);
            }
        }

        // Runs after every call, so a station freed by a move above can go straight to a waiting
        // player.
        ResolvePositionWishes();
    }

    public PlayerController GetPlayerFromPosition(BoatPositionEnum position)
    {
        // Searches by station and returns null when that station is unoccupied.
        return BoatPositions.Where(p => p.Position == position).FirstOrDefault().Player;
    }

    public BoatPosition GetPositionFromPlayer(PlayerController player)
    {
        // Returns null when the player holds no station.
        return BoatPositions.Where(p => p.Player == player).FirstOrDefault();
    }

    public void SetPlayerForPosition(PlayerController player, BoatPositionEnum position)
    {
        var positionWish = GetPositionFromPlayer(player);
        if (positionWish != null)
        {
            positionWish.Player = null;
        }

        // The message reads the old station from state before it is overwritten below.
        MessageSystem.DisplayPlayerChangedPositionMessage(player.state.username, (BoatPositionEnum)player.state.position, position);

        BoatPositions.Where(p => p.Position == position).FirstOrDefault().Player = player;
        player.state.position = (int)position;
    }

    public void ResolvePositionWishes()
    {
        // Iterates over a copy so wishes can be removed during the loop; when two wishes want the
        // same station, the earlier one wins because its assignment fills the station first.
        foreach (var wish in PositionWishes.ToList())
        {
            if (GetPlayerFromPosition(wish.Position) == null)
            {
                SetPlayerForPosition(wish.Player, wish.Position);
                PositionWishes.Remove(wish);
                wish.Player.state.wish = 0;
            }
        }
    }
}
