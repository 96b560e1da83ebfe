/*
 * Holds a button's pirate and English label strings and its text component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIButton : MonoBehaviour
{
    public string PirateLanguage;
    public string EnglishLanguage;
    public TMP_Text Text;
}
