/*
 * Client handlers in the Game scene: after loading it sends the stored username to the server, a
 * restart event leaves spectate mode, resets the placing and camera and hides the game-over menu,
 * and losing the server shuts Bolt down and loads the menu.
 */
using Bolt;
using UnityEngine;
using UnityEngine.SceneManagement;

[BoltGlobalBehaviour(BoltNetworkModes.Client, "Game")]
public class GameClientBehaviours : GlobalEventListener
{
    public override void SceneLoadLocalDone(string scene, IProtocolToken token)
    {
        //Client
        SendUserData sendUserDataEvent = SendUserData.Create();
        sendUserDataEvent.username = PlayerPrefs.GetString("username");
        sendUserDataEvent.Send();
    }
    public override void OnEvent(RestartEvent evnt)
    {
        GameManager.Instance.LocalPlayer.SpectateMode = false;
        GameManager.Instance.placing = -1;

        GameObject.Find("Camera").transform.position = new Vector3(0, 0, -13.2f);
        GameObject.Find("Canvas").GetComponent<IngameMenuController>().GameOverMenu.SetActive(false);
    }
    public override void Disconnected (BoltConnection connection)
    {
        Debug.Log("Server disconnected!");
        BoltNetwork.Shutdown();
        SceneManager.LoadScene("Menu");
    }
}
