/*
 * Shows a smoothed frame rate and, on clients, the network ping, refreshing both about every half
 * second. Each frame moves the averaged frame time 10% of the way toward the latest unscaled frame
 * time, so an average of about 0.0167 seconds shows as 60 FPS.
 */
using TMPro;
using UnityEngine;

public class Statistics : MonoBehaviour
{
    public TextMeshProUGUI FPS;
    public TextMeshProUGUI Ping;

    float timer = 0;

    const float updateTime = 0.5f;

    float deltaTime = 0.0f;
    private void Update()
    {
        timer += Time.deltaTime;

        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

        if (timer > updateTime)
        {
            // The server skips the ping readout.
            if (!NetworkManager.Instance.IsServer())
            {
                Ping.text = "Ping: " + NetworkManager.Instance.GetPing();
            }
            float fps = 1.0f / deltaTime;

            FPS.text = "FPS: " + fps.ToString("f0");

            timer = 0;
        }
    }
}
