using UnityEngine;
using Bolt;

public class SinglePlayerHandler : Bolt.GlobalEventListener
{
    void Start()
    {
        // Opening the game scene without a network running starts Bolt in single-player mode, and
        // the scene loads once that start is done. In a real multiplayer session this handler
        // removes itself.
        if (!BoltNetwork.IsRunning)
        {
            BoltLauncher.StartSinglePlayer();
        }
        else
        {
            if (!BoltNetwork.IsSinglePlayer)
            {
                Destroy(gameObject);
            }
        }
    }

    public override void BoltStartDone()
    {
        BoltNetwork.LoadScene("Game");
    }
}
