/// <summary>
/// Index into ObjectPool.ObjectsToPool.
/// </summary>
public enum ObjectPoolId
{
    MuzzleFireEffect,
    CannonTrainEffect,
    WaterSplashEffect
}
