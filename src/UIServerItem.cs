/*
 * Holds references to one server list row's three text fields and button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIServerItem : MonoBehaviour
{
    public TMP_Text RoomText;
    public TMP_Text PlayersOnBoatText;
    public TMP_Text PlayersInRoomText;

    public Button Button;
}
