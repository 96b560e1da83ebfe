/*
 * Shows each chat line as a prefab instance under the first child and removes it after five
 * seconds. TextList and CountdownList are parallel lists: index i of each belongs to the same
 * line, so every add and removal must keep them in step.
 */
using System.Collections.Generic;
using Michsky.UI.Zone;
using TMPro;
using UnityEngine;
[RequireComponent(typeof(MessageSystem))]
public class MessageUI : MonoBehaviour
{
    public GameObject MessageSystemItem;

    public GameObject VerticalLayoutGroup { get; set; }
    public List<GameObject> TextList { get; set; }
    public List<float> CountdownList { get; set; }

    private void Awake()
    {
        VerticalLayoutGroup = transform.GetChild(0).gameObject;
        TextList = new List<GameObject>();
        CountdownList = new List<float>();
    }

    public void DisplayMessage(string messageString)
    {
        GameObject messageObject = Instantiate(MessageSystemItem, VerticalLayoutGroup.transform);
        TMP_Text messageText = messageObject.GetComponent<TMP_Text>();
        messageText.text = messageString;
        TextList.Add(messageObject);
        CountdownList.Add(5);
    }

    void Update()
    {
        List<int> removingIndexList = new List<int>();
        for (int i = 0; i < CountdownList.Count; i++)
        {
            CountdownList[i] -= Time.deltaTime;
            if (CountdownList[i] < 0)
            {
                removingIndexList.Add(i);
            }
        }
        // Expired indices are collected in ascending order and removed from the highest down, so
        // each RemoveAt leaves the indices still pending unchanged; with 0 and 2 expired, index 2
        // goes first.
        for (int i = removingIndexList.Count - 1; i >= 0; i--)
        {
            CountdownList.RemoveAt(removingIndexList[i]);
            Destroy(TextList[removingIndexList[i]]);
            TextList.RemoveAt(removingIndexList[i]);
        }
    }

}
