/*
 * Holds the textures and flag colours used for boat appearance.
 */
using UnityEngine;

public class Skins : MonoBehaviour
{
    public Texture[] sailTextures;
    public Texture[] flagTextures;
    public Texture[] shipTextures;
    public Color[] flagColors;
}
