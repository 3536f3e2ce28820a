/*
 * Asks the licence server to enable this device for the customer, password and user typed in
 * campi. Only a reply starting with "SI" stores them in PlayerPrefs, together with the device
 * identifier, and reloads scene 0. Otherwise errore shows a connection or licence message.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadSession : MonoBehaviour
{
    public InputField[] campi; //0 CLIENTE, 1 PASSWORD, 2 UTENTE
    public Text errore;

    public void CreaLicenzaMacchina() //CHIEDE AL SERVER LICENZE DI ABILITARE QUESTA MACCHINA
    {
        StartCoroutine(ControlloLicenza());
    }

    public void RicaricoRapportino() //DOPO IL RAPPORTINO SI TORNA ALLA HOME
    {
        SceneManager.LoadScene(0);
    }

    IEnumerator ControlloLicenza()
    {
        string idMacchina = SystemInfo.deviceUniqueIdentifier;
        // The token is three times the sum of the current UTC day, month and year, so it changes
        // every UTC day. Each field is escaped so that spaces or '&' do not break the query.
        string url = "https://service.example/era/check_licenze.php?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString() + "&cliente=" + Uri.EscapeDataString(campi[0].text) + "&password=" + Uri.EscapeDataString(campi[1].text) + "&utente=" + Uri.EscapeDataString(campi[2].text) + "&licenza=" + Uri.EscapeDataString(idMacchina);

        UnityWebRequest www = UnityWebRequest.Get(url);
        // A request that takes longer than 10 seconds ends with an error and is reported as a
        // connection failure.
        www.timeout = 10;

        yield return www.SendWebRequest();

        if (www.error != null)
        {
            errore.text = "Errore di connessione al server licenze";
            Debug.LogWarning(www.error);
        }
        else if (!www.downloadHandler.text.StartsWith("SI")) //NO, TOKEN ERRATO O ALTRO: NIENTE LICENZA
        {
            errore.text = "Licenza non valida";
        }
        else
        {
            // These values are written only on success, so scene 0 reads the new credentials only
            // after an accepted licence.
            PlayerPrefs.SetString("NOME_CL", campi[0].text);
            PlayerPrefs.SetString("PSW", campi[1].text);
            PlayerPrefs.SetString("MioNome", campi[2].text);
            PlayerPrefs.SetString("MAC_ID", idMacchina);
            SceneManager.LoadScene(0);
        }
    }
}
