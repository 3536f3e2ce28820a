/*
 * Reports to a remote service, once a minute, this device's ID together with the uid of every
 * OpzioniCPBO found under parent. Start waits 10 seconds before calling StartComunicazione. That
 * method runs Comunica right away and then every 60 seconds. Each run stops earlier coroutines, so
 * any request still pending is dropped. Stop clears b, after which later runs do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ComunicazioneSessioneAttiva : MonoBehaviour
{
    public Transform parent;
    List<string> personeCollegate = new List<string>();
    bool b = true;

    void Start()
    {
        //comunicazione dispositivi collegati
        Invoke("StartComunicazione", 10f);
    }

    public void StartComunicazione()
    {
        InvokeRepeating("Comunica", 0, 60f);
    }

    void Comunica()
    {
        StopAllCoroutines();

        if (b)
        {
            personeCollegate.Clear();
            OpzioniCPBO o = null;
            for (int i = 0; i < parent.childCount; i++) //individui
            {
                // Each child of parent needs at least one child of its own, or GetChild(0) throws;
                // only that first grandchild is checked.
                o = parent.GetChild(i).GetChild(0).GetComponent<OpzioniCPBO>();

                if (o != null)
                {
                    // The same uid found under several children is sent only once.
                    if (!personeCollegate.Contains(o.uid))
                    {
                        personeCollegate.Add(o.uid);
                    }
                }
                o = null;
            }
            string dev = PlayerPrefs.GetString("MAC_ID");
            for (int i = 0; i < personeCollegate.Count; i++)
            {
                // Builds a list separated by tildes, e.g. "ID~u1~u2" for two distinct uids.
                dev += "~" + personeCollegate[i];
            }

            StartCoroutine(IComunica(dev));
        }
    }

    public void Stop()
    {
        StopAllCoroutines();
        b = false;
    }

    IEnumerator IComunica(string device)
    {
        // The token is three times the sum of the current UTC day, month and year. The other
        // parameters come from PlayerPrefs.
        string url = "https://service.example/assistance/index2.php?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString() + "&utente=" + PlayerPrefs.GetString("NOME_CL") + "&device=" + device + "&stanza=" + PlayerPrefs.GetString("Room") + "&codice=" + PlayerPrefs.GetString("RoomCod") + "&sessione=1";
        using UnityWebRequest www = UnityWebRequest.Get(url);
        www.timeout = 10;

        yield return www.SendWebRequest();

        if (www.error != null)
        {
            Debug.Log("errore: " + www.error);
            // A failure is only logged, and a successful reply is not read.
            yield break;
        }
    }
}
