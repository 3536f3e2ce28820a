/*
 * Enabling this object clears the HelperPanel text and sets b on every HelpoPopUp found; disabling
 * it clears b again.
 */
using TMPro;
using UnityEngine;

public class Helper : MonoBehaviour
{
    private void OnEnable()
    {
        GameObject g = GameObject.Find("HelperPanel");
        TextMeshProUGUI t = g.GetComponentInChildren<TextMeshProUGUI>();
        t.text = "";

        HelpoPopUp[] hp = FindObjectsOfType<HelpoPopUp>();

        foreach (HelpoPopUp h in hp)
        {
            if (h != null)
                h.b = true;
        }
    }
    private void OnDisable()
    {
        // FindObjectsOfType returns only active objects, so popups inactive at this point keep b
        // set.
        HelpoPopUp[] hp = FindObjectsOfType<HelpoPopUp>();

        foreach (HelpoPopUp h in hp)
        {
            if (h != null)
                h.b = false;
        }
    }
}
