/*
 * Keeps the player's username in PlayerPrefs under the key "username" and mirrors it to an
 * optional text label. The Username property reads and writes PlayerPrefs directly on each access.
 * Start keeps a stored name, or generates a random one when none is stored.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class NameManager : Singleton<NameManager>
{

    public List<string> Titles = new List<string>() {"Captain", "Sir", "Buccaneer", "Commander", "Mate", "Sailer", "Gunner", "Cook"};
    public List<string> Colors = new List<string>() {"Black", "White", "Grey", "Red", "Blue", "Green", "Yellow", "Pink", "Purple"};
    public List<string> SideNames = new List<string>() {"beard", "patch", "parrot", "head", "shark", "hat", "skin", "sword", "barrel", "flag"};

    public TextMeshProUGUI NameDisplay;

    public string Username
    {
        get
        {
            return PlayerPrefs.GetString("username");
        }
        set
        {
            PlayerPrefs.SetString("username", value);
        }
    }



    // Start is called before the first frame update
    void Start()
    {   
        if(Username.Equals(""))
        {
            SetRandomUsername();
        } else
        {
            SetUsername(Username);
        }
    }

    private string GenerateRandomUserName()
    {
        // Title and colour are separated by a space, but colour and side name are joined. For
        // example, "Mate", "Blue" and "shark" give "Mate Blueshark". The lists allow 8 × 9 × 10 =
        // 720 combinations.
        return "" +
            Titles[Random.Range(0, Titles.Count)] + " " +
            Colors[Random.Range(0, Colors.Count)] + 
            SideNames[Random.Range(0, SideNames.Count)];
    }

    public void SetUsername(string username)
    {
        Username = username;
        // The label is optional; the name is saved even without it.
        if (NameDisplay)
        {
            NameDisplay.text = Username;
        }
    }

    public void SetRandomUsername()
    {
        SetUsername(GenerateRandomUserName());
    }
}
