/*
 * Starts the Discord integration when this object's Start runs.
 */
using UnityEngine;

public class InitializeManager : MonoBehaviour
{
    private void Start()
    {
        DiscordManager.Instance.Initialize();
    }
}
