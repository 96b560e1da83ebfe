/*
 * Holds a hazard's type and owning manager, and asks that manager to remove it.
 */
using UnityEngine;

public class DeathZone : MonoBehaviour
{
    public DeathZoneType DeathZoneType { get; set; }
    public DeathZoneManager DeathZoneManager { get; set; }

    public void Remove()
    {
        DeathZoneManager.RemoveDeathZone(this);
    }
}
