using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RulesTests
{
    [Fact]
    public void DirectionKeepsItsThreeFormsInStep()
    {
        Direction direction = new Direction(90);
        Assert.Equal(Mathf.PI / 2, direction.AngleRadians, 4);
        Assert.Equal(0, direction.NormalVector.x, 4);
        Assert.Equal(1, direction.NormalVector.y, 4);

        direction.AngleRadians = Mathf.PI;
        Assert.Equal(180, direction.AngleDegrees, 3);
        Assert.Equal(-1, direction.NormalVector.x, 4);

        // Vectors are measured from +Y, so (1, 0) reads as 90 degrees and (0, 0) as 0.
        direction.NormalVector = new Vector2(2, 0);
        Assert.Equal(90, direction.AngleDegrees, 3);
        direction.NormalVector = new Vector2(0, 0);
        Assert.Equal(0, direction.AngleDegrees, 3);
    }

    [Fact]
    public void MapRemapsLinearlyAndExtrapolates()
    {
        Assert.Equal(50, ShipMath.Map(5, 0, 10, 0, 100), 3);
        Assert.Equal(-1, ShipMath.Map(0, 0, 10, -1, 1), 3);
        Assert.Equal(200, ShipMath.Map(20, 0, 10, 0, 100), 3);
        Assert.Equal(100, ShipMath.Map(0, 0, 10, 100, 0), 3);
    }

    [Fact]
    public void PerlinNoiseScalesCoordinatesAndAmplitude()
    {
        PerlinNoise noise = new PerlinNoise(100, 100, 2, 0.5f, 0.3f, 0.7f);
        Assert.Equal(2 * Mathf.PerlinNoise(1.3f, 0.7f), noise.GetPerlinAtPosition(50, 0), 5);

        // Moving the offsets walks through the noise smoothly, inside 0..amplitude.
        List<float> samples = new List<float>();
        for (int i = 0; i < 200; i++)
        {
            noise.OffetX += 0.02f;
            samples.Add(noise.GetPerlinAtPosition(0, 0));
        }
        Assert.All(samples, s => Assert.InRange(s, 0f, 2f));
        Assert.True(samples.Zip(samples.Skip(1), (a, b) => Mathf.Abs(a - b)).Max() < 0.2f);
        Assert.True(samples.Max() - samples.Min() > 0.1f);
    }

    [Fact]
    public void WindTurnsBoostOnAboveThreeAndOffBelowIt()
    {
        WindHandler wind = null;
        World.Load(() =>
        {
            wind = new GameObject("Wind").AddComponent<WindHandler>();
            wind.WindIndicatorUI = new GameObject("Indicator").AddComponent<Image>();
        });
        Assert.Equal(180, wind.Direction.AngleDegrees);
        Assert.False(wind.IsBoostWind);

        wind.Strength = 3.3f;
        Assert.True(wind.IsBoostWind);
        Assert.Equal(Color.yellow, wind.WindIndicatorUI.color);

        // Exactly 3 keeps the state; below 3 ends it; a negative strength counts by its size.
        wind.Strength = 3f;
        Assert.True(wind.IsBoostWind);
        wind.Strength = 2.9f;
        Assert.False(wind.IsBoostWind);
        Assert.Equal(Color.white, wind.WindIndicatorUI.color);
        wind.Strength = -4f;
        Assert.True(wind.IsBoostWind);
        Assert.Equal(4f, wind.Strength);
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
            pool.AmountsToPool = new List<int> { 2, 1, 1 };
        });

        GameObject first = pool.ActivatePooledObject(ObjectPoolId.MuzzleFireEffect, Vector3.one, Quaternion.identity);
        GameObject second = pool.ActivatePooledObject(ObjectPoolId.MuzzleFireEffect);
        Assert.Equal("0_Effect0(Clone)_0", first.name);
        Assert.Equal("0_Effect0(Clone)_1", second.name);
        Assert.Equal(Vector3.one, first.transform.position);
        Assert.Null(pool.ActivatePooledObject(ObjectPoolId.MuzzleFireEffect));

        // A copy set inactive again goes back into the pool; other pools are apart.
        first.SetActive(false);
        Assert.Same(first, pool.GetPooledObject(ObjectPoolId.MuzzleFireEffect));
        Assert.Equal("2_Effect2(Clone)_0", pool.ActivatePooledObject(ObjectPoolId.WaterSplashEffect).name);
        Assert.Null(pool.ActivatePooledObject(ObjectPoolId.WaterSplashEffect));
    }

    [Fact]
    public void MessagesExpireAfterFiveSeconds()
    {
        GameObject item = Engine.Prefab("Item", go => go.AddComponent<TextMeshProUGUI>());
        MessageUI ui = null;
        World.Load(() =>
        {
            GameObject canvas = new GameObject("Canvas");
            new GameObject("List").transform.SetParent(canvas.transform);
            canvas.AddComponent<MessageSystem>();
            ui = canvas.AddComponent<MessageUI>();
            ui.MessageSystemItem = item;
        });

        ui.DisplayMessage("first");
        World.Run(3);
        ui.DisplayMessage("second");
        Transform list = ui.transform.GetChild(0);
        Assert.Equal(new[] { "first", "second" }, list.GetComponentsInChildren<TMP_Text>().Select(t => t.text));

        World.Run(2.1f);
        Assert.Equal(new[] { "second" }, list.GetComponentsInChildren<TMP_Text>().Select(t => t.text));
        World.Run(3);
        Assert.Empty(ui.TextList);
        Assert.Equal(0, list.childCount);
    }
}
