/*
 * One ocean grid cell with separately switchable waterfall pieces for its four sides and four
 * corners. It also holds links to its grid neighbours, which OceanController fills in. The
 * set-active methods toggle those GameObjects, and the all-sides methods switch the four sides or
 * the four corners at once.
 */
using UnityEngine;

public class OceanTile : MonoBehaviour
{

    public GameObject waterPlane;

    public GameObject waterFallLeft;
    public GameObject waterFallRight;
    public GameObject waterFallBack;
    public GameObject waterFallFront;

    // Corner between 2 normal Waterfalls
    public GameObject cornerFrontRight;
    public GameObject cornerFrontLeft;
    public GameObject cornerBackRight;
    public GameObject cornerBackLeft;


    /// <summary>
    /// Filled at runtime from the grid rather than in the Inspector. Null means there is no tile on
    /// that side, which the controller treats as an open edge.
    /// </summary>
    [HideInInspector]
    public OceanTile rightNeighbour;
    [HideInInspector]
    public OceanTile leftNeighbour;
    [HideInInspector]
    public OceanTile backNeighbour;
    [HideInInspector]
    public OceanTile frontNeighbour;


    public void SetWaterfallActiveAllSides(bool active)
    {
        waterFallRight.SetActive(active);
        waterFallLeft.SetActive(active);
        waterFallFront.SetActive(active);
        waterFallBack.SetActive(active);
    }


    public void SetWaterfallCornerActiveAllSides(bool active)
    {
        cornerFrontRight.SetActive(active);
        cornerFrontLeft.SetActive(active);
        cornerBackRight.SetActive(active);
        cornerBackLeft.SetActive(active);
    }

    public void SetLeftActive(bool active)
    {
        waterFallLeft.SetActive(active);
    }

    public void SetRightActive(bool active)
    {
        waterFallRight.SetActive(active);
    }

    public void SetBackActive(bool active)
    {
        waterFallBack.SetActive(active);
    }

    public void SetFrontActive(bool active)
    {
        waterFallFront.SetActive(active);
    }
}
