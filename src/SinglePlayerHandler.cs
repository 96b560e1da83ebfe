using UnityEngine;
using Bolt;

public class SinglePlayerHandler : Bolt.GlobalEventListener
{
    void Start()
    {
        // Opening the game scene without a network running starts Bolt in single-player mode. In a
        // real multiplayer session this handler removes itself.
        if (!BoltNetwork.IsRunning)
        {
            BoltLauncher.StartSinglePlayer();
            BoltNetwork.LoadScene("Game");
        }
        else
        {
            if (!BoltNetwork.IsSinglePlayer)
            {
                Destroy(gameObject);
            }
        }
    }
}
