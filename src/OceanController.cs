/*
 * Builds a circular ocean out of grid tiles and makes it crumble from the rim inward over time.
 * Start lays tiles on a square grid and keeps only those whose centre lies within the ocean
 * radius. It links each tile to its four grid neighbours and shows waterfalls on every edge with
 * no neighbour. Tiles are also bucketed by their floored distance from the centre. Update shrinks
 * a radius by one unit per second, and whenever that radius floors to a bucket, every tile in it
 * is set to fall after a random delay and is later destroyed. The neighbours of a falling tile
 * show the waterfall on the side facing it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OceanController : MonoBehaviour
{
    public GameObject oceanTilePrefab;
    /// <summary>
    /// World size of one tile and also the grid step, so each side has floor(oceanDiameter /
    /// oceanTileMeshSize) cells (100 / 10 = 10 by default).
    /// </summary>
    public float oceanTileMeshSize = 10f;
    public float oceanDiameter = 100f;
    /// <summary>
    /// Seconds after a tile's fall delay ends before its object is destroyed.
    /// </summary>
    public float oceanTileLifeTime = 4f;

    /// <summary>
    /// Bounds for the random delay before a triggered tile falls; both default to 10, so the delay
    /// is fixed unless the serialized values differ.
    /// </summary>
    public float timeToFallOffRandomMin = 10f;
    public float timeToFallOffRandomMax = 10f;

    List<OceanTile> oceanTilesList;
    
    /// <summary>
    /// Shrinking radius that selects which distance bucket falls next; Start overwrites it with
    /// half the diameter.
    /// </summary>
    float currentRadius = 50f;

    // Key = radius, value = list of oceantiles -> all oceantilesWith a specific radius
    Dictionary<int, List<OceanTile>> radiusDependendOceanTiles;
    /// <summary>
    /// Grid indexed [i, j] along x and z. Cells outside the circle stay null, which is what marks a
    /// missing neighbour.
    /// </summary>
    OceanTile[,] oceanTiles2DMap;

    int amountTilesInXZ;

    void Start()
    {
        currentRadius = oceanDiameter / 2f;
        amountTilesInXZ = Mathf.FloorToInt(oceanDiameter / oceanTileMeshSize);
        oceanTiles2DMap = new OceanTile[amountTilesInXZ, amountTilesInXZ];
        oceanTilesList = new List<OceanTile>();
        // Centres the grid on the origin: with the defaults, the first tile centre sits at -45 and
        // the last at +45 on each axis.
        Vector3 offset = new Vector3(-oceanDiameter / 2f + oceanTileMeshSize / 2, 0, -oceanDiameter / 2f + oceanTileMeshSize / 2);
        radiusDependendOceanTiles = new Dictionary<int, List<OceanTile>>();

        for (int i = 0; i < amountTilesInXZ; i++)
        {
            for (int j = 0; j < amountTilesInXZ; j++)
            {
                Vector3 pos = new Vector3(i * oceanTileMeshSize, 0, j * oceanTileMeshSize) + offset;
                //distance from center
                Vector3 distFromCenter = pos - Vector3.zero;

                //check if inside radius
                if (distFromCenter.sqrMagnitude <= oceanDiameter * oceanDiameter / 4)
                {
                    // InstantiateOcean OceanTile
                    OceanTile oceanTile = Instantiate(oceanTilePrefab, pos, Quaternion.identity, transform).GetComponent<OceanTile>();
                    //deactivates all sidewaterfalls
                    oceanTile.SetWaterfallActiveAllSides(false);
                    oceanTile.SetWaterfallCornerActiveAllSides(false);
                    oceanTiles2DMap[i, j] = oceanTile;
                    oceanTilesList.Add(oceanTile);
                    // Buckets by whole-number distance: a tile centred at (45, 0, 5) is about
                    // 45.28 away and goes into bucket 45. Tiles with the same floored distance
                    // fall together.
                    AddOceanTileToDict(Mathf.FloorToInt(Mathf.Sqrt(distFromCenter.sqrMagnitude)), oceanTile);
                }
                else
                {
                    oceanTiles2DMap[i, j] = null;
                }
            }
        }

        // Neighbour links must exist before the border pass, which treats a null neighbour as an
        // open edge.
        SetOceanTileNeighbours();
        ActivateBoundaryWaterfallsSides();
        Debug.Log("Instantiated");
    }

    // Set the neighbours for each ocean tile based on position in 2d map
    void SetOceanTileNeighbours()
    {
        // Walks every grid cell, including empty ones. A neighbour off the grid edge and a
        // neighbour in an empty cell both come out as null.
        for (int i = 0; i < oceanTiles2DMap.GetLength(0); i++)
        {
            for (int j = 0; j < oceanTiles2DMap.GetLength(1); j++)
            {
                OceanTile currentOceanTile = oceanTiles2DMap[i, j];
                OceanTile rightNeighbour = null;
                OceanTile leftNeighbour = null;
                OceanTile frontNeighbour = null;
                OceanTile backNeighbour = null;

                // Right and left step along i, front and back along j, with front at j - 1.
                if (i < oceanTiles2DMap.GetLength(0) - 1)
                {
                    rightNeighbour = oceanTiles2DMap[i + 1, j];
                }
                else
                {
                    rightNeighbour = null;
                }

                if (i > 0)
                {
                    leftNeighbour = oceanTiles2DMap[i - 1, j];
                }
                else
                {
                    leftNeighbour = null;
                }

                if (j > 0)
                {
                    frontNeighbour = oceanTiles2DMap[i, j - 1];
                }
                else
                {
                    frontNeighbour = null;
                }

                if (j < oceanTiles2DMap.GetLength(1) - 1)
                {
                    backNeighbour = oceanTiles2DMap[i, j + 1];
                }
                else
                {
                    backNeighbour = null;
                }

                // Only real tiles receive links; an empty cell just stays null in the map.
                if (currentOceanTile)
                {
                    currentOceanTile.frontNeighbour = frontNeighbour;
                    currentOceanTile.rightNeighbour = rightNeighbour;
                    currentOceanTile.leftNeighbour = leftNeighbour;
                    currentOceanTile.backNeighbour = backNeighbour;
                }

                
            }
        }
    }


    // Activates boarder waterfalls in begnning
    void ActivateBoundaryWaterfallsSides()
    {
        // Shows a side waterfall wherever a tile has no neighbour on that side, and a corner piece
        // where both adjoining sides are open. For example, a tile missing its right and front
        // neighbours gets both of those side falls plus cornerFrontRight.
        for (int i = 0; i < oceanTilesList.Count; i++)
        {
            // activates boarder waterfalls
            if (!oceanTilesList[i].frontNeighbour)
            {
                oceanTilesList[i].SetFrontActive(true);
            }

            if (!oceanTilesList[i].backNeighbour)
            {
                oceanTilesList[i].SetBackActive(true);
            }

            if (!oceanTilesList[i].rightNeighbour)
            {
                oceanTilesList[i].SetRightActive(true);
            }

            if (!oceanTilesList[i].leftNeighbour)
            {
                oceanTilesList[i].SetLeftActive(true);
            }

            //activates corner boarder waterfalls
            if (oceanTilesList[i])
            {
                if (!oceanTilesList[i].rightNeighbour && !oceanTilesList[i].frontNeighbour)
                {
                    oceanTilesList[i].cornerFrontRight.SetActive(true);
                }

                if (!oceanTilesList[i].leftNeighbour && !oceanTilesList[i].frontNeighbour)
                {
                    oceanTilesList[i].cornerFrontLeft.SetActive(true);
                }

                if (!oceanTilesList[i].leftNeighbour && !oceanTilesList[i].backNeighbour)
                {
                    oceanTilesList[i].cornerBackLeft.SetActive(true);
                }

                if (!oceanTilesList[i].rightNeighbour && !oceanTilesList[i].backNeighbour)
                {
                    oceanTilesList[i].cornerBackRight.SetActive(true);
                }
            }
        }
    }

    // Activates all waterfalls of Ocean Tiles which are directly bordering the current OCeanTile 
    void ActivateNeighbourWaterfallsWhenNecessary(OceanTile oceanTile)
    {
        // Each neighbour shows the side that faces this tile; for example, the right neighbour
        // turns on its left fall. Corner pieces are not changed here.
        if(oceanTile.rightNeighbour)
        {
            oceanTile.rightNeighbour.SetLeftActive(true);
        }

        if(oceanTile.leftNeighbour)
        {
            oceanTile.leftNeighbour.SetRightActive(true);
        }

        if(oceanTile.frontNeighbour)
        {
            oceanTile.frontNeighbour.SetBackActive(true);
        }

        if(oceanTile.backNeighbour)
        {
            oceanTile.backNeighbour.SetFrontActive(true);
        }
    }

    

    void AddOceanTileToDict(int radius, OceanTile oceanTile)
    {
        // Creates the list for a distance the first time that distance is used.
        if(radiusDependendOceanTiles.ContainsKey(radius))
        {
            radiusDependendOceanTiles[radius].Add(oceanTile);
        }
        else
        {
            radiusDependendOceanTiles.Add(radius, new List<OceanTile>());
            radiusDependendOceanTiles[radius].Add(oceanTile);
        }
    }

    void Update()
    {
        //slowly reduce radius
        currentRadius -= Time.deltaTime;

        // Clamped at 20, so tiles in buckets below 20 never fall.
        if(currentRadius < 20f)
        {
            currentRadius = 20f;
        }

        // Runs every frame. A bucket is removed once it fires, so later frames with the same
        // floored radius find nothing.
        StartFallingOff(Mathf.FloorToInt(currentRadius));        
    }

    void StartFallingOff(int currentRadius)
    {
        // Triggers every tile in the bucket for this whole radius, then deletes the bucket so it
        // fires only once.
        if(radiusDependendOceanTiles.ContainsKey(currentRadius))
        {
            foreach (OceanTile oceanTile in radiusDependendOceanTiles[currentRadius])
            {
                ActivateNeighbourWaterfallsWhenNecessary(oceanTile);
                // Unity's float Random.Range includes both ends, so equal bounds give exactly that
                // value.
                float randomTimeToFallOff = Random.Range(timeToFallOffRandomMin, timeToFallOffRandomMax);
                StartCoroutine(DelayedDespawn(randomTimeToFallOff, oceanTile.gameObject));
            }

            radiusDependendOceanTiles.Remove(currentRadius);
        }
    }

    // Despawn ocean tile after delay and add gravity to it
    IEnumerator DelayedDespawn(float timeToFallOff , GameObject obj)
    {
        // timeToFallOff is set right after AddComponent, which is before the handler's Start
        // copies it into remainingTime.
        obj.AddComponent<OceanTileFallOffHandler>();
        obj.GetComponent<OceanTileFallOffHandler>().timeToFallOff = timeToFallOff;

        yield return new WaitForSeconds(timeToFallOff);
        obj.AddComponent<Rigidbody2D>();
        // Destroyed oceanTileLifeTime seconds (4 by default) after the delay ends.
        Destroy(obj, oceanTileLifeTime);
    }
}
