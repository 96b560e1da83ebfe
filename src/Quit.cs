using UnityEngine;

public class Quit : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
    public void Update()
    {
      // Checked every frame; any component instance listening for Escape will quit the
      // application.
      if (Input.GetKeyDown(KeyCode.Escape))
      {
		Application.Quit();
      }
    }

}
