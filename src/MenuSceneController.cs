/*
 * Switches the main menu between its panels and keeps a controller selection on screen. Each panel
 * opener records which main-menu button led to it, and ReturnToMainMenu restores that selection.
 * While the main panel is visible, Update remembers the current selection and puts it back if
 * something clears it. The loading screen stores the previous selection in the same way and hands
 * cancellation to MenuSceneBoltController. SwitchLanguage rewrites the labels of every UIButton it
 * collected at start.
 */
using Steamworks;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UdpKit.Platform.Photon;
using UnityEngine.EventSystems;

public class MenuSceneController : MonoBehaviour
{
    public GameObject MainPanel;
    public GameObject SettingsPanel;
    public GameObject JoinPanel;
    public GameObject HostPanel;

    public GameObject SplashScreen;

    [SerializeField]
    GameObject LoadingScreen;
    GameObject lastSelectedMainMenuItem;
    GameObject lastSelectedMenuItemBeforeCancelLoading;

    MenuSceneBoltController msc;

    List<UIButton> languageButtons;


    private void Start()
    {
        // The network controller is looked up on the object named 2D, so that object must exist in
        // the Menu scene.
        msc = GameObject.Find("2D").GetComponent<MenuSceneBoltController>();

        // FindObjectsOfTypeAll also returns inactive objects, so buttons on hidden panels are
        // translated as well.
        languageButtons = Resources.FindObjectsOfTypeAll<UIButton>().ToList();


        // The main menu is reset before the splash screen is shown; on first start
        // lastSelectedMainMenuItem is still null, so nothing is selected yet.
        ReturnToMainMenu();
        SplashScreen.SetActive(true);
    }

    private void Update()
    {
        if (MainPanel.activeSelf)
        {
            if (EventSystem.current.currentSelectedGameObject)
            {
                lastSelectedMainMenuItem = EventSystem.current.currentSelectedGameObject;
            }
            else
            {
                // When the selection is lost, for example after a mouse click on empty space, the
                // last remembered button is selected again so a controller can keep navigating.
                EventSystem.current.SetSelectedGameObject(lastSelectedMainMenuItem);
            }
        }
    }

    public void ActivateLoadingScreen()
    {
        // Saves the current selection so DeactivateLoadingScreen can give focus back to the button
        // that opened loading.
        lastSelectedMenuItemBeforeCancelLoading = EventSystem.current.currentSelectedGameObject;
        LoadingScreen.SetActive(true);
        EventSystem.current.SetSelectedGameObject(LoadingScreen.transform.GetChild(1).gameObject);
    }

    public void SetJoining(bool joining)
    {
        // The first two children are shown when not joining and the third only while joining.
        LoadingScreen.transform.GetChild(0).gameObject.SetActive(!joining);
        LoadingScreen.transform.GetChild(1).gameObject.SetActive(!joining);
        LoadingScreen.transform.GetChild(2).gameObject.SetActive(joining);
    }

    public void DeactivateLoadingScreen()
    {
        // Network startup is cancelled before the overlay is hidden.
        msc.CancelLoading();

        LoadingScreen.SetActive(false);
        EventSystem.current.SetSelectedGameObject(lastSelectedMenuItemBeforeCancelLoading);
    }

    public void ReturnToMainMenu()
    {
        HostPanel.SetActive(false);
        JoinPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LoadingScreen.SetActive(false);
        MainPanel.SetActive(true);

        EventSystem.current.SetSelectedGameObject(lastSelectedMainMenuItem);
    }

    public void HostGameClicked()
    {
        // Records the button to focus again when the player comes back from this panel.
        lastSelectedMainMenuItem = GameObject.Find("Host Game");

        MainPanel.SetActive(false);
        HostPanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(GameObject.Find("2PlayerPerBoat"));
    }

    public void JoinGameClicked()
    {
        // A client is started before the join panel opens so the session list starts filling while
        // it is shown.
        msc.JoinGame();

        lastSelectedMainMenuItem = GameObject.Find("Join Game");

        MainPanel.SetActive(false);
        JoinPanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(JoinPanel.transform.GetChild(0).gameObject);
    }

    public void SteamClicked()
    {
    }

    public void DiscordClicked()
    {
        Application.OpenURL("https://discord.gg/ExampleInvite");
    }

    public void SettingsClicked()
    {
        lastSelectedMainMenuItem = GameObject.Find("Settings");

        MainPanel.SetActive(false);
        SettingsPanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(SettingsPanel.transform.GetChild(0).gameObject);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void SwitchLanguage(bool isPirateLanguage)
    {
        foreach (UIButton button in languageButtons)
        {
            // Buttons without a Text reference are skipped.
            if (button.Text)
            {
                button.Text.text = isPirateLanguage ? button.PirateLanguage : button.EnglishLanguage;
            }
        }
    }
}
