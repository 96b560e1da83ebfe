/*
 * Counts remainingTime down each frame from timeToFallOff, which the ocean controller sets when it
 * triggers a tile.
 */
using UnityEngine;

public class OceanTileFallOffHandler : MonoBehaviour
{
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
    }

}
