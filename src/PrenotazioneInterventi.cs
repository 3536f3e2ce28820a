/*
 * On start, builds the filters first, then downloads the company's booked interventions and
 * creates one row per line, setting up the rows one at a time. creazioneElementi works as a
 * handshake: this class sets it true and waits each frame until it is false again, and since it
 * never clears it itself, the filter and row setup must do so or the coroutine waits forever. Once
 * every row exists, each filter is confirmed. Choosing a row stores its id and text, marks it
 * InGestione on the server, hands its details to QuitControllerBeha and loads scene 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class PrenotazioneInterventi : MonoBehaviour
{
    public Filtri filtri;
    public GameObject prefabIntervento; //RIGA DI UN INTERVENTO (CON Interventi)
    public Transform contenitore;
    public List<Filtro> singoliFiltri = new List<Filtro>();
    public List<GameObject> interventi = new List<GameObject>();
    public bool creazioneElementi; //VERO MENTRE UN FILTRO O UN ELEMENTO SI STA CREANDO

    const string urlInterventi = "https://cms.portal.example/interventi.php?token=";

    void Start()
    {
        StartCoroutine(CaricaInterventi());
    }

    /// <summary>
    /// Same daily value as the licence request: three times the sum of the UTC day, month and year.
    /// </summary>
    string Token()
    {
        return ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString();
    }

    IEnumerator CaricaInterventi()
    {
        //PRIMA I FILTRI
        creazioneElementi = true;
        filtri.pi = this;
        filtri.SetupListeFiltri();
        while (creazioneElementi)
        {
            yield return null;
        }

        //POI GLI INTERVENTI PRENOTATI DEL CLIENTE
        UnityWebRequest www = UnityWebRequest.Get(urlInterventi + Token() + "&cod_azienda=" + PlayerPrefs.GetString("NOME_CL", ""));
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError || www.downloadHandler.text == "token errato")
        {
            Debug.LogWarning("Interventi non scaricati: " + www.error);
            yield break;
        }

        // Rows are split on '\n' only, and empty lines are skipped.
        foreach (string riga in www.downloadHandler.text.Split('\n'))
        {
            if (riga == "") { continue; }
            Interventi intervento = Instantiate(prefabIntervento, contenitore).GetComponent<Interventi>();
            intervento.pi = this;
            intervento.riga = riga;
            creazioneElementi = true;
            intervento.SetupElemento();
            while (creazioneElementi) //UN ELEMENTO ALLA VOLTA
            {
                yield return null;
            }
        }

        // Filters are confirmed only after all rows exist.
        foreach (Filtro f in singoliFiltri)
        {
            f.ConfirmParamFiltro();
        }
    }

    public void ConfermaSelezione(string riga) //PRESA IN CARICO DELL'INTERVENTO SCELTO
    {
        StartCoroutine(PresaInCarico(riga));
    }

    IEnumerator PresaInCarico(string riga)
    {
        // "42|-|C1|-|..." becomes "42$C1$...", so the first field gives the id 42. A non-numeric
        // first field throws before anything is stored or sent.
        int id = int.Parse(riga.Replace("|-|", "$").Split('$')[0]);
        PlayerPrefs.SetInt("ID_INTERVENTO", id);
        PlayerPrefs.SetString("InCarico", riga);

        // urlStatus ends with "&in_management=", so a status is appended to it. The same prefix is
        // handed to QuitControllerBeha for a later change of status.
        string urlStatus = urlInterventi + Token() + "&id_intervention=" + id + "&in_management=";
        UnityWebRequest www = UnityWebRequest.Get(urlStatus + "InGestione&cod_azienda=" + PlayerPrefs.GetString("NOME_CL", "") + "&agg=1");
        www.timeout = 10;
        yield return www.SendWebRequest();
        // A failed status change is only logged; scene 1 still loads.
        if (www.error != null || www.downloadHandler.text == "token errato")
        {
            Debug.LogWarning("Status non cambiato: " + www.error);
        }

        //IL RAPPORTINO A FINE SESSIONE SAPRA' DI QUALE INTERVENTO SI TRATTA
        QuitControllerBeha q = FindObjectOfType<QuitControllerBeha>();
        // Without a QuitControllerBeha, the scene still loads but nothing records which
        // intervention was taken.
        if (q != null)
        {
            q.PRESOINCARICO = true;
            q.campiIntervento = riga.Replace("|-|", "$");
            q.urlStatusIntervento = urlStatus;
        }
        SceneManager.LoadScene(1);
    }
}
