/*
 * Shows the string stored under the PlayerPrefs key "MAC_ID" in this object's text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LicText : MonoBehaviour
{
    private void Start()
    {
        GetComponent<TextMeshProUGUI>().text = PlayerPrefs.GetString("MAC_ID");
    }
}
