/*
 * Samples Unity's 2D Perlin noise at world x/z positions. Coordinates are divided by Width and by
 * Scale, then shifted by the offsets; the constructor's offsetZ is stored as OffsetY. Results lie
 * roughly between 0 and Amplitude.
 */
using UnityEngine;

public class PerlinNoise
{
    public int Width { get; set; }

    public int Height { get; set; }

    public float Amplitude { get; set; }

    public float Scale { get; set; }

    public float OffsetX { get; set; }

    public float OffsetY { get; set; }

    public PerlinNoise(int width, int height, float amplitude, float scale, float offsetX, float offsetZ) {
        Width = width;
        Height = height;
        Amplitude = amplitude;
        Scale = scale;
        OffsetX = offsetX;
        OffsetY = offsetZ;
    }

    public float GetPerlinAtPosition(float x, float z) {
        float rX = ((x / Width) / Scale) + OffsetX;
        float rZ = ((z / Width) / Scale) + OffsetY;
        return Amplitude * Mathf.PerlinNoise(rX, rZ);
    }
}
