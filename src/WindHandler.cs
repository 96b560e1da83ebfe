/*
 * Holds the current wind as a direction plus a non-negative strength and shows it on a UI arrow.
 * Setting Strength stores its absolute value and flips the boost flag and arrow colour when it
 * crosses WIND_STRENGTH_TO_BE_BOOSTWIND. The Wind vector property converts to and from direction
 * and strength. Each frame, the arrow is rotated relative to the local boat's heading and scaled
 * by strength.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindHandler : MonoBehaviour
{
    public bool IsBoostWind { get; set; }
    public Image WindIndicatorUI;
    public Material normalWindMaterial;
    public Material boostWindMaterial;
    public Direction Direction { get; set; }

    float _strength;
    public float Strength
    {
        get
        {
            return _strength;
        }
        set
        {
            _strength = Mathf.Abs(value);
            // A strength exactly equal to the threshold changes neither way, so the flag keeps its
            // last state.
            if (IsBoostWind && _strength < Constants.WIND_STRENGTH_TO_BE_BOOSTWIND)
            {
                IsBoostWind = false;
                WindIndicatorUI.color = Color.white;
            }
            if (!IsBoostWind && _strength > Constants.WIND_STRENGTH_TO_BE_BOOSTWIND)
            {
                IsBoostWind = true;
                WindIndicatorUI.color = Color.yellow;
            }
        }
    }

    public Vector2 Wind
    {
        get
        {
            return Direction.NormalVector * Strength;
        }
        set
        {
            Direction.NormalVector = value.normalized;
            Strength = value.magnitude;
        }
    }

    void Start()
    {
        Direction = new Direction(180);
        Strength = 1;
    }

    void Update()
    {
        UpdateWindIndicatorUI();
    }

    private void UpdateWindIndicatorUI()
    {
        if (!Singleton<GameManager>.Instance || !Singleton<GameManager>.Instance.LocalPlayer || !Singleton<GameManager>.Instance.LocalPlayer.BoatController)
            return;
        WindIndicatorUI.transform.rotation = Quaternion.Euler(0f, 0f, -Direction.AngleDegrees - 90f + 70 + Singleton<GameManager>.Instance.LocalPlayer.BoatController.transform.rotation.eulerAngles.y);
        // A strength of 2.4 draws the arrow at scale 0.48.
        WindIndicatorUI.transform.localScale = new Vector3(Strength * 0.2f, Strength * 0.2f, 1);
    }

    public void Print()
    {
        Debug.Log("Wind: degrees(" + Direction.AngleDegrees + ") radians(" + Direction.AngleRadians + ") direction(" + Direction.NormalVector.x + "/" + Direction.NormalVector.y + ") strength(" + Strength + ")");
    }
}
