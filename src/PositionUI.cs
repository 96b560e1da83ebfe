/*
 * Shows the crew seat overview while the local player holds the right shoulder button.
 * UpdateSwitchPositionsUI recolours it: every seat starts white and blank, each seat taken by a
 * player turns red and shows that player's username, and the caller's own seat turns green. Seats
 * are numbered from 1, so seat n uses positionUIs[n - 1] and only values from 1 to
 * positionUIs.Count are expected.
 */
using System.Collections.Generic;
using UnityEngine;

public class PositionUI : MonoBehaviour
{
    public GameObject positionUI;
    public List<GameObject> positionUIs;

    void Update()
    {
        // Visibility only updates while the window has focus and a local player exists, so
        // otherwise the panel stays as it was.
        if (Application.isFocused)
        {
            if (GameManager.Instance.LocalPlayer)
            {
                bool shoulder = GameManager.Instance.LocalPlayer.GetComponent<InputManager>().buttonRightShoulder;
                if (shoulder)
                {
                    positionUI.SetActive(true);
                }
                else
                {
                    positionUI.SetActive(false);
                }
            }
        }
    }

    public void UpdateSwitchPositionsUI(int currentPosition, List<PlayerController> players)
    {
        //Reset PositionUI for each new update call
        foreach (GameObject pui in positionUIs)
        {
            pui.GetComponent<TMPro.TMP_Text>().color = new Color32(255, 255, 255, 255);
            pui.transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text = "";
        }

        //foreach player
        foreach (PlayerController player in players)
        {
            // Players with seat 0 or below have no seat and are not drawn.
            if (player.state.position >= 1)
            {
                positionUIs[player.state.position - 1].GetComponent<TMPro.TMP_Text>().color = new Color32(255, 0, 0, 255);
                positionUIs[player.state.position - 1].transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text = player.state.username;

            }
        }

        //color own position later (with update)
        if (currentPosition >= 1)
        {
            positionUIs[currentPosition - 1].GetComponent<TMPro.TMP_Text>().color = new Color32(0, 255, 0, 255);
        }
    }
}
