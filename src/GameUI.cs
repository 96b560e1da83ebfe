using TMPro;
using UnityEngine;

public class GameUI : MonoBehaviour
{

    public TextMeshProUGUI ShipsAlive;

    public TextMeshProUGUI CrewMembers;


    private void Update()
    {

        // The count is every object tagged Boat; 25 is a fixed maximum.
        ShipsAlive.text = "Ships Alive: " + GameObject.FindGameObjectsWithTag("Boat").Length + " / " + 25;


        if (GameManager.Instance.LocalPlayer != null)
        {
            // The maximum falls back to the server's 4 if the host never set it.
            CrewMembers.text = "Crew Members: " + GameManager.Instance.GetPlayersByBoatId(GameManager.Instance.LocalPlayer.state.boat).Count + " / " + PlayerPrefs.GetInt("PlayersOnBoat", 4);
        }
    }

}
