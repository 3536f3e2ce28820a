using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CampoBeha : MonoBehaviour
{
    List<GameObject> oldParam = new List<GameObject>();
    List<string> storedParam = new List<string>();
    private int campoInt;
    private string titoloCampo;
    public GameObject[] tipoCampo;
    public GameObject dpOldParam, bottoneOldParam;
    public Transform objSotto;
    public bool open;
    public QuitControllerBeha qcb;
    List<string> id_cl;

    public void SetupCampo(string campo, int tipoDiCampo, string urlCampi, string CampoParametriInCarico, int nuovoCampo)
    {
        //controlliamo il tipo di campo che ci servirà da creare
        /*
         * 0 = campi di testo
         * 1 = lista di scelta
         */
        if (campo == "Stanza" || campo == "stanza")
        {
            //se il campo è la stanza allora deve essere `presente solo uno
            FindObjectOfType<QuitControllerBeha>().RemoveCampo(this.transform);
            Destroy(this.gameObject);
            return;
        }
        titoloCampo = campo.ToLower();
        GetComponentInChildren<Text>().text = campo + ":";
        campoInt = tipoDiCampo;
        open = false;
        switch (tipoDiCampo)
        {
            case 0:
                //** se siamo su un campo di testo abilitiamo il giusto oggetto e disabilitiamo l'altro
                tipoCampo[0].SetActive(true);
                Destroy(tipoCampo[1]);
                if (nuovoCampo == 0)
                {
                    if (CampoParametriInCarico.StartsWith("TEL"))
                    {
                        string urlTelefono = CampoParametriInCarico.Split('-')[1];
                        Destroy(tipoCampo[0].transform.Find("openAll").gameObject);
                        Destroy(dpOldParam.gameObject);
                        StartCoroutine(ScaricoCliente(urlTelefono));

                    }
                    else
                    {
                        tipoCampo[0].GetComponent<InputField>().text = CampoParametriInCarico;
                        Destroy(tipoCampo[0].transform.Find("openAll").gameObject);
                        Destroy(dpOldParam.gameObject);
                    }

                }
                else
                {
                    StartCoroutine(CheckOldParam(campo, urlCampi, CampoParametriInCarico));
                }
                break;
            case 1:
                //** se siamo su una lista di scelta abilitiamo l'oggetto tipo in questione
                tipoCampo[1].SetActive(true);
                Destroy(tipoCampo[0]);
                if (campo == "id_client")
                    StartCoroutine(CheckParamSelezioneID(campo, urlCampi, CampoParametriInCarico));
                else
                    StartCoroutine(CheckParamSelezione(campo, urlCampi, CampoParametriInCarico));
                break;
            default:
                Debug.Log("NON RICONOSCIUTO: " + tipoDiCampo);
                break;
        }

    }

    IEnumerator ScaricoCliente(string url)
    {
        using UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogWarning("NO CONNETTIVITà");
        }
        else
        {
            //pulizia stringhe e messa in variabili che teniamo da parte
            string[] ss1 = www.downloadHandler.text.Split('\n');
            for (int i = 0; i < ss1.Length; i++)
            {
                if (ss1[i] != "")
                {
                    if (ss1[i].Replace("|-|", "$").Split('$')[2] == qcb.campiIntervento.Split('$')[3])
                    {
                        tipoCampo[0].GetComponent<InputField>().text = ss1[i].Replace("|-|", "$").Split('$')[4]; ;
                    }
                }
            }
        }
    }

    //questo controlla se ci sono vecchi inserimenti in questo campo
    IEnumerator CheckOldParam(string nomeCampo, string urlC, string campoParam)
    {
        string resUrl = urlC + "&" + nomeCampo + "=" + System.Uri.EscapeDataString(campoParam);
        using UnityWebRequest www = UnityWebRequest.Get(resUrl);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogWarning("NO CONNETTIVITà");
        }
        else
        {
            if (www.downloadHandler.text != "NO")
            {
                Debug.Log("NOME=" + nomeCampo + "  " + www.downloadHandler.text);
                //pulizia stringhe e messa in variabili che teniamo da parte
                string[] ss1 = www.downloadHandler.text.Split(' ');
                //stampiamo la lista che ci è arrivata
                for (int i = 0; i < ss1.Length; i++)
                {
                    if (ss1[i] != "" && ss1[i] != "NO")
                    {
                        GameObject bottone = Instantiate(bottoneOldParam, bottoneOldParam.transform.parent);
                        oldParam.Add(bottone);
                        string nomeIN = ss1[i];
                        if (nomeIN == "")
                        {
                            nomeIN = campoParam;
                        }
                        storedParam.Add(nomeIN);
                        bottone.GetComponentInChildren<Text>().text = nomeIN;
                        bottone.GetComponent<Button>().onClick.AddListener(() => setParamButton(bottone.GetComponentInChildren<Text>().text));
                        bottone.SetActive(true);
                    }
                }
            }
            else
            {
                //se non ci sono campi derivanti da l'input nel campo di testo allora disabitiamo anche il campo .. e il dropdown (che ne fa parte)
                Destroy(bottoneOldParam);
                Destroy(dpOldParam);
                Destroy(tipoCampo[0].transform.GetChild(1).gameObject);
            }
        }
    }

    //questa coroutine riempie la lista di scelta con i valori presi online
    IEnumerator CheckParamSelezione(string nomeCampo, string urlC, string campoParam)
    {
        using UnityWebRequest www = UnityWebRequest.Get(urlC + "&field=" + nomeCampo);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogWarning("NO CONNETTIVITà");
        }
        else
        {
            //pulizia stringhe e messa in variabili che teniamo da parte
            string[] ss1 = www.downloadHandler.text.Split('\n');
            List<string> opzioni = new List<string>();
            foreach (var item in ss1)
            {
                if (item != "")
                {
                    opzioni.Add(item);
                }
            }
            var emptyOption = "";
            opzioni.Add(emptyOption);
            tipoCampo[1].GetComponent<Dropdown>().AddOptions(opzioni);
        }
    }

    IEnumerator CheckParamSelezioneID(string nomeCampo, string urlC, string campoParam)
    {
        string CLurl;
        CLurl = "https://portal.example/cms/clienti.php?token=" + ((System.DateTime.UtcNow.Day + System.DateTime.UtcNow.Month + System.DateTime.UtcNow.Year) * 3).ToString() + "&company_code=" + PlayerPrefs.GetString("NOME_CL");
        using UnityWebRequest www = UnityWebRequest.Get(CLurl);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogWarning("NO CONNETTIVITà");
        }
        else
        {
            //pulizia stringhe e messa in variabili che teniamo da parte
            string[] ss1 = www.downloadHandler.text.Split('\n');
            List<string> opzioni = new List<string>();
            id_cl = new List<string>();
            for (int i = 1; i < ss1.Length; i++)
            {
                if (ss1[i] != "")
                {
                    string[] colonne = ss1[i].Split('-');
                    opzioni.Add(colonne[2].Replace("|", ""));
                    id_cl.Add(ss1[i]);
                }

            }
            var emptyOption = "";
            opzioni.Add(emptyOption);
            tipoCampo[1].GetComponent<Dropdown>().AddOptions(opzioni);
        }
    }

    //bottone per attivare l'opzione dei vecchi parametri
    public void OpenAll()
    {
        if (dpOldParam == null) return;
        open = !open;
        dpOldParam.SetActive(open);
        if (open)
        {
            //se il panel si apre, è possibile che ci siano troppi valori da mostrare per la larghezza delle schermo, allora ne
            //invertiamo la posizione quando viene premuto il bottone di apertura
            if (dpOldParam != null)
            {
                dpOldParam.transform.SetParent(objSotto);
            }
        }
        else
        {
            dpOldParam.transform.SetParent(transform);
        }
        //attiviamo i vecchi parametri, ma li mostriamo solo se il padre è attivo (OldParcameter Panel)
        foreach (var item in oldParam)
        {
            item.SetActive(open);
        }
    }

    public void CheckObject(string tx)
    {
        if (bottoneOldParam == null || dpOldParam == null) return;
        //controlliamo se nel tasto da cui noi ricaviamo texto è attivo o meno, questo ci serve a riabilitare le opzioni di scrittura
        if (tx == "")
        {
            open = false;
            dpOldParam.transform.SetParent(transform);
            dpOldParam.SetActive(false);
            foreach (var item in oldParam)
            {
                item.SetActive(false);
            }
        }
        else
        {
            open = true;
            if (dpOldParam != null)
            {
                dpOldParam.transform.SetParent(objSotto);
            }
            if (!dpOldParam.activeSelf)
            {
                dpOldParam.SetActive(true);
            }
            foreach (var item in oldParam)
            {
                if (item.GetComponentInChildren<Text>().text.ToLower().Contains(tx) || item.GetComponentInChildren<Text>().text.ToLower().Contains(tx.ToLowerInvariant()))
                {
                    item.SetActive(true);
                }
                else
                {
                    item.SetActive(false);

                }
            }
        }
    }

    public void setParamButton(string nome)
    {
        tipoCampo[0].GetComponent<InputField>().text = nome;
        ResetOld();
    }

    public void ResetOld()
    {
        dpOldParam.transform.SetParent(transform);
        dpOldParam.SetActive(false);
        foreach (var item in oldParam)
        {
            item.SetActive(false);
        }
        open = false;
    }

    public string DammiTutto()
    {
        string valore, risultato;
        valore = "";
        risultato = "";
        if (campoInt == 0)
        {
            valore = tipoCampo[campoInt].GetComponent<InputField>().text;

            if (valore == "")
            {
                valore = "0";
            }

            risultato = titoloCampo.ToLower().Replace(" ", "_") + "/" + valore;
        }
        else
        {
            //Dropdown

            if (titoloCampo == "id_client")
            {
                Dropdown drdn = tipoCampo[campoInt].GetComponent<Dropdown>();
                valore = drdn.options[drdn.value].text;
                string idClient = "";
                for (int i = 0; i < id_cl.Count; i++)
                {
                    if (id_cl[i].Split('-')[2].Replace("|", "") == valore)
                    {
                        idClient = id_cl[i].Split('-')[0].Replace("|", "");
                    }
                }
                risultato = titoloCampo.ToLower().Replace(" ", "_") + "/" + idClient;
            }
            else
            {
                Dropdown drdn = tipoCampo[campoInt].GetComponent<Dropdown>();
                valore = drdn.options[drdn.value].text;
                risultato = titoloCampo.ToLower().Replace(" ", "_") + "/" + valore;
            }

        }
        return risultato.Replace("\n", "");
    }
}
