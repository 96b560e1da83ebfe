/*
 * Plays the SplashScreenText animation state two seconds after Start; any key press, before or
 * after that, selects the Host Game object in the EventSystem and destroys the splash object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class SplashScreenController : MonoBehaviour
{
    GameObject firstSelectedAfterSplash;
    public Animator textAnimation;

    private void Start()
    {
        firstSelectedAfterSplash = GameObject.Find("Host Game");
        StartCoroutine(DelayedAnimation());
    }

    private void Update()
    {
        if (Input.anyKeyDown)
        {
            EventSystem.current.SetSelectedGameObject(firstSelectedAfterSplash);
            Destroy(this.gameObject);
        }
    }

    IEnumerator DelayedAnimation()
    {
        yield return new WaitForSeconds(2);
        textAnimation.Play("SplashScreenText");
    }
}
