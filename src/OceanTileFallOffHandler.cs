using UnityEngine;

public class OceanTileFallOffHandler : MonoBehaviour
{
    /// <summary>
    /// Must be set before Start runs, which copies it into remainingTime.
    /// </summary>
    public float timeToFallOff;
    public float remainingTime;

    GameObject waterPlane;

    public void Start()
    {
        remainingTime = timeToFallOff;

        
    }

    private void Update()
    {
        remainingTime -= Time.deltaTime;
        // Goes from 1 at the start to 0 at fall-off, then below 0.
        float relativeTimeLeft = remainingTime / timeToFallOff;
    }

}
