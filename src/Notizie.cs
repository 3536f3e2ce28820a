/*
 * Downloads news from a remote service when the object starts, or whenever ScaricaNotizie is
 * called, and uses credentials kept in PlayerPrefs. A reply other than empty, "NO" or "token
 * errato" is shown in text. When that reply differs from the cached "NOTIZIE" value, it is saved
 * and the alert object ogg[1] is switched on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public class Notizie : MonoBehaviour
{
    public GameObject[] ogg;
    public Text text;
	
	void Start () {
        ScaricaNotizie();
	}

    public void ScaricaNotizie()
    {
        StartCoroutine(DWN());
    }

    IEnumerator DWN()
    {
        string url = "https://service.example/era/check_licenze.php?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString() + "&cliente=" + PlayerPrefs.GetString("NOME_CL") + "&password=" + PlayerPrefs.GetString("PSW") + "&licenza=" + PlayerPrefs.GetString("MAC_ID") + "&notizie=1";

        UnityWebRequest www = UnityWebRequest.Get(url);
        www.timeout = 10;

        yield return www.SendWebRequest();

        // On a request error nothing changes, and text keeps its previous content.
        if (www.error == null)
        {
            string s = www.downloadHandler.text;
            if (s != "" && s != "NO" && s != "token errato")
            {
                s = www.downloadHandler.text;
                // Removes every "SI-" occurrence, e.g. "SI-Hello" becomes "Hello".
                s = s.Replace("SI-", "");
                text.text = s;

                // Comparing against the stored copy raises the alert only when the news has
                // changed.
                if (s != PlayerPrefs.GetString("NOTIZIE"))
                {
                    PlayerPrefs.SetString("NOTIZIE", s);
                    ogg[1].SetActive(true); //livello allerta notizie
                }
            }    
        }
        
    }

}
