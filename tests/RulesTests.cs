/*
 * Checks two gameplay components on their own: each is built inside World.Load so its start-up
 * code runs, then its public state is driven directly. The wind test covers the boost threshold
 * and negative strength; the pool test covers fixed pool sizes and reuse of deactivated copies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RulesTests
{
    [Fact]
    public void WindBoostKeepsItsStateAtExactlyThreeAndTakesANegativeStrengthBySize()
    {
        // Assigned inside the Load callback, so it stays null until World.Load runs it.
        WindHandler wind = null;
        World.Load(() =>
        {
            wind = new GameObject("Wind").AddComponent<WindHandler>();
            wind.WindIndicatorUI = new GameObject("Indicator").AddComponent<Image>();
        });
        Assert.Equal(180, wind.Direction.AngleDegrees);
        Assert.False(wind.IsBoostWind);

        // A strength of exactly 3 does not start a boost.
        wind.Strength = 3f;
        Assert.False(wind.IsBoostWind);
        // A negative value is stored as its size and turns boost on; setting 3 afterwards keeps it
        // on.
        wind.Strength = -4f;
        Assert.True(wind.IsBoostWind);
        Assert.Equal(4f, wind.Strength);
        wind.Strength = 3f;
        Assert.True(wind.IsBoostWind);
    }

    [Fact]
    public void ObjectPoolHandsOutItsFixedCopiesOnly()
    {
        GameObject[] effects = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            effects[i] = Engine.Prefab("Effect" + i, go => go.AddComponent<ParticleSystem>());
        }
        ObjectPool pool = null;
        World.Load(() =>
        {
            pool = new GameObject("ObjectPool").AddComponent<ObjectPool>();
            pool.ObjectsToPool = effects.ToList();
            // Sizes line up by index: two copies of Effect0 and one each of Effect1 and Effect2.
            pool.AmountsToPool = new List<int> { 2, 1, 1 };
        });

        GameObject first = pool.ActivatePooledObject(ObjectPoolId.MuzzleFireEffect, Vector3.one, Quaternion.identity);
        GameObject second = pool.ActivatePooledObject(ObjectPoolId.MuzzleFireEffect);
        // Each name holds the pool index, the clone name and the copy index.
        Assert.Equal("0_Effect0(Clone)_0", first.name);
        Assert.Equal("0_Effect0(Clone)_1", second.name);
        Assert.Equal(Vector3.one, first.transform.position);
        // A third request to a two-copy pool returns null instead of growing the pool.
        Assert.Null(pool.ActivatePooledObject(ObjectPoolId.MuzzleFireEffect));

        // A copy set inactive again goes back into the pool; other pools are apart.
        first.SetActive(false);
        Assert.Same(first, pool.GetPooledObject(ObjectPoolId.MuzzleFireEffect));
        // WaterSplashEffect draws from pool 2, whose single copy is untouched by pool 0's use.
        Assert.Equal("2_Effect2(Clone)_0", pool.ActivatePooledObject(ObjectPoolId.WaterSplashEffect).name);
        Assert.Null(pool.ActivatePooledObject(ObjectPoolId.WaterSplashEffect));
    }
}
