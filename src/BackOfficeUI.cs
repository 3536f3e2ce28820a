/*
 * Browses a remote catalogue level by level (customers, products, a product's contents, single
 * files, maintenance components, controls and activities) as paged lists of buttons built from
 * newline-separated HTTP responses. GetInfo fetches each level, clears the panel, sets status and
 * hands the rows to the matching Pulsanti builder. Button listeners call the Chiamata methods,
 * which compose the next URL from the shared selection fields and call GetInfo again. Builders
 * fill groups of 25 buttons that CambioPagina pages through, and Ricerca moves matches into
 * temporary groups until RisistemaBottoni restores them. Other methods forward files to
 * GameManager, capture and upload screenshots, slide the menu, time the session and close it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using System.IO;
using Paroxe.PdfRenderer;
using UnityEngine.Events;
using System;
using UnityEngine.Video;
using System.Collections.Concurrent;
using SFB;

public class BackOfficeUI : MonoBehaviour
{
    public byte[] arr; //IMMAGINE IN BYTE

    /// <summary>
    /// Indexes used here: 0 after a level loads, 1 on a failed request or an unread QR code, 2 when
    /// a file button is pressed and 3 after a screenshot, so the array needs at least four clips.
    /// </summary>
    public AudioSource[] suoni; //ARRRAY DEI SUONI

    public GameManager GM; //IL GAMEMANGER CHE GESTISCE LA SCHERMATA SUCCESSIVA

    /// <summary>
    /// Receives the elapsed session time every frame from Update while startTimer is set.
    /// </summary>
    public ControlPanelBO CPBO; //PANNELLO CONTROLLO

    public GameObject charging; //SIMBOLO DI CARICAMENTO

    public TextMeshProUGUI TestoCalls;//TESTO CALL
    /// <summary>
    /// Built once in Start. Its token value is the sum of the UTC day, month and year at that
    /// moment, multiplied by three.
    /// </summary>
    private string urlCliente;//URL DEL CLIENTE
    /// <summary>
    /// Ends with "&amp;macchina=" so callers append the selected machine name and then either
    /// "&amp;componente=" or "&amp;check=1".
    /// </summary>
    private string urlControlli;
    /// <summary>
    /// Set by ChiamataBottoneCliente. While it is empty, machine URLs are built directly from the
    /// portal base URL instead of from a customer URL.
    /// </summary>
    private string urlClientiInstallatidelCliente = ""; //URL DEI CLIENTI ("" = NESSUN CLIENTE SCELTO)
    /// <summary>
    /// Base for file-type requests in ChiamaBottoneFiles; RechargeLast also requests it again to
    /// return to the contents level.
    /// </summary>
    private string urlMacchina; //URL DELL'INSTALLATO
    /// <summary>
    /// Machine name used by the maintenance requests; those callers strip CR and LF from it because
    /// a label may still carry them.
    /// </summary>
    private string nomeMacchinaSelezionata;
    private string urlFile;//URL DEL FILE
    /// <summary>
    /// Each Chiamata step copies ultimoUrl into penultimoUrl before storing its own URL.
    /// CallLastUrl requests penultimoUrl, while ChiamataBottControlloAttivita and RechargeLast at
    /// level 6 read ultimoUrl.
    /// </summary>
    private string ultimoUrl; //ULTIMO LVL 
    private string penultimoUrl;//PENULTIMO LVL

    /// <summary>
    /// Set by TimerStart and cleared by EndSession when a server connection exists.
    /// </summary>
    public bool startTimer; //TIMER-BOOL
    private float timer;// TIMER
    public string STANZA; //STANZA CORRENTE
    public RectTransform[] posizioniPannelloMenu; //LE DUE POSIZIONI DELL'ANIMAZIONE
    private bool menuAttivo;  //IL MENU è GIA ATTIVO?
    public Button aprimenu;  //BOTTONE PER APRIRE IL MENU

    /// <summary>
    /// Overwritten for every contents row, so after a build it holds the type of the last row; the
    /// click listeners use their own captured type instead.
    /// </summary>
    private int tipoDiFileStored; //PRENDE IL TIPO DI FILE
    /// <summary>
    /// Current level: 0 before any load, then 1 to 7 after GetInfo builds customers, products,
    /// contents, files, components, controls or activities. ChiamataBottoneCliente and
    /// ChiamaBottoneFiles pass it as the next level to request, and RechargeLast lowers it by one.
    /// </summary>
    private int status; //STATUS DEL CALL

    /// <summary>
    /// Builders put the GruppiBottoni template itself at index 0 and add a hidden clone for each
    /// further block of 25 buttons. The index is the page number used by CambioPagina.
    /// </summary>
    private List<RectTransform> ScrollView = new List<RectTransform>(); //SCROLLVIEW E IL FOGLIO DOVE SCORRERE E SONO PRESENTI TUTTI I BOTTONI
    private List<GameObject> bottoniAttivi = new List<GameObject>(); //TUTTI I BOTTONI PRESENTI IN QUEL MOMENTO
    /// <summary>
    /// Vertical step between buttons. GetInfo overwrites this initial value before every build,
    /// using the screen height.
    /// </summary>
    private float spazioTraBottoni = 0.03f; //SPAZIO TRA I BOTTONI OPPORTUNAMENTE MODIFICABILE

    private List<GameObject> listaRicerca = new List<GameObject>(); //NOMI DEI BOTTONI TROVATI CON LA RICERCA
    /// <summary>
    /// Filled in the same loop and order as bottoniricerca, so RisistemaBottoni can pair entry i of
    /// both lists. listaRicerca holds the same buttons but is re-sorted by label.
    /// </summary>
    private List<ListaRicerca> listaParentiePos = new List<ListaRicerca>(); //BOTTONI TROVATI E LA POSIZIONE

    private List<GameObject> bottoniricerca = new List<GameObject>(); //BOTTONI TROVATI CON LA RICERCA
    /// <summary>
    /// Indexed by pagina while ricerca is true.
    /// </summary>
    private List<GameObject> gruppiRicerca = new List<GameObject>(); //GRUPPI CON DENTRO I BOTTONI TROVATI CON LA RICERCA

    public GameObject bottone; //BOTTONI  DA CREARE NELLA RECT  con dentro Text
    public RectTransform scrollViewContenent; //RECT TRASFORM CHE CONTIENE I VARI GRUPPI DI BOTTONI QUAL'HOLTA CI SIAMO PIù DI 25 ELEMENTI (RECT)
    public VerticalLayoutGroup VLG;//VEERTIAL LAYOUT GROUP PER ANCORARE I BOTTONI
    public RectTransform GruppiBottoni; //RECT SINGOLO GRUPPO BOTTONI ALL'INTERNO DELLA SCHERMATA PER I DISPLAY
    public Scrollbar sb; //SCROLLBAR PER TORNARE IN CIMA SU UN GRUPPO
    public RectTransform startButtonPos; //COME POSIZIONARE IL BOTTONE SUL GRUPPO DI BOTTONI

    public TextMesh tx; //TEXT MESH PER NOTIFICARE SCREENSHOT AVVENUTO

    private bool QR; //QR in USO

    public FTP_Uploader ftpUploader; //UPLOADER FTP
    /// <summary>
    /// Becomes true only through TimerStart. EndSession and CloseSession use it to choose between
    /// writing a report and destroying the QuitControllerBeha object.
    /// </summary>
    private bool CanQuit; //APP PUò CHIUDERSI IN TOTALE SICUREZZA
    private string PDFUrl; //PATH DEL PDF IN USO
    public InputField pagPDF; //CAMPO PER INVIARE LA PAGINA DESIDERATA DEL PDF AD ARCORE
    public PDFViewer pdfView; //VIEWER DEL PDF
    public GameObject CheckListObj; //GAMEOBJECT PER MOSTRARE LA CHECLIST E TOOLS
    /// <summary>
    /// Zero-based; the pager shows pagina + 1.
    /// </summary>
    private int pagina; //VALORE A CUI SIAMO ARRIVATI CON MULTIPAGING
    private int pagineTot; //VALORE MASSIMO DI PAGINE TROVATO CON LA SCROLLVIEW.COUNT O GRUPPIRICERCA.COUNT
    public GameObject[] multiPagining; //MULTIPAGINING GAMEOBJECT SERVE PER POTER ATTIVARE O DISATTIVARE IL PULSANTE DELLA MULTIPAGINING
    public Image schede; //IMMAGINE DEL CAMBIA TAG (LATTE SCISSE)
    public InputField ricercaText; //TEXT DI RICERCA
    /// <summary>
    /// Decides whether CambioPagina walks ScrollView or gruppiRicerca.
    /// </summary>
    private bool ricerca; //STIAMO USANDO LA RICERCA?
    public bool abilitatoCMS; //IL CMS E' GIA' ABILITATO?

    /// <summary>
    /// Set by LoadAndSendImageWindows and read one second later by SEND.
    /// </summary>
    private string path_; //PATH DEL FILE CHE SI STARà INVIANDO

    public GameObject loading; //IMMAGINE DI LOADING

    void Start() //ON DI NASCITA
    {
        status = 0; //STATUS DEL CALL
        startTimer = false; //TIMER FERMO
        timer = 0;
        CanQuit = false; //APP NON PUO ANCORA USCIRE IN TOTALE SICUREZZA
        // Creates the three output folders under the user's Documents folder, if missing, before
        // anything writes into them.
        if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/RapportiniERA")) //CHECK CARTELLE
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/RapportiniERA");
        }
        if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/ScreenshotERA"))
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/ScreenshotERA");
        }
        if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/VideoRecordERA"))
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/VideoRecordERA");
        }
        // Builds the token as (UTC day + month + year) * 3 and adds the portal and user names
        // stored in PlayerPrefs.
        urlCliente = ("https://dorlero.example/" + PlayerPrefs.GetString("urlPortale") + "/?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString() + "&utente=" + PlayerPrefs.GetString("NOME_CL"));//COMPONGO L'URL PER PRENDERE I CLIENTI
        urlControlli = "https://dorlero.example/" + PlayerPrefs.GetString("urlPortale") + "/componenti.php?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString() + "&utente=" + PlayerPrefs.GetString("NOME_CL") + "&macchina=";
        // The customer list is the first entry of the URL history.
        ultimoUrl = urlCliente;//COMPONGO L'ULTIMO URL
        QR = false; //QR NON ATTIVO
        // Any value other than exactly TRUE, including a missing key, leaves the CMS disabled. In
        // that case GetInfo and CallLastUrl do nothing.
        if (PlayerPrefs.GetString("CMS") == "TRUE") //CMS ABILITATO?
        {
            abilitatoCMS = true;
        }
        else { abilitatoCMS = false; }
    }

    void Update()
    {
        // Elapsed seconds accumulate from frame deltas. The value is reset only in Start, so
        // stopping and restarting the timer continues from the previous total.
        if (startTimer) //AVVIA TIMER E COLLEGA AL CPBO
        {
            timer += Time.deltaTime;
            CPBO.TIME(timer); //INDICATORE TIMER IN TESTA
        }
    }

    public void CallPage() //CALL DELLA PAGINA CLIENTI SE ABILITATO IL CMS
    {
        if (abilitatoCMS)
        {
            // Level 0 makes GetInfo build the customer list and set status to 1.
            StartCoroutine(GetInfo(urlCliente, 0, 0));
        }
    }
    /// <summary>
    /// Lays out one button per non-empty customer name, 25 per group. Each extra group is a hidden
    /// clone placed at the template's position. Buttons start at startButtonPos and step down by
    /// spazioTraBottoni, and the 26th button resets the offset and moves to the next group.
    /// </summary>
    private void PulsantiClienti(List<string> nomiClienti) //CREA PULSANTI CLIENTI
    {
        multiPagining[0].SetActive(false);
        TestoCalls.text = "Customers";
        ScrollView.Clear();
        ScrollView.Add(GruppiBottoni);
        // Group count is Count / 25 + 1, with empty rows included: e.g. 30 rows give 2 groups and
        // 24 rows give 1.
        int quantiMulti = (nomiClienti.Count / 25) + 1;
        for (int i = 1; i < quantiMulti; i++)
        {
            GameObject nuovogruppo = Instantiate(GruppiBottoni.gameObject, scrollViewContenent);
            nuovogruppo.transform.position = GruppiBottoni.position;
            nuovogruppo.SetActive(false);
            ScrollView.Add(nuovogruppo.GetComponent<RectTransform>());
        }
        float spz = 0;
        int cont = 0;
        int cont2 = 0;
        for (int i = 0; i < nomiClienti.Count; i++)
        {
            if (nomiClienti[i] != "")
            {
                GameObject clone = Instantiate(bottone, startButtonPos.position + new Vector3(0, spz, 0), Quaternion.identity, ScrollView[cont2]);
                bottoniAttivi.Add(clone);
                // The object name is the row index; search sorting compares the visible label
                // instead.
                clone.name = i.ToString();
                clone.GetComponentInChildren<TextMeshProUGUI>().text = nomiClienti[i];
                // The listener reads the label at click time. Each iteration declares its own
                // clone, so every button passes its own name.
                clone.GetComponent<Button>().onClick.AddListener(() => { ChiamataBottoneCliente(clone.GetComponentInChildren<TextMeshProUGUI>().text); });
                cont++;
                if (cont >= 25)
                {
                    cont = 0;
                    spz = 0;
                    cont2++;
                }
                else
                {
                    spz -= spazioTraBottoni;
                }
            }
        }
        MultiPagining(quantiMulti);
        // Bottom padding comes from the last child of the first group: a last button at local y
        // -1200 gives 1200 + 55 = 1255, so the scroll area reaches below it.
        VLG.padding.bottom = (int)-ScrollView[0].transform.GetChild(ScrollView[0].transform.childCount - 1).transform.localPosition.y + 55;
        ScrollView[0].gameObject.SetActive(true);
    }

    /// <summary>
    /// Uses the same group layout as PulsantiClienti. Each button loads the contents of the machine
    /// named by its label through the non-QR path of ChiamataBottoneMacchina.
    /// </summary>
    private void PulsantiMacchine(List<string> nomiBottoni) //CREA PULSANTI MACCHINA
    {
        multiPagining[0].SetActive(false);
        TestoCalls.text = "Products";
        ScrollView.Clear();
        ScrollView.Add(GruppiBottoni);
        int quantiMulti = (nomiBottoni.Count / 25) + 1;
        for (int i = 1; i < quantiMulti; i++)
        {
            GameObject nuovogruppo = Instantiate(GruppiBottoni.gameObject, scrollViewContenent);
            nuovogruppo.transform.position = GruppiBottoni.position;
            nuovogruppo.SetActive(false);
            ScrollView.Add(nuovogruppo.GetComponent<RectTransform>());
        }
        float spz = 0;
        int cont = 0;
        int cont2 = 0;
        for (int i = 0; i < nomiBottoni.Count; i++)
        {
            if (nomiBottoni[i] != "")
            {
                GameObject clone = Instantiate(bottone, startButtonPos.position + new Vector3(0, spz, 0), Quaternion.identity, ScrollView[cont2]);
                bottoniAttivi.Add(clone);
                clone.GetComponentInChildren<TextMeshProUGUI>().text = nomiBottoni[i];
                clone.GetComponent<Button>().onClick.AddListener(() => { ChiamataBottoneMacchina(clone.GetComponentInChildren<TextMeshProUGUI>().text, false); });
                cont++;
                if (cont >= 25)
                {
                    cont = 0;
                    spz = 0;
                    cont2++;
                }
                else
                {
                    spz -= spazioTraBottoni;
                }
            }

        }
        MultiPagining(quantiMulti);
        VLG.padding.bottom = (int)-ScrollView[0].transform.GetChild(ScrollView[0].transform.childCount - 1).transform.localPosition.y + 55;
        ScrollView[0].gameObject.SetActive(true);

    }
    /// <summary>
    /// Each row is read as type=value. The part before '=' is both the label and the file type, and
    /// the part after it decides whether the button can be clicked.
    /// </summary>
    private void PulsantiContenutiMacchina(List<string> nomiBottoni) //CREA PULSANTI CONTENUTI (PDF,IMMAGINI,VIDEO,MODELLI)
    {
        multiPagining[0].SetActive(false);
        TestoCalls.text = "Contents";
        ScrollView.Clear();
        ScrollView.Add(GruppiBottoni);
        int quantiMulti = (nomiBottoni.Count / 25) + 1;
        for (int i = 1; i < quantiMulti; i++)
        {
            GameObject nuovogruppo = Instantiate(GruppiBottoni.gameObject, scrollViewContenent);
            nuovogruppo.transform.position = GruppiBottoni.position;
            nuovogruppo.SetActive(false);
            ScrollView.Add(nuovogruppo.GetComponent<RectTransform>());
        }
        float spz = 0;
        int cont = 0;
        int cont2 = 0;
        for (int i = 0; i < nomiBottoni.Count; i++)
        {
            if (nomiBottoni[i] != "")
            {
                GameObject clone = Instantiate(bottone, startButtonPos.position + new Vector3(0, spz, 0), Quaternion.identity, ScrollView[cont2]);
                bottoniAttivi.Add(clone);
                clone.GetComponentInChildren<TextMeshProUGUI>().text = nomiBottoni[i].Split('=')[0];
                string linkperUrl = nomiBottoni[i].Split('=')[0];
                // Only the label is translated. linkperUrl keeps Immagine, which
                // ChiamaBottoneFiles later sends lowercased as the file parameter.
                if (clone.GetComponentInChildren<TextMeshProUGUI>().text == "Immagine") { clone.GetComponentInChildren<TextMeshProUGUI>().text = "Images"; }
                int tipoFile = 0;
                // Maps the type text to the code used across the class: 1 image, 2 video, 3 PDF, 4
                // 3D model. Unknown text logs an error and keeps 0.
                switch (linkperUrl)
                {
                    default:
                        Debug.LogError("error: " + linkperUrl);
                        break;
                    case "Immagine":
                        tipoFile = 1;
                        break;
                    case "Video":
                        tipoFile = 2;

                        break;
                    case "Pdf":
                        tipoFile = 3;

                        break;
                    case "Modello_3d":
                        tipoFile = 4;

                        break;
                }
                tipoDiFileStored = tipoFile;
                // linkperUrl and tipoFile are declared inside the loop, so each listener keeps the
                // values of its own row.
                clone.GetComponent<Button>().onClick.AddListener(() => { ChiamaBottoneFiles(linkperUrl, tipoFile); });
                // Strips CR, LF and the Unicode line and paragraph separators from the value, then
                // compares it with "0". E.g. "Video=0" followed by CR gives a disabled Video
                // button, while "Video=4" stays clickable.
                if (nomiBottoni[i].Split('=')[1].Replace("\r\n", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty).Replace('\u2028'.ToString(), string.Empty).Replace('\u2029'.ToString(), string.Empty) == 0.ToString()) { clone.GetComponent<Button>().interactable = false; }
                cont++;
                if (cont >= 25)
                {
                    cont = 0;
                    spz = 0;
                    cont2++;
                }
                else
                {
                    spz -= spazioTraBottoni;
                }

            }
        }
        // Padding is measured before the optional maintenance button is added.
        VLG.padding.bottom = (int)-ScrollView[0].transform.GetChild(ScrollView[0].transform.childCount - 1).transform.localPosition.y + 55;
        ScrollView[0].gameObject.SetActive(true);
        MultiPagining(quantiMulti);
        // The running offset and group index are handed on so that a maintenance button, if one is
        // added, lands right after the last content button.
        StartCoroutine(CheckComponentsManutenzione(spz, cont2));

    }
    /// <summary>
    /// Each row is read as url,name: the name becomes the label and the url is what the click
    /// sends. The type code chosen on the contents screen sets the title and the tag given to every
    /// button.
    /// </summary>
    private void PulsantiSingoliFiles(string[] files, int tipoF) //CREAZIONE PULSANTI SINGOLI FILES PER IMMAGINI VIDEO E MODELLI 3D
    {
        multiPagining[0].SetActive(false);
        string tagBottone = "";
        switch (tipoF)
        {
            default:
                Debug.LogError("FORM NON RIC " + tipoF);
                break;
            case 1:
                TestoCalls.text = "Images";
                tagBottone = "BottoneImmagine";
                break;
            case 2:
                TestoCalls.text = "Videos";
                tagBottone = "BottoneVideo";

                break;
            case 3:
                TestoCalls.text = "Pdf";
                tagBottone = "BottoneDoc";

                break;
            case 4:
                TestoCalls.text = "3D Models";
                tagBottone = "BottoneModello";
                break;
        }
        // With an empty first row nothing is built and status is set back to 2. GetInfo has
        // already cleared the panel by then.
        if (files[0] == "")
        {
            Debug.Log("error!");
            status = 2;
            return;
        }
        List<string> urlDelleLink = new List<string>();
        List<string> versioneNomiLinks = new List<string>();
        for (int i = 0; i < files.Length; i++)
        {
            if (files[i] == "") { continue; } //RIGA VUOTA (ES. A CAPO FINALE)
            // Fields after the second are ignored: e.g. "a.mp4,Intro" gives the label Intro and
            // the url a.mp4.
            string[] campiFile = files[i].Split(',');
            versioneNomiLinks.Add(campiFile[1]);
            urlDelleLink.Add(campiFile[0]);

        }
        ScrollView.Clear();
        ScrollView.Add(GruppiBottoni);
        // Groups are counted from the parsed rows, after empty lines have been skipped.
        int quantiMulti = (versioneNomiLinks.Count / 25) + 1;
        for (int i = 1; i < quantiMulti; i++)
        {
            GameObject nuovogruppo = Instantiate(GruppiBottoni.gameObject, scrollViewContenent);
            nuovogruppo.transform.position = GruppiBottoni.position;
            nuovogruppo.SetActive(false);
            ScrollView.Add(nuovogruppo.GetComponent<RectTransform>());
        }
        float spz = 0;
        int cont = 0;
        int cont2 = 0;
        for (int i = 0; i < versioneNomiLinks.Count; i++)
        {
            if (versioneNomiLinks[i] != "")
            {
                GameObject clone = Instantiate(bottone, startButtonPos.position + new Vector3(0, spz, 0), Quaternion.identity, ScrollView[cont2]);
                bottoniAttivi.Add(clone);
                clone.GetComponentInChildren<TextMeshProUGUI>().text = versioneNomiLinks[i];
                clone.tag = tagBottone;

                string url = urlDelleLink[i];
                // Images and videos also get a MouseBeha component that carries the same url and
                // type code.
                if (tipoF == 1 || tipoF == 2) //IMMAGINE O VIDEO
                {
                    MouseBeha mb = clone.AddComponent<MouseBeha>();
                    mb.url = url;
                    mb.tipoFile = tipoF;
                }
                // url is declared per iteration, so each listener sends its own file.
                clone.GetComponent<Button>().onClick.AddListener(() => { ChiamataBottoneSingoloFile(url, tipoF); });
                cont++;
                if (cont >= 25)
                {
                    cont = 0;
                    spz = 0;
                    cont2++;
                }
                else
                {
                    spz -= spazioTraBottoni;
                }
            }
        }
        MultiPagining(quantiMulti);
        VLG.padding.bottom = (int)-ScrollView[0].transform.GetChild(ScrollView[0].transform.childCount - 1).transform.localPosition.y + 55;
        ScrollView[0].gameObject.SetActive(true);

    }

    /// <summary>
    /// Lists maintenance components. A click requests the controls of that component at level 5.
    /// </summary>
    private void PulsantiComponenti(string[] componenti) //CREA PULSANTI COMPONENTI
    {
        multiPagining[0].SetActive(false);
        TestoCalls.text = "Maintenance";
        ScrollView.Clear();
        ScrollView.Add(GruppiBottoni);
        int quantiMulti = (componenti.Length / 25) + 1;
        for (int i = 1; i < quantiMulti; i++)
        {
            GameObject nuovogruppo = Instantiate(GruppiBottoni.gameObject, scrollViewContenent);
            nuovogruppo.transform.position = GruppiBottoni.position;
            nuovogruppo.SetActive(false);
            ScrollView.Add(nuovogruppo.GetComponent<RectTransform>());
        }
        float spz = 0;
        int cont = 0;
        int cont2 = 0;
        for (int i = 0; i < componenti.Length; i++)
        {
            if (componenti[i] != "")
            {
                GameObject clone = Instantiate(bottone, startButtonPos.position + new Vector3(0, spz, 0), Quaternion.identity, ScrollView[cont2]);
                bottoniAttivi.Add(clone);
                clone.GetComponentInChildren<TextMeshProUGUI>().text = componenti[i];
                clone.GetComponent<Button>().onClick.AddListener(() => { ChiamataBottoneControlloComponente(clone.GetComponentInChildren<TextMeshProUGUI>().text); });
                cont++;
                if (cont >= 25)
                {
                    cont = 0;
                    spz = 0;
                    cont2++;
                }
                else
                {
                    spz -= spazioTraBottoni;
                }
            }

        }
        MultiPagining(quantiMulti);
        VLG.padding.bottom = (int)-ScrollView[0].transform.GetChild(ScrollView[0].transform.childCount - 1).transform.localPosition.y + 55;
        ScrollView[0].gameObject.SetActive(true);

    }
    /// <summary>
    /// Lists the controls of a component. A click requests its activities at level 6.
    /// </summary>
    private void PulsantiComponentiControlli(string[] controlli) //CREA PULSANTI CONTROLLI
    {
        multiPagining[0].SetActive(false);
        TestoCalls.text = "Maintenance Controls";
        ScrollView.Clear();
        ScrollView.Add(GruppiBottoni);
        int quantiMulti = (controlli.Length / 25) + 1;
        for (int i = 1; i < quantiMulti; i++)
        {
            GameObject nuovogruppo = Instantiate(GruppiBottoni.gameObject, scrollViewContenent);
            nuovogruppo.transform.position = GruppiBottoni.position;
            nuovogruppo.SetActive(false);
            ScrollView.Add(nuovogruppo.GetComponent<RectTransform>());
        }
        float spz = 0;
        int cont = 0;
        int cont2 = 0;
        for (int i = 0; i < controlli.Length; i++)
        {
            if (controlli[i] != "")
            {
                GameObject clone = Instantiate(bottone, startButtonPos.position + new Vector3(0, spz, 0), Quaternion.identity, ScrollView[cont2]);
                bottoniAttivi.Add(clone);
                clone.GetComponentInChildren<TextMeshProUGUI>().text = controlli[i];
                clone.GetComponent<Button>().onClick.AddListener(() => { ChiamataBottControlloAttivita(clone.GetComponentInChildren<TextMeshProUGUI>().text); });
                cont++;
                if (cont >= 25)
                {
                    cont = 0;
                    spz = 0;
                    cont2++;
                }
                else
                {
                    spz -= spazioTraBottoni;
                }
            }
        }
        MultiPagining(quantiMulti);
        VLG.padding.bottom = (int)-ScrollView[0].transform.GetChild(ScrollView[0].transform.childCount - 1).transform.localPosition.y + 55;
        ScrollView[0].gameObject.SetActive(true);

    }
    /// <summary>
    /// Shows activities as plain labels: no click listener is added, so this is the deepest level.
    /// </summary>
    private void PulsantiAttivitaControlli(string[] attivita) //CREA PULSANTI ATTIVITA DA FARE
    {
        multiPagining[0].SetActive(false);
        TestoCalls.text = "Maintenance Controls";
        ScrollView.Clear();
        ScrollView.Add(GruppiBottoni);
        int quantiMulti = (attivita.Length / 25) + 1;
        for (int i = 1; i < quantiMulti; i++)
        {
            GameObject nuovogruppo = Instantiate(GruppiBottoni.gameObject, scrollViewContenent);
            nuovogruppo.transform.position = GruppiBottoni.position;
            nuovogruppo.SetActive(false);
            ScrollView.Add(nuovogruppo.GetComponent<RectTransform>());
        }
        float spz = 0;
        int cont = 0;
        int cont2 = 0;
        for (int i = 0; i < attivita.Length; i++)
        {
            if (attivita[i] != "")
            {
                GameObject clone = Instantiate(bottone, startButtonPos.position + new Vector3(0, spz, 0), Quaternion.identity, ScrollView[cont2]);
                bottoniAttivi.Add(clone);
                clone.GetComponentInChildren<TextMeshProUGUI>().text = attivita[i];
                cont++;
                if (cont >= 25)
                {
                    cont = 0;
                    spz = 0;
                    cont2++;
                }
                else
                {
                    spz -= spazioTraBottoni;
                }
            }
        }
        MultiPagining(quantiMulti);
        VLG.padding.bottom = (int)-ScrollView[0].transform.GetChild(ScrollView[0].transform.childCount - 1).transform.localPosition.y + 55;
        ScrollView[0].gameObject.SetActive(true);

    }

    public void ChiamataBottoneCliente(string nomeCliente) //TRASMETTE IL NOME DEL CLIENTE DOPO CALLPAGE
    {
        // Removes the two-character text "/n", not a line break.
        string cleanstr = nomeCliente.Replace("/n", string.Empty);
        // Spaces are encoded as %20; all other characters go into the query as they are.
        urlClientiInstallatidelCliente = urlCliente + "&utente2=" + cleanstr.Replace(" ", "%20");
        // Drops the last character of the composed URL, which is the last character of the clicked
        // label.
        urlClientiInstallatidelCliente = urlClientiInstallatidelCliente.Remove(urlClientiInstallatidelCliente.Length - 1);
        penultimoUrl = ultimoUrl;
        ultimoUrl = urlClientiInstallatidelCliente;

        // status is 1 on the customer screen, so it goes out as level 1 and the response becomes
        // the product list.
        StartCoroutine(GetInfo(urlClientiInstallatidelCliente, status,0));
    }

    /// <summary>
    /// v is true when the call comes from CheckQR: the scanned text is used unchanged and QR is
    /// forced on. v is false for a product button, whose label has "/n" removed.
    /// </summary>
    public void ChiamataBottoneMacchina(string nomeMacchina,bool v) //TRASMETTE IL NOME DELLA MACCHINA DOPO CHIAMATABOTTONECLIENTE
    {
        string cleanstr = "";
        if (v) //DOPO LA CHIAMATA DI UN QR
        {
            QR = true; //FORZO QR
            cleanstr = nomeMacchina; //assegno nome
            nomeMacchinaSelezionata = cleanstr;
            // Without a chosen customer, the machine URL is built from the portal base URL, token
            // and user.
            if (urlClientiInstallatidelCliente != "") { urlMacchina = urlClientiInstallatidelCliente + "&macchina=" + cleanstr.Replace(" ", "%20"); } else { urlMacchina = "https://dorlero.example/" + PlayerPrefs.GetString("urlPortale") + "/?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString() + "&utente=" + PlayerPrefs.GetString("NOME_CL") + "&macchina=" + cleanstr.Replace(" ", "%20"); }//prendo direttamente il nome dal tag
        }
        else
        {
            cleanstr = nomeMacchina.Replace("/n", string.Empty);
            nomeMacchinaSelezionata = cleanstr;
            if (urlClientiInstallatidelCliente != "") { urlMacchina = urlClientiInstallatidelCliente + "&macchina=" + cleanstr.Replace(" ", "%20"); }
            else { urlMacchina = "https://dorlero.example/" + PlayerPrefs.GetString("urlPortale") + "/?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString() + "&utente=" + PlayerPrefs.GetString("NOME_CL") + "&macchina=" + cleanstr.Replace(" ", "%20"); }
        }
        // The last character is dropped in both branches, for scanned text as well as for labels.
        urlMacchina = urlMacchina.Remove(urlMacchina.Length - 1);
        penultimoUrl = ultimoUrl;
        ultimoUrl = urlMacchina;

        StartCoroutine(GetInfo(urlMacchina, 2,0)); //2 = CONTENUTI DELLA MACCHINA, DA QUALUNQUE SCHERMATA (ANCHE COL QR)
    }

    /// <summary>
    /// Both branches build the same URL, the machine URL plus the lowercased type: e.g. Pdf gives
    /// &amp;file=pdf. status is 3 on the contents screen, so GetInfo receives level 3 and builds
    /// single-file buttons of tipoFile.
    /// </summary>
    public void ChiamaBottoneFiles(string nomiFiles, int tipoFile) //PRENDE IL NOME DEI FILE 
    {
        if (QR == true) { urlFile = urlMacchina + "&file=" + nomiFiles.ToLower(); } //file/pdf,file/video,file/immagini
        else { urlFile = urlMacchina + "&file=" + nomiFiles.ToLower(); } //file/pdf,file/video,file/immagini
        penultimoUrl = ultimoUrl;
        ultimoUrl = urlFile;
        StartCoroutine(GetInfo(urlFile, status, tipoFile));
    }

    public void ChiamataBottoneSingoloFile(string UrlDelSingoloFile, int tipoFL) //DOVO AVER CLICCATO IL BOTTONE RISPOSTA PRIMA CALLED
    {
        // Dispatches by type code. Images and videos go to GameManager as plain URLs, models go
        // with a MOD: prefix, and PDFs open in the local viewer until InvioPDFConPagina sends
        // them.
        suoni[2].Play();
        switch (tipoFL)
        {
            default:
                Debug.LogError("FORMATO NON RICONOSCIUTO " + tipoFL);
                break;
            case 1:
                GM.SendUrlImage(UrlDelSingoloFile);
                break;
            case 2:
                GM.SendUrlVideo(UrlDelSingoloFile);

                break;
            case 3:
                GestionePDF(UrlDelSingoloFile);

                break;
            case 4:
                GM.SendUrlModello("MOD:" + UrlDelSingoloFile);
                break;
        }
    }

    /// <summary>
    /// Level 4 makes GetInfo list components. Callers pass the check URL with &amp;check=1 removed.
    /// </summary>
    public void ChiamataControllo(string urlControlloConMacchina)
    {
        StartCoroutine(GetInfo(urlControlloConMacchina, 4, 0));
    }

    /// <summary>
    /// Builds the control request from urlControlli, the selected machine and the component,
    /// removing CR and LF from both. It is stored as ultimoUrl so that activities and RechargeLast
    /// can reuse it.
    /// </summary>
    public void ChiamataBottoneControlloComponente(string nomeControllo) //FA PARTIRE UNA CHIAMATA X I CONTROLLI
    {
        penultimoUrl = ultimoUrl;
        string url = urlControlli + nomeMacchinaSelezionata.Replace("\n", "").Replace("\r", "") + "&componente=" + nomeControllo.Replace("\n", "").Replace("\r", "");
        ultimoUrl = url;
        StartCoroutine(GetInfo(url, 5, 0));
    }
    public void ChiamataBottControlloAttivita(string attività)
    {
        // Appends the lowercased activity to ultimoUrl without storing the result, so every click
        // starts again from the component URL set by ChiamataBottoneControlloComponente.
        string url = ultimoUrl + "&controllo=" + attività.ToLower().Replace(" ", "%20").Replace("\n", "").Replace("\r", "");
        StartCoroutine(GetInfo(url, 6, 0));
    }

    /// <summary>
    /// Only loads and shows the PDF locally; PDFUrl is kept so that InvioPDFConPagina can send it
    /// together with a page.
    /// </summary>
    private void GestionePDF(string urlPDF)
    {
        PDFUrl = urlPDF;
        pdfView.FileURL = urlPDF;
        pdfView.gameObject.SetActive(true);
    }

    /// <summary>
    /// Called after the groups are built: resets to the first page, writes 1/N into
    /// multiPagining[1] and reveals the pager.
    /// </summary>
    private void MultiPagining(int pagineT) //ATTIVA IL MULTI PAGING SE NECESSARIO
    {
        pagineTot = pagineT;
        pagina = 0;
        multiPagining[1].GetComponent<TextMeshProUGUI>().text = "1/" + pagineTot;
        multiPagining[0].SetActive(true);
    }

    private void ClearPanel() //PULISCE LA SCROLLVIEW E LE VARIABILI PER
    {
        // Removes a leftover search group found by name, then resets the search field and flag.
        if (GameObject.Find("RicercaGroup") != null)//ELIMINA EVENTUALI PULSANTI CREATI DURANTE RICERCA
        {
            Destroy(GameObject.Find("RicercaGroup"));
        }
        ricercaText.text = ""; //TOLGO TESTO SE C'E
        ricerca = false; //SETTO RICERCA FALSE

        // A value of 1 puts the scrollbar back at the top.
        sb.value = 1;//DICO ALLO SCROLL VIEW DI RIPARTIRE DALL'ALTO

        //RIPULISCO LA SCROLL VIEW
        foreach (Transform x in GruppiBottoni)
        {
            Destroy(x.gameObject);
        }
        GruppiBottoni.DetachChildren(); //DESTROY AVVIENE A FINE FRAME: I VECCHI BOTTONI NON VANNO CLONATI NEI NUOVI GRUPPI
        // Cloned groups are destroyed; any group named Group is kept so that it can serve again as
        // ScrollView[0].
        if (ScrollView.Count > 1)
        {
            foreach (RectTransform x in ScrollView)
            {
                if (x.transform.name != "Group")
                {
                    Destroy(x.transform.gameObject);
                }
            }
        }

        // The lists held buttons and groups that were just destroyed, so they are emptied before
        // the next build.
        bottoniAttivi.Clear();
        ScrollView.Clear();

        //RIPULISCO LE STRUTTURE PER LA RICERCA
        listaRicerca.Clear();
        listaParentiePos.Clear();

    }

    public void CambioFiltro(bool b) //QUANDO PREGIAMO LE SCHEDE PER CAMBIARE TAG
    {
        ClearPanel();
        if (b) //SE VOGLIAMO TUTTO
        {
            //DICO CHE SIAMO SOLO NEL GRUPPO DEI CLIENTI
            urlClientiInstallatidelCliente = "";
            urlMacchina = "";
            urlFile = "";

            // Mirrors the tab image horizontally to mark the all-products tab; Vector3.one
            // restores it.
            schede.rectTransform.localScale = new Vector3(-1, 1, 1); //CAMBIO RAGGIO DELLA LATTE SCISSA
            //CHIAMO URL
            string url = "https://dorlero.example/" + PlayerPrefs.GetString("urlPortale") + "/?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString() + "&utente=" + PlayerPrefs.GetString("NOME_CL") + "&macchina=tutte";
            // Level 1 lists every machine of the account through macchina=tutte, with no customer
            // chosen.
            StartCoroutine(GetInfo(url, 1, 0));
        }
        else
        {
            schede.rectTransform.localScale = Vector3.one; //CAMBIO RAGGIO DELLA LATTE SCISSA
            BackHome(); //BACK TO HOME
        }
    }

    public void Screenshot() //ESEGUO UN SCREENSHOT SEND ALL'ASSISTANCE
    {
        string fileName = "";
        string name = DateTime.Now.ToString("dd-MM-yyyy-HH-mm-ss");
        if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/ScreenshotERA"))
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/ScreenshotERA");
        }
        // Each day gets its own subfolder, and each file is named by the local time to the second.
        if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/ScreenshotERA/" + DateTime.Now.ToString("dd-MM-yyyy")))
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/ScreenshotERA/" + DateTime.Now.ToString("dd-MM-yyyy"));
        }
        fileName = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/ScreenshotERA/" + DateTime.Now.ToString("dd-MM-yyyy") + "/" + name + ".png";
        // The saved path is shown through the TextMesh and its animation.
        tx.text = fileName;
        tx.GetComponent<Animator>().Play("1");

        ScreenCapture.CaptureScreenshot(fileName); //Screenshot CHE SALVA IL FILE ORIGINALE
        suoni[3].Play();
    }
    /// <summary>
    /// Hides the current group, moves one page and clamps to the valid range, then shows the new
    /// group and recomputes the bottom padding from its last child. E.g. with 3 groups at index 2,
    /// going forward stays at 2 and the label remains 3/3.
    /// </summary>
    public void CambioPagina(bool magMin) //CAMBIO PAGINA PER MULTIPAGING FATTO
    {
        if (!ricerca) //CAMBIO PAGINA SU SCROLLVIEW
        {
            if (magMin)
            {
                ScrollView[pagina].gameObject.SetActive(false);
                pagina++;
                if (pagina >= ScrollView.Count)
                {
                    pagina = ScrollView.Count - 1;
                }
                ScrollView[pagina].gameObject.SetActive(true);
                VLG.padding.bottom = (int)-ScrollView[pagina].transform.GetChild(ScrollView[pagina].transform.childCount - 1).transform.localPosition.y + 55;

                multiPagining[1].GetComponent<TextMeshProUGUI>().text = (pagina + 1).ToString() + "/" + pagineTot;
            }
            else
            {
                ScrollView[pagina].gameObject.SetActive(false);
                pagina--;
                if (pagina <= 0)
                {
                    pagina = 0;
                }
                ScrollView[pagina].gameObject.SetActive(true);
                VLG.padding.bottom = (int)-ScrollView[pagina].transform.GetChild(ScrollView[pagina].transform.childCount - 1).transform.localPosition.y + 55;

                multiPagining[1].GetComponent<TextMeshProUGUI>().text = (pagina + 1).ToString() + "/" + pagineTot;
            }
        }
        else //CAMBIO PAGINA SU GRUPPI RICERCA
        {
            if (magMin)
            {
                gruppiRicerca[pagina].gameObject.SetActive(false);
                pagina++;
                if (pagina >= gruppiRicerca.Count)
                {
                    pagina = gruppiRicerca.Count - 1;
                }
                gruppiRicerca[pagina].gameObject.SetActive(true);
                VLG.padding.bottom = (int)-gruppiRicerca[pagina].transform.GetChild(gruppiRicerca[pagina].transform.childCount - 1).transform.localPosition.y + 55;
                multiPagining[1].GetComponent<TextMeshProUGUI>().text = (pagina + 1).ToString() + "/" + pagineTot;
            }
            else
            {
                gruppiRicerca[pagina].gameObject.SetActive(false);
                pagina--;
                if (pagina <= 0)
                {
                    pagina = 0;
                }
                gruppiRicerca[pagina].gameObject.SetActive(true);
                VLG.padding.bottom = (int)-gruppiRicerca[pagina].transform.GetChild(gruppiRicerca[pagina].transform.childCount - 1).transform.localPosition.y + 55;
                multiPagining[1].GetComponent<TextMeshProUGUI>().text = (pagina + 1).ToString() + "/" + pagineTot;
            }
        }
    }

    /// <summary>
    /// Goes back one level by requesting the level below the current one. E.g. on single files
    /// (status 4), newstatus is 3, the machine URL is requested at level 2, and status is 3 again
    /// once GetInfo succeeds. Levels 0 and 1 both go home.
    /// </summary>
    public void RechargeLast() //RECARICA PAGINA ATTUALE (A PARTIRE DA STATUS)-- STEPBACK O BACKHOME
    {
        int newstatus = status - 1;
        if (newstatus <= 0) { newstatus = 0; }
        status = newstatus;
        switch (newstatus)
        {
            case 0: //HOME     
                BackHome();
                break;
            case 1: //CLIENT
                BackHome();
                break;
            case 2: //PRODOTTI

                // Lists the products of the chosen customer, or of all machines when none was
                // chosen, as CambioFiltro does.
                if (urlClientiInstallatidelCliente != "") { StartCoroutine(GetInfo(urlClientiInstallatidelCliente, 1, 0)); }

                else
                {
                    string url = "https://dorlero.example/" + PlayerPrefs.GetString("urlPortale") + "/?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString() + "&utente=" + PlayerPrefs.GetString("NOME_CL") + "&macchina=tutte";
                    StartCoroutine(GetInfo(url, 1, 0));
                }
                break;
            case 3: //SOTTO MENU
                StartCoroutine(GetInfo(urlMacchina, 2, 0));
                break;
            case 4: //SINGOLI FILE
                StartCoroutine(GetInfo(urlMacchina, 2, 0));
                break;
            case 5: //COMPONENTI
                // Level 4 requested with the plain machine control URL rebuilds the component
                // list.
                StartCoroutine(GetInfo(urlControlli + nomeMacchinaSelezionata.Replace("\r", "").Replace("\n", ""), 4, 0));
                break;
            case 6: //ATTIVITA DA FARE
                // ultimoUrl still holds the component URL, so level 5 rebuilds its controls.
                StartCoroutine(GetInfo(ultimoUrl, 5, 0));
                break;

            default:
                Debug.Log("ERRORE " + newstatus);
                break;
        }
    }

    /// <summary>
    /// Resets the whole selection and search state, then requests customers with status 0, which
    /// GetInfo turns into the customer list.
    /// </summary>
    public void BackHome() //TORNA AL PUNTO DI PARTENZA
    {
        ClearPanel();
        status = 0;
        QR = false;
        ricerca = false;
        ricercaText.text = "";
        //DICO CHE SIAMO SOLO NEL GRUPPO DEI CLIENTI
        urlClientiInstallatidelCliente = "";
        urlMacchina = "";
        urlFile = "";
        //CHIAMO URL
        StartCoroutine(GetInfo(urlCliente, status,0));
    }
    public void StepBack() //TORNA INDIETRO A CALL ANTECEDENTE
    {
        // Runs CallLastUrl, which requests penultimoUrl.
        StartCoroutine(CallLastUrl());
    }
    public void InvioPDFConPagina() //INVIA LA ROBA AD ARCORE PER QUANDO VIENE SCEOLTO IL PDF
    {
        int pagInvio = int.TryParse(pagPDF.text, out int pagScritta) ? pagScritta - 1 : 0; //PAGINA VUOTA O NON NUMERICA = PRIMA PAGINA
        // Zero or negative input also ends on the first page: e.g. 3 becomes index 2, while 0
        // becomes -1 and is then raised to 0.
        if (pagInvio < 0) { pagInvio = 0; }
        // Message format is pd:, the zero-based page, &, then the PDF URL; the viewer closes and
        // PDFUrl is cleared afterwards.
        GM.SendUrPDF("pd:" + pagInvio.ToString() + "&" + PDFUrl);
        pdfView.gameObject.SetActive(false);
        PDFUrl = null;
    }

    public void TimerStart()
    {
        // Starts the session timer and marks the session as timed, which later lets CloseSession
        // write a report.
        startTimer = true;
        CanQuit = true;
    }
    public void OnApplicationQuit() //QUIT NORMALE
    {
        EndSession(); //CHIUDI SESSIONE
        // END is sent by EndSession when the Server object exists, and then twice more here in
        // every case.
        GM.InviaMessaggioLibero("END");
        GM.InviaMessaggioLibero("END");
    }
    public void EndSession() //CHIUDERE VERA E PROPRIA
    {
        // The loading image stays visible while the session closes.
        if (loading != null) { loading.SetActive(true); }

        if (GameObject.Find("Server") != null) //SE C'E' ANCORA LA CONNESSIONE ATTIVA
        {
            GM.InviaMessaggioLibero("END"); //INVIA END AL SERVER
            if (!CanQuit && FindObjectOfType<QuitControllerBeha>() != null) { Destroy(FindObjectOfType<QuitControllerBeha>().gameObject); } //SE IL TIMER E' PARTITO ALLORA CHIUDE CON RAPPORTINO
            startTimer = false;
            // The true branch runs the report and the server notification; the false branch only
            // leaves through TestHome.
            StartCoroutine(CloseSession(true));
        }
        else
        {
            StartCoroutine(CloseSession(false));
        }

    }
    /// <summary>
    /// Both directions share the menuAttivo flag. Starting one direction flips it, which ends the
    /// loop of a running opposite coroutine at its next check.
    /// </summary>
    public void ApriRitiraMenu(bool b) //APRE/CHIUDE MENU //COLLEGATO A VARI BOTTONI SU GIAVA
    {
        StopCoroutine(spostaPannello(true));
        if (b)
        {
            StartCoroutine(spostaPannello(true));
        }
        else
        {
            StartCoroutine(spostaPannello(false));
        }
    }
    public void Questions() //RIDIRIGE AD UN LINK A NOME DELLA AZIENDA ALSO IN JAVA COLLEGATO A VARI PULSANTI
    {
        Application.OpenURL("https://www.dorlero.example/ar-live-remote-assistance/");
    }
    public void SRT() //LANCIA COROUTEIN X SCREENSHOT-->
    {
        StartCoroutine(SendTexture());
    }

    /// <summary>
    /// Prefixes the uploaded file name with the assistance base path and SC:, hides the loading
    /// image, sends the message remotely and also handles it locally.
    /// </summary>
    public void InviaScreenRT(string nomeFile) //INVIO PARTE 2 SCREENSHOT DOPO FTP
    {

        string urlSC = "SC:https://dorlero.example/modelli/assistance/" + nomeFile;
        if (loading != null) { loading.SetActive(false); }
        GM.InviaMessaggioLibero(urlSC);
        GM.GestisciRichiesta(urlSC);
    }
    public void LoadAndSendImageWindows() //APRE FINESTRA PER SELEZIONARE FILES
    {
        // Lets the user pick a single png, jpg, jpeg, pdf or mp4 file; an empty selection returns
        // without changes.
        string[] extension = { "png", "jpg", "jpeg", "pdf", "PNG", "mp4" };
        var extensions = new[] { new ExtensionFilter("", extension) };
        string[] paths = StandaloneFileBrowser.OpenFilePanel("Open File", "", extensions, false);

        if (paths.Length == 0)
        {
            return;
        }

        path_ = paths[0];
        if (loading != null) { loading.SetActive(true); }

        // SEND runs one second later through Invoke, after the loading image is shown; path_
        // carries the chosen file to it.
        Invoke("SEND", 1);

    }

    private void SEND()
    {
        // Upload mode 1 is used for picked files, while SendTexture uses mode 0.
        ftpUploader.UploadFileFTP(path_, 1);
    }
    public void SendImagefromFolder(string urlDelFile) //INVIO FILE DA FOLDERS
    {
        // Turns an uploaded file name into a full URL and sends it as an image.
        string fileTo = "https://dorlero.example/modelli/assistance/" + urlDelFile;
        if (loading != null) { loading.SetActive(false); }
        GM.SendUrlImage(fileTo);
    }

    /// <summary>
    /// tipo 0 opens the file in the local PDF viewer, tipo 1 sends it as video; any other value
    /// only logs a warning.
    /// </summary>
    public void SendFile(int tipo, string url)
    {
        string fileTo = "https://dorlero.example/modelli/assistance/" + url;
        if (loading != null) { loading.SetActive(false); }

        switch (tipo)
        {
            case 0://PDF
                GestionePDF(fileTo);

                break;
            case 1://VIDEO
                GM.SendUrlVideo(fileTo);

                break;
            default:
                Debug.LogWarning("FORMATO NON RIC!" + tipo);
                break;
        }
    }
    public void InviaModello(string url)
    {

        // The model message is sent to the remote side and handled locally with the same MOD:
        // prefix.
        GM.InviaMessaggioLibero("MOD:" + url);
        GM.GestisciRichiesta("MOD:" + url);
    }

    public void CheckQR()
    {
        // A null result means no code was read and plays the error sound. Otherwise the text is
        // treated as a machine name, its contents are loaded, and the stored QR capture file is
        // deleted if present.
        string leggi = GetComponent<QR_Reader>().Cerca();

        if (leggi != null)
        {
            QR = true;
            ChiamataBottoneMacchina(leggi, true); //INVIAMO NOME SCATOLA
            if (File.Exists(Application.persistentDataPath + "/SC_QR.png"))
            {
                File.Delete(Application.persistentDataPath + "/SC_QR.png");
            }
        }
        else
        {
            suoni[1].Play();
        }
    }
    public void CheckList() //COLLEGATO A PULSANTE SU GIAVA PER MOSTRARE IMMAGINE DELLA CHECKLIST
    {
        Debug.Log("wewe");
        // Closes the menu, then sends the opposite of the checklist object's current visibility:
        // ChL:True while it is hidden, ChL:False while it is shown, both remotely and to the local
        // handler.
        ApriRitiraMenu(false);
        GM.InviaMessaggioLibero("ChL:" + (!CheckListObj.activeInHierarchy).ToString());
        GM.GestisciRichiesta("ChL:" + (!CheckListObj.activeInHierarchy).ToString());
    }

    /// <summary>
    /// Non-empty text moves every active button whose label contains the text as typed, lowercased
    /// or uppercased into new search groups sorted by label. Empty text undoes the search and shows
    /// the first original page. Matching is otherwise case sensitive: searching pump finds pump or
    /// PUMP but not Pump.
    /// </summary>
    public void Ricerca(string tx) //RICERCA ELEMENTI DELLA RICERCA (TUTTO ALL'INTERNO)
    {
        charging.SetActive(true);
        ricerca = true;
        if (tx != "") //SE TESTO RICERCA VUOTO
        {
            //PULISCI DA EVENTUALI CERCHE PRECEDENTI
            foreach (GameObject go in gruppiRicerca)
            {
                if (go != null) { Destroy(go); }
            }
            gruppiRicerca.Clear();
            // Earlier matches go back to their original groups before new ones are collected, so
            // the recorded parents stay valid.
            RisistemaBottoni();
            if (GameObject.FindGameObjectsWithTag("RicercaGroup") != null)//ELIMINA EVENTUALI PULSANTI CREATI DURANTE RICERCA
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("RicercaGroup"))
                {
                    Destroy(go);
                }
            }

            foreach (RectTransform rc in ScrollView)
            {
                // Every normal group is hidden while the results are shown.
                if (rc.gameObject.activeInHierarchy) { rc.gameObject.SetActive(false); }
            }
            multiPagining[0].SetActive(false);

            //CERCO I BOTTONI CON STRINGA SCRITTA NEL RICERCA (ATTIENTI AL CASE SENSITIVE)
            foreach (GameObject go in bottoniAttivi)
            {
                if ((go.GetComponentInChildren<TextMeshProUGUI>().text.Contains(tx.ToLower())) || (go.GetComponentInChildren<TextMeshProUGUI>().text.Contains(tx.ToUpper())) || (go.GetComponentInChildren<TextMeshProUGUI>().text.Contains(tx)))
                {
                    bottoniricerca.Add(go);
                    listaRicerca.Add(go);
                    listaParentiePos.Add(new ListaRicerca(go, go.transform.parent, go.GetComponent<RectTransform>().position)); //MEMORIZZO LA LORO POSIZIONE E IL LORO PADRE
                }
            }


            //ORDINO LISTA PER ORDINE ALFABETICO
            listaRicerca.Sort(CompareListByName); //ORDINO I BOTTONI

            // Uses the same count as the builders: 7 matches need 1 group, 30 need 2, and no match
            // still gives one empty group.
            int quantiMulti = (listaRicerca.Count / 25) + 1; //QUANTI GRUPPI CI SERVONO


            for (int i = 0; i < quantiMulti; i++)  //I GRUPPI
            {
                // Cloning GruppiBottoni also copies its current buttons, so the clone's children
                // are destroyed just below.
                RectTransform nuovogruppo = Instantiate(GruppiBottoni, scrollViewContenent);
                nuovogruppo.transform.position = GruppiBottoni.position;
                nuovogruppo.gameObject.SetActive(false);
                nuovogruppo.name = "RicercaGroup";
                nuovogruppo.gameObject.tag = "RicercaGroup";
                //PULISCO EVENTUALI IMMAGINI
                if (nuovogruppo.transform.childCount != 0)
                {
                    foreach (Transform x in nuovogruppo.transform)
                    {
                        Destroy(x.gameObject);
                    }
                }
                gruppiRicerca.Add(nuovogruppo.gameObject); //AGGIUNGO ALLA LISTA
            }

            gruppiRicerca[0].SetActive(true); //ROBA PER IL RESET DI MULTI PAGING MOMENTANEO (PATCH)

            float spz = 0;
            int cont = 0;
            int cont2 = 0;

            if (listaRicerca.Count > 0) //ATTIVO SCROLLVIEW DI RICERCA SOLO SE FATA
            {
                for (int i = 0; i < listaRicerca.Count; i++) //SPOSTO I BOTTONI TROVATI
                {
                    GameObject clone = listaRicerca[i]; //BOTTONI IN ORDINE ALFABETICO
                    // Buttons are moved, not copied, so their listeners keep working;
                    // RisistemaBottoni uses the recorded parent and position to put them back.
                    clone.transform.SetParent(gruppiRicerca[cont2].transform);
                    clone.transform.position = startButtonPos.position + new Vector3(0, spz, 0);
                    cont++;
                    if (cont >= 25)
                    {
                        cont = 0;
                        spz = 0;
                        cont2++;
                    }
                    else
                    {
                        spz -= spazioTraBottoni;
                    }
                }
            }
            charging.SetActive(false);
            // pagineTot becomes the number of search groups, and the pager restarts at 1.
            MultiPagining(quantiMulti);
        }

        else //RESET
        {
            //elimino gruppi in RicercaGroup
            foreach (GameObject go in gruppiRicerca)
            {
                if (go != null) { Destroy(go); }
            }
            RisistemaBottoni();
            ricerca = false;
            if (GameObject.FindGameObjectsWithTag("RicercaGroup") != null)//ELIMINA EVENTUALI PULSANTI CREATI DURANTE RICERCA
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("RicercaGroup"))
                {
                    Destroy(go);
                }
            }
            // Paging returns to the original groups, starting again from the first.
            pagineTot = ScrollView.Count;
            pagina = 0;
            multiPagining[1].GetComponent<TextMeshProUGUI>().text = "1/" + pagineTot;
            multiPagining[0].SetActive(true);
            charging.SetActive(false);
            ScrollView[0].gameObject.SetActive(true);
        }
    }

    static int CompareListByName(GameObject i1, GameObject i2) //ORDINA LISTA ALFABETICAMENTE
    {
        // string.CompareTo compares with the current culture's rules, not ordinal character codes.
        return i1.GetComponentInChildren<TextMeshProUGUI>().text.CompareTo(i2.GetComponentInChildren<TextMeshProUGUI>().text); //PER TESTO: IL NOME DEL BOTTONE NON E' IL SUO TESTO
    }

    /// <summary>
    /// Pairs bottoniricerca[i] with listaParentiePos[i] to restore each parent and world position.
    /// It then re-enables the image and button on every active button and empties all search lists.
    /// </summary>
    private void RisistemaBottoni() //RISISTEMA BOTTONI DA GRUPPI RICERCA VERSO GRUPPI
    {
        Debug.Log("Risistemo");
        for (int i = 0; i < listaParentiePos.Count; i++) //RITORNO BOTTONI AI GRUPPI ORIGINALI E POSIZIONE
        {
            bottoniricerca[i].transform.SetParent(listaParentiePos[i].padre);
            bottoniricerca[i].GetComponent<RectTransform>().position = listaParentiePos[i].posizione;
        }

        foreach (GameObject go in bottoniAttivi) //RIATTIVO I PULSANTI
        {
            go.GetComponent<Image>().enabled = true;
            go.GetComponent<Button>().enabled = true;

        }
        gruppiRicerca.Clear(); //PULISCO GRUPPI
        listaParentiePos.Clear(); //PULISCO PARENTI
        bottoniricerca.Clear();//PULISCO BOTTONI RICERCA
        listaRicerca.Clear(); //PULISCO LISTA RICERCA

        Debug.Log("FINITO RISISTEMO");

    }

    public void OpenUrl(string url) //COLLEGATO A PULSANTE SU GIAVA
    {
        Application.OpenURL(url);
    }
    /// <summary>
    /// Does nothing when the CMS is disabled. button picks the level to build and the status to set
    /// (0 to 6 become 1 to 7), and tipoDiFile is used only by the single-file builder.
    /// </summary>
    IEnumerator GetInfo(string url, int button, int tipoDiFile) //COSA DA FARE QUANDO TI CHIAMANO
    {
        if (abilitatoCMS)
        {
            charging.SetActive(true);


            using UnityWebRequest www = UnityWebRequest.Get(url);
            // The using declaration disposes the request when the coroutine ends.
            yield return www.SendWebRequest();

            // On failure the current panel is left as it was; the spinner is hidden and the error
            // sound plays.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                charging.SetActive(false);
                suoni[1].Play();
            }
            else
            {
                // Rows are split on LF only, so with CRLF responses each row keeps a trailing CR,
                // which some callers strip later.
                string[] righe = www.downloadHandler.text.Split('\n');
                charging.SetActive(false);
                // An empty first row, as with an empty body, keeps the current panel.
                if (righe[0] == "")
                {
                    Debug.LogWarning("ERRORE " + www.downloadHandler.text);
                }
                else
                {
                    ClearPanel();
                    List<string> Nomi = new List<string>();
                    // Integer division sets the step: a 1920x1080 landscape screen gives 1080 / 16
                    // = 67.
                    if (Screen.height <= Screen.width) { spazioTraBottoni = Screen.height / 16; } else { spazioTraBottoni = Screen.height / 25; }

                    for (int i = 0; i < righe.Length; i++)
                    {
                        Nomi.Add(righe[i]);
                    }
                    switch (button)
                    {

                        case 0: //CLIENTE
                            status = 1;
                            PulsantiClienti(Nomi);
                            break;
                        case 1: //PRODOTTI
                            status = 2;
                            PulsantiMacchine(Nomi);
                            break;
                        case 2: //SOTTO MENU
                            status = 3;
                            PulsantiContenutiMacchina(Nomi);
                            break;
                        case 3: //SINGOLI FILE
                            status = 4;
                            // The single-file builder takes the raw rows rather than the copied
                            // list.
                            PulsantiSingoliFiles(righe, tipoDiFile);
                            break;
                        case 4: //COMPONENTI
                            status = 5;
                            PulsantiComponenti(Nomi.ToArray());
                            break;
                        case 5: //CONTROLLI
                            status = 6;
                            PulsantiComponentiControlli(Nomi.ToArray());
                            break;
                        case 6: //ATTIVITA DA FARE
                            status = 7;
                            PulsantiAttivitaControlli(Nomi.ToArray());
                            break;
                        default:
                            Debug.Log(button + "  " + status);
                            break;
                    }
                    suoni[0].Play();
                }
            }
            yield return true;
        }

    }

    /// <summary>
    /// Requests penultimoUrl and, on success, clears the panel and plays the confirmation sound.
    /// The response is split into rows only when penultimoUrl is empty, and no buttons are built
    /// here.
    /// </summary>
    IEnumerator CallLastUrl() //RICHIAMA PENULTIMO URL
    {
        if (!abilitatoCMS) { yield break; }
        string rispCall = "";

        using UnityWebRequest www = UnityWebRequest.Get(penultimoUrl);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            charging.SetActive(false);
            suoni[1].Play();
        }
        else
        {
            ClearPanel();
            charging.SetActive(false);


            switch (penultimoUrl)
            {
                case "": //CLIENTI
                    string[] righe = www.downloadHandler.text.Split('\n');
                    if (righe[0] == "")
                    {
                        Debug.LogError("ERRORE");

                    }
                    else
                    {
                        List<string> Nomi = new List<string>();

                        for (int i = 0; i < righe.Length; i++)
                        {
                            Nomi.Add(righe[i]);
                        }
                    }
                    break;

                default:
                    Debug.Log("ERRORE");
                    break;
            }
            suoni[0].Play();
        }

        yield return rispCall;

    }
    /// <summary>
    /// Asks the component endpoint with check=1 whether the selected machine has maintenance data.
    /// Any response containing SI appends a Manutenzione button, whose click requests the same URL
    /// without &amp;check=1 at level 4 to list components.
    /// </summary>
    IEnumerator CheckComponentsManutenzione(float spazioB, int gruppoB)
    {
        string urlCheck = urlControlli + nomeMacchinaSelezionata.Replace("\n", "").Replace("\r", "") + "&check=1";

        Debug.Log("Chiamata Controllo Componenti " + urlCheck);
        using UnityWebRequest www = UnityWebRequest.Get(urlCheck);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            charging.SetActive(false);
            suoni[1].Play();
        }
        else
        {
            Debug.Log("OK RISP dev: " + www.downloadHandler.text);
            if (www.downloadHandler.text.Contains("SI"))
            {
                Debug.Log("OK RISP: " + www.downloadHandler.text);
                // Uses the offset and group passed in by the contents builder, which is where the
                // next content button would have gone.
                GameObject clone = Instantiate(bottone, startButtonPos.position + new Vector3(0, spazioB, 0), Quaternion.identity, ScrollView[gruppoB]);
                bottoniAttivi.Add(clone);
                clone.name = "PORCONE";
                clone.GetComponentInChildren<TextMeshProUGUI>().text = "Manutenzione";
                clone.GetComponent<Button>().onClick.AddListener(() => { ChiamataControllo(urlCheck.Replace("&check=1", "")); });
            }
        }




    }

    IEnumerator spostaPannello(bool inOut)
    {
        if (inOut)
        {
            menuAttivo = true;
            while (menuAttivo) //LERP CON GRANDISSIMO DELTATIME PER ARRIVO PIù STABILE
            {
                // Each frame covers Time.deltaTime * 5 of the remaining distance, about 8 percent
                // at 60 fps, so the motion slows on arrival. Opening stops within 0.01 units,
                // closing within 0.1.
                transform.position = Vector3.Lerp(transform.position, posizioniPannelloMenu[0].position, Time.deltaTime * 5);

                if (Vector3.Distance(transform.position, posizioniPannelloMenu[0].position) <= 0.01f)
                {
                    menuAttivo = false;
                    yield return true;
                }
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            menuAttivo = false;
            // Closing shows the open-menu button again only when the CMS is enabled.
            if (abilitatoCMS) { aprimenu.gameObject.SetActive(true); }
            while (!menuAttivo)
            {
                transform.position = Vector3.Lerp(transform.position, posizioniPannelloMenu[1].position, Time.deltaTime * 5);


                if (Vector3.Distance(transform.position, posizioniPannelloMenu[1].position) < 0.1f)
                {

                    menuAttivo = true;
                    yield return true;
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }

    IEnumerator CloseSession(bool server) //CHIUDE SESSIONE
    {
        if (server) //FINE PER HO
        {
            // A timed session with the CMS enabled writes the report with the elapsed time and
            // room. Otherwise the quit controller is destroyed, and the server is then told the
            // session ended.
            if (CanQuit && FindObjectOfType<QuitControllerBeha>() != null && abilitatoCMS) { FindObjectOfType<QuitControllerBeha>().Rapportino(timer, STANZA); }
            else if (FindObjectOfType<QuitControllerBeha>() != null) { Destroy(FindObjectOfType<QuitControllerBeha>().gameObject); }
            //fine chiudi x ho
            StartCoroutine(ComunicazioneFineSessione()); //CHIAMATA PER CHIUDERE SESSIONE E RISTAMPARE MAC ID SU FORM
        }
        else
        {
            //LANCIA X BO--->>
            FindObjectOfType<TestHome>().onLeaveButtonClicked();
            yield return true;
        }
    }

    IEnumerator ComunicazioneFineSessione() //COMUNICA CHE UNA SESSIONE E' STATA CHIUSA
    {
        // Stops the keep-alive first and waits one frame before notifying the server.
        FindObjectOfType<ComunicazioneSessioneAttiva>().Stop(); //TOGLIE MANTENIMENTO SESSIONE ATTIVA
        yield return new WaitForEndOfFrame();

        string url = "https://dorlero.example/assistance/index2.php?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString() + "&utente=" + PlayerPrefs.GetString("NOME_CL") + "&device=" + PlayerPrefs.GetString("MAC_ID") + "&stanza=" + PlayerPrefs.GetString("Room") + "&codice=" + PlayerPrefs.GetString("RoomCod") + "&sessione=0"; //API CHE DICE ALLA COMUNIC ATTIVA COM'è RIDURSI AD UNA STANZA
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        // An error, a missing body or the reply token errato makes the app leave at once, with the
        // error sound.
        if (www.isNetworkError || www.isHttpError || www.downloadHandler.text == null || www.downloadHandler.text == "token errato") //BO OFFLINE
        {
            suoni[1].Play();
            FindObjectOfType<TestHome>().onLeaveButtonClicked();
        }
        else
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, which also takes this branch.
            if (PlayerPrefs.GetInt("ID_INTERVENTO") > -1) //RIMETTI PRENOTATO SE IN MANAGEMENT
            {
                StartCoroutine(RisistemoManagementStatus());
            }
            else
            {
                FindObjectOfType<TestHome>().onLeaveButtonClicked();

            }

        }
    }

    IEnumerator SendTexture() //TOGLIE LA PARTE MOBILE DELLO SCREENSHOT E TAGLIA SOLO LA PARTE CENTRALE
    {
        // Reading screen pixels needs the frame to be fully rendered, hence the wait.
        yield return new WaitForEndOfFrame();
        // Only the middle third is kept: on 1920x1080 the texture is 640x1080, read from x = 640.
        Texture2D LastTex = new Texture2D(Screen.width / 3, Screen.height, TextureFormat.RGB24, false);
        LastTex.ReadPixels(new Rect(Screen.width / 3, 0, Screen.width / 3, Screen.height), 0, 0);
        LastTex.LoadRawTextureData(LastTex.GetRawTextureData());
        LastTex.Apply();
        byte[] bytes;
        bytes = LastTex.EncodeToPNG();
        Destroy(LastTex); //LA TEXTURE NON SERVE PIU'
        // The same file path is overwritten on every capture.
        File.WriteAllBytes(Application.persistentDataPath + "/Imm.png", bytes);
        yield return new WaitForEndOfFrame();
        loading.SetActive(true);

        // Mode 0 is the screenshot upload; the loading image stays visible until the file is sent.
        ftpUploader.UploadFileFTP(Application.persistentDataPath + "/Imm.png", 0);
    }

    IEnumerator RisistemoManagementStatus() //RISISTEMA STATUS DI IN MANAGEMENT SU PRENOTATO
    {
        string url = "https://dorlero.example/cms/interventi.php?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString() + "&id_intervention=" + PlayerPrefs.GetInt("ID_INTERVENTO") + "&in_management=InCarico&cod_azienda=" + PlayerPrefs.GetString("NOME_CL") + "&agg=1";
        UnityWebRequest www = UnityWebRequest.Get(url);
        // The request gives up after 10 seconds.
        www.timeout = 10;

        yield return www.SendWebRequest();

        // On success the stored intervention is reset to -1 and the app leaves; on failure it only
        // logs and stays on screen.
        if (www.error == null && www.downloadHandler.text != "token errato")
        {
            PlayerPrefs.SetInt("ID_INTERVENTO", -1);
            FindObjectOfType<TestHome>().onLeaveButtonClicked();
        }
        else
        {
            Debug.LogWarning(www.error);
        }
    }
}
