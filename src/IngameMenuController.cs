/*
 * Runs the in-game pause, warm-up and restart controls from the local player's controller input.
 * Update polls the InputManager on the local player each frame. On the server, Select held with
 * Start pressed ends the warm-up and restarts the round; any other Start press toggles the pause
 * menu. Warm-up is tracked in two places, GameManager.IsWarmUpPhase and the networked MapState on
 * the Water object, and entering or leaving it sets both together and opens or closes the Discord
 * lobby. Restarting runs only on the server and hands off to GameServerBehaviours.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class IngameMenuController : MonoBehaviour
{
    public GameObject GameOverMenu;
    public GameObject IngameMenu;
    public GameObject StatisticsUI;
    public GameObject WarmUpUI;

    private void Start()
    {
        // Hosts and offline sessions see the second child of the warm-up UI, and everyone else
        // sees the first.
        if (NetworkManager.Instance.IsServer() || !Bolt.BoltNetwork.IsRunning)
        {
            WarmUpUI.transform.GetChild(0).gameObject.SetActive(false);
            WarmUpUI.transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        // Input is ignored while the window is unfocused, and also until a local player exists.
        if (Application.isFocused)
        {
            if (GameManager.Instance.LocalPlayer)
            {
                InputManager im = GameManager.Instance.LocalPlayer.GetComponent<InputManager>();

                // On the server, Select plus Start is handled here even outside warm-up, so that
                // combination never reaches the menu toggle below.
                if (NetworkManager.Instance.IsServer() && im.ButtonSelect && im.ButtonStartDownThisFrame)
                {
                    if (GameManager.Instance.IsWarmUpPhase)
                    {
                        GameManager.Instance.IsWarmUpPhase = false;
                        // The replicated map flag is cleared along with the local one, so clients
                        // also leave warm-up.
                        GameObject.Find("Water").GetComponent<MapState>().state.WarmUp = false;
                        DiscordManager.Instance.CloseLobby();

                        WarmUpUI.SetActive(false);
                        RestartGame();
                    }
                }
                else
                {
                    if (im.ButtonStartDownThisFrame)
                    {
                        if (IngameMenu.activeSelf)
                        {
                            CloseIngameMenu();
                        }
                        else
                        {
                            OpenIngameMenu();
                        }
                    }
                }
            }
        }
    }

    public void ShowStatsMenu()
    {
        StatisticsUI.SetActive(!StatisticsUI.activeSelf);
    }

    /// <summary>
    /// Clients reach this method but nothing happens; only the server hides the game-over menu,
    /// moves the camera back and triggers the restart.
    /// </summary>
    public void RestartGame()
    {
        if (NetworkManager.Instance.IsServer())
        {
            GameOverMenu.SetActive(false);
            GameObject.Find("Camera").transform.position = new Vector3(0, 0, -13.2f);


            GameObject.Find("BoltBehaviours").GetComponent<GameServerBehaviours>().RestartGame();
        }
    }


    public void TriggerWarmupMode()
    {
        GameManager.Instance.IsWarmUpPhase = true;
        // Mirrors the exit path in Update, setting the local flag and the networked map flag to
        // the same value.
        GameObject.Find("Water").GetComponent<MapState>().state.WarmUp = true;

        WarmUpUI.SetActive(true);
        DiscordManager.Instance.OpenLobby();
    }

    public void BackToMenu()
    {
        // The network session is shut down and the manager cleared before the Menu scene loads.
        Bolt.BoltNetwork.Shutdown();
        GameManager.Instance.Clear();
        SceneManager.LoadScene("Menu");
    }


    public void OpenIngameMenu()
    {
        if (!GameOverMenu.activeSelf) //don't allow ingame menu when game is over ;)
        {
            IngameMenu.SetActive(true);
            // The first menu entry is selected so controller navigation works as soon as the menu
            // opens.
            EventSystem.current.SetSelectedGameObject(IngameMenu.transform.GetChild(0).gameObject);
        }
    }

    public void CloseIngameMenu()
    {
        IngameMenu.SetActive(false);
    }
}
