using UnityEngine;

public class SteamTest : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // Needs Steamworks to be running when this starts.
        Debug.Log(Steamworks.SteamFriends.GetPersonaName());
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
