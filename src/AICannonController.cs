/*
 * Fires an AI seat's cannon at random: Execute adds frame time to a timer, and when it passes the
 * current wait it presses West or East for a single call.
 */
using UnityEngine;

public class AICannonController
{
    public AIPlayerController aIPlayerController;
    float timer = 0;
    float nextShotTime;
    bool initialized = false;

    public void Execute()
    {
        if (!initialized)
        {
            
            // Integer Range excludes its top, so the first wait is 5 to 9 seconds and later ones 5
            // to 14.
            nextShotTime = Random.Range(5, 10);
            initialized = true;
        }

        if (aIPlayerController.ButtonWest == true)
            aIPlayerController.ButtonWest = false;
        if (aIPlayerController.ButtonEast == true)
            aIPlayerController.ButtonEast = false;
        timer += Time.deltaTime;
        if(timer > nextShotTime)
        {
            if (Random.Range(0, 2) == 0)
                aIPlayerController.ButtonWest = true;
            else
                aIPlayerController.ButtonEast = true;

            nextShotTime = Random.Range(5, 15);
            timer = 0;
        }
    }
}
