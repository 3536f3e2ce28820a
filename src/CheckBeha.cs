using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CheckBeha : MonoBehaviour
{
    /*
     * Questo script serve al programma per verificare che l'user nel portale, possa interagire con il client Pc con la quale sta utilizzando quest'Applicazione
     */
    public GameObject charging;
    public AudioSource[] suoni;
    GameManager GM;
    public GameObject[] gms;
    string startUrl, macchinaurl;
    string macchinarioSelezionato;
    public GameObject bottone;
    public RectTransform GruppiBottoni;
    public RectTransform scrollViewContenent;
    public RectTransform startButtonPos;
    List<RectTransform> ScrollView = new List<RectTransform>();
    List<GameObject> bottoniAttivi = new List<GameObject>();
    int spazioTraBottoni = 75;
    int pagina;
    List<GameObject> gruppiRicerca = new List<GameObject>();
    int pagineTot;
    public GameObject[] multiPagining;
    bool ricerca = false;



    void Start()
    {
        //controlliamo se l'URL di arrivo è quello di accesso di tutte le applicazioni
        startUrl = "https://portal.example/" + PlayerPrefs.GetString("urlPortale") + "/?token=" + ((System.DateTime.UtcNow.Day + System.DateTime.UtcNow.Month + System.DateTime.UtcNow.Year) * 3).ToString()
            + "&utente=" + PlayerPrefs.GetString("NOME_CL") + "&macchina=tutte";
        macchinaurl = "https://portal.example/plantportal/componenti.php?token=" + ((System.DateTime.UtcNow.Day + System.DateTime.UtcNow.Month + System.DateTime.UtcNow.Year) * 3).ToString() + "&utente=plantuser1&macchina=";
        GM = FindObjectOfType<GameManager>();
        Debug.Log(startUrl);
        StartCoroutine(GetData(0, startUrl));
    }

    IEnumerator GetData(int tipo, string url)
    {
        using UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        charging.SetActive(false);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            suoni[1].Play();
        }
        else
        {
            Debug.Log(www.downloadHandler.text);

            PreparazionePulsanti(tipo, www.downloadHandler.text);
        }
    }

    public void ResetAll()
    {
    }

    void MultiPagining(int pagineT)
    {
        Debug.Log(pagineT);
        pagineTot = pagineT;
        multiPagining[1].GetComponent<Text>().text = "1/" + pagineTot;
        multiPagining[0].SetActive(true);
    }

    public void CambioPagina(bool magMin)
    {
        //quando premuti i tasti al fondo della pagina per cambiare pagina impostiamo off il pannello attuale e cambiamo quello che dobbiamo attivare
        if (!ricerca)
        {
            if (magMin)
            {
                ScrollView[pagina].gameObject.SetActive(false);
                pagina++;
                if (pagina >= ScrollView.Count)
                {
                    //impedisco che l'indice vada troppo in alto
                    pagina = ScrollView.Count - 1;
                }
                ScrollView[pagina].gameObject.SetActive(true);
                multiPagining[1].GetComponent<Text>().text = (pagina + 1) + "/" + pagineTot;
            }
            else
            {
                ScrollView[pagina].gameObject.SetActive(false);
                pagina--;
                if (pagina <= 0)
                {
                    //impedisco che l'indice vada troppo in basso
                    pagina = 0;
                }
                ScrollView[pagina].gameObject.SetActive(true);
                multiPagining[1].GetComponent<Text>().text = (pagina + 1) + "/" + pagineTot;
            }
        }
        else
        {
            if (magMin)
            {
                gruppiRicerca[pagina].gameObject.SetActive(false);
                pagina++;
                if (pagina >= gruppiRicerca.Count)
                {
                    //impedisco che l'indice vada troppo in alto
                    pagina = gruppiRicerca.Count - 1;
                }
                gruppiRicerca[pagina].gameObject.SetActive(true);
                multiPagining[1].GetComponent<Text>().text = (pagina + 1) + "/" + pagineTot;
            }
            else
            {
                gruppiRicerca[pagina].gameObject.SetActive(false);
                pagina--;
                if (pagina <= 0)
                {
                    //impedisco che l'indice vada troppo in basso
                    pagina = 0;
                }
                gruppiRicerca[pagina].gameObject.SetActive(true);
                multiPagining[1].GetComponent<Text>().text = (pagina + 1) + "/" + pagineTot;
            }
        }




    }

    void PreparazionePulsanti(int tipo, string data)
    {
        string[] ss = data.Split('\n');
        ScrollView.Clear();
        ScrollView.Add(GruppiBottoni);
        //come multipli di 25 andiamo a calcolare quante pagine servono (solo se ci sono troppe macchine o gruppi)
        int pg = (ss.Length / 25) + 1;
        Debug.Log(pg);
        for (int i = 1; i < pg; i++)
        {
            GameObject ScrollViewC = Instantiate(GruppiBottoni.gameObject, scrollViewContenent);
            ScrollViewC.SetActive(false);
            ScrollView.Add(ScrollViewC.GetComponent<RectTransform>());
        }

        //posizione iniziale meno. settanza fra bottoni
        int y = 0;
        int x = 0;
        int p = 0;
        Debug.Log("wewe");
        for (int i = 0; i < ss.Length; i++)
        {
            if (ss[i] != "")
            {
                GameObject clone = Instantiate(bottone, startButtonPos.position + new Vector3(0, y, 0), Quaternion.identity, ScrollView[p]);
                bottoniAttivi.Add(clone);
                clone.GetComponentInChildren<Text>().text = ss[i];
                clone.GetComponent<Button>().onClick.AddListener(() => ButtonVoid(tipo, clone.GetComponentInChildren<Text>().text));
                x++;
                if (x >= 25)
                {
                    //se siamo alla riga 25 la aumentiamo e diciamo alla posizione di tonare a 0
                    x = 0;
                    y = 0;
                    p++;
                }
                else
                {
                    y -= spazioTraBottoni;
                }
            }

        }
        Debug.Log("weerrt");
        MultiPagining(pg);
        ScrollView[0].gameObject.SetActive(true);
    }

    public void Call()
    {
        
        GM.InviaMessaggioLibero("ChLC");
        GM.GestisciRichiesta("ChLC");
    }

    public void ButtonVoid(int tipo, string nomeMacchina)
    {
        //tipo è catalogabile im questo modo:
        /* 0 = è una ricerca per trovare tutte le macchine o i gruppi registrati
         * 1 = ha premuto un gruppo
         * 2 = ha premuto una macchina
         */
        switch (tipo)
        {
            case 0:
                string finalURL = macchinaurl + nomeMacchina;
                macchinarioSelezionato = finalURL;
                break;
            case 1:
                break;
            case 2:
                break;

            default:
                break;
        }
    }

    // desktop version

    /// <summary>
    /// inizia la connessione
    /// </summary>
    public void ResetPan()
    {
        //Per controllo console desktop
        gms[0].SetActive(false);
        gms[2].SetActive(false);
        gms[1].SetActive(true);
    }

    /// <summary>
    /// accetta o rifiuta la connessione
    /// </summary>
    public void Set()
    {
        foreach (var item in gms)
        {
            item.SetActive(!item.activeInHierarchy);
        }

    }
}
