/*
 * Names the ship sound variants: lettered alternatives of sail, harpoon, paddle and cannon sounds,
 * plus a single cannon salve entry. The class only wraps the enum.
 */
using UnityEngine;

public class ShipSoundEnum : MonoBehaviour
{
    public enum Sound
    {
        SailDownA,
        SailDownB,
        SailDownC,
        SailUpA,
        SailUpB,
        SailUpC,
        HarpoonShootA,
        HarpoonShootB,
        PaddleA,
        PaddleB,
        PaddleC,
        PaddleD,
        PaddleE,
        PaddleF,
        PaddleG,
        PaddleH,
        PaddleI,
        PaddleJ,
        CannonSalve,
        CannonShotA,
        CannonShotB,
        CannonShotC,
        CannonShotD,
        CannonShotE
    }
}
