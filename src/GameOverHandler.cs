/*
 * Shows the game-over menu on any peer when the event arrives: child 0 appears only on the server,
 * child 1 only on clients, and child 3 states the rank as the absolute placing, so a placing of -3
 * reads rank 3.
 */
using Bolt;
using TMPro;
using UnityEngine;

[BoltGlobalBehaviour]
public class GameOverHandler : GlobalEventListener
{
    public override void OnEvent(SendGameOverEvent evnt)
    {
        IngameMenuController ingameController =  GameObject.Find("Canvas").GetComponent<IngameMenuController>();
        ingameController.GameOverMenu.SetActive(true);
        bool isServer = Singleton<NetworkManager>.Instance.IsServer();
        ingameController.GameOverMenu.transform.GetChild(0).gameObject.SetActive(isServer);
        ingameController.GameOverMenu.transform.GetChild(1).gameObject.SetActive(!isServer);
        ingameController.GameOverMenu.transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = "The Game is Over\n You finished on rank " + Mathf.Abs(GameManager.Instance.placing) + "!";
    }
}
