/*
 * Applies shared actions: content panels showing images, videos or PDFs, placeholder models,
 * checklist visibility, text colour, panel removal and resizing, chat, pointer and drawings.
 * Operator actions go through InviaEGestisci, which first broadcasts the message through TH and
 * then applies it locally with GestisciRichiesta; TestHome passes messages received from remote
 * users to the same GestisciRichiesta. Each message is a "type:rest" string, and the type picks
 * the case. Panels and models are named from one shared counter, and later messages (DELP, ClearP,
 * LP, RP) reach them by that name through GameObject.Find.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;
using Paroxe.PdfRenderer.Examples;

public class GameManager : MonoBehaviour
{
    public TestHome TH; //LA CHIAMATA
    public ControlPanelBO CPBO;
    public Messaging MS;
    public Pointer PT;
    public GameObject CheckListObj; //LA CHECKLIST (LA STESSA DI BACKOFFICEUI)
    public GameObject prefabPannello; //PANNELLO CONTENUTI (IMMAGINI, VIDEO, PDF)
    public GameObject prefabModello; //MODELLO 3D SEGNAPOSTO
    public GameObject prefabLinea; //LINEA DI UN DISEGNO
    public Transform posPannelli; //DOVE COMPAIONO PANNELLI E MODELLI

    /// <summary>
    /// One counter serves both NuovoPannello and the MOD case, so within this instance names such
    /// as "Pannello3" and "Modello4" never share a number.
    /// </summary>
    int contatore; //PER DARE UN NOME UNICO (SENZA ':') A PANNELLI E MODELLI

    public void InviaMessaggioLibero(string m) //INVIA AGLI UTENTI REMOTI
    {
        TH.InvioMessaggio(m);
    }

    public void SendUrlImage(string url)
    {
        InviaEGestisci("IMG:" + url);
    }

    public void SendUrlVideo(string url)
    {
        InviaEGestisci("VID:" + url);
    }

    public void SendUrlModello(string m) //m = "MOD:" + url
    {
        InviaEGestisci(m);
    }

    public void SendUrPDF(string m) //m = "pd:" + pagina + "&" + url
    {
        InviaEGestisci(m);
    }

    /// <summary>
    /// Drawings skip InviaEGestisci because GestisciRichiesta would tag them 1, as remote. Locally
    /// they are drawn with 0.
    /// </summary>
    public void InviaDisegno(string d) //d = "n:(x, y, z)&(x, y, z)&..."
    {
        InviaMessaggioLibero("DIS:" + d);
        Disegna(0, d); //0 = DISEGNO DELL'OPERATORE
    }

    /// <summary>
    /// The message is sent before it is applied. If applying it throws, for example on a malformed
    /// number, the remote users have already received it.
    /// </summary>
    void InviaEGestisci(string m)
    {
        InviaMessaggioLibero(m);
        GestisciRichiesta(m);
    }

    public void GestisciRichiesta(string m) //APPLICA UN MESSAGGIO (DELL'OPERATORE O DI UN UTENTE REMOTO)
    {
        int dueP = m.IndexOf(':');
        string tipo = dueP < 0 ? m : m.Substring(0, dueP);
        string resto = dueP < 0 ? "" : m.Substring(dueP + 1);
        // parti splits resto at every colon, so "LP:Pannello3:p" gives ["Pannello3", "p"]. Cases
        // that carry URLs read resto instead.
        string[] parti = resto.Split(':');
        GameObject pannello;
        switch (tipo)
        {
            case "SC":
            case "IMG":
                StartCoroutine(CaricaImmagine(resto));
                break;
            case "VID":
                // The panel prefab must carry a VideoPlayer; the video is played straight from the
                // URL.
                VideoPlayer vp = NuovoPannello().GetComponent<VideoPlayer>();
                vp.url = resto;
                vp.Play();
                break;
            case "MOD":
                contatore++;
                // The placeholder appears at posPannelli, where new panels also appear.
                GameObject modello = Instantiate(prefabModello, posPannelli.position, posPannelli.rotation);
                modello.name = "Modello" + contatore;
                break;
            case "pd":
                int e = resto.IndexOf('&');
                NuovoPannello().GetComponent<PDFDocumentRenderToTextureExample>().DownloadPDF(int.Parse(resto.Substring(0, e)), resto.Substring(e + 1));
                break;
            case "ChL":
                // bool.Parse accepts "True" or "false" in any letter case; any other text throws
                // FormatException.
                CheckListObj.SetActive(bool.Parse(resto));
                break;
            case "ChLC":
                CheckListObj.SetActive(true);
                break;
            case "C":
                CPBO.ColoreScrittaFocus(resto);
                break;
            case "DELP":
                // GameObject.Find matches only active objects, and returns the first one found if
                // several share the name.
                pannello = GameObject.Find(resto);
                if (pannello != null) { Destroy(pannello); }
                break;
            case "ClearP":
                pannello = GameObject.Find(resto);
                if (pannello != null)
                {
                    // Only children with DrawerDatiRicevuti, the drawn lines, are removed. Destroy
                    // takes effect at the end of the frame, so the loop over the transform is not
                    // disturbed.
                    foreach (Transform figlio in pannello.transform)
                    {
                        if (figlio.GetComponent<DrawerDatiRicevuti>() != null) { Destroy(figlio.gameObject); }
                    }
                }
                break;
            case "LP":
                pannello = GameObject.Find(parti[0]);
                if (pannello != null)
                {
                    // The larger and smaller of x and y are swapped into place while the size is
                    // kept: with scale (1.6, 0.9, 1), "p" gives (0.9, 1.6, 1) and any other value
                    // gives (1.6, 0.9, 1). A message without a second part throws
                    // IndexOutOfRangeException.
                    Vector3 s = pannello.transform.localScale;
                    float grande = Mathf.Max(s.x, s.y);
                    float piccolo = Mathf.Min(s.x, s.y);
                    if (parti[1] == "p") //VERTICALE
                    {
                        pannello.transform.localScale = new Vector3(piccolo, grande, s.z);
                    }
                    else //ORIZZONTALE
                    {
                        pannello.transform.localScale = new Vector3(grande, piccolo, s.z);
                    }
                }
                break;
            case "RP":
                pannello = GameObject.Find(parti[0]);
                if (pannello != null) { pannello.transform.localScale = Pointer.StringToVector3(parti[1]); }
                break;
            case "CIAO":
            case "ADDIO":
                // The whole message, prefix included, is passed on.
                CPBO.GestisciString(m);
                break;
            case "MEX":
                MS.AggiungiMessaggioChat(resto, 0);
                break;
            case "Pointer":
                PT.Riposiziona(resto);
                break;
            case "DIS":
                Disegna(1, resto); //1 = DISEGNO DI UN UTENTE REMOTO
                break;
            default:
                // Unknown types are only logged.
                Debug.Log(m);
                break;
        }
    }

    GameObject NuovoPannello()
    {
        contatore++;
        GameObject g = Instantiate(prefabPannello, posPannelli.position, posPannelli.rotation);
        g.name = "Pannello" + contatore;
        return g;
    }

    IEnumerator CaricaImmagine(string url)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            yield return uwr.SendWebRequest();
            // On failure no panel is created, so contatore does not advance.
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogWarning("Immagine non scaricata: " + uwr.error);
                yield break;
            }
            NuovoPannello().GetComponent<MeshRenderer>().material.mainTexture = DownloadHandlerTexture.GetContent(uwr);
        }
    }

    void Disegna(int chi, string d)
    {
        // "7:(1, 2, 3)&(4, 5, 6)&" gives dueP = 1 and the two points. The empty piece after the
        // trailing '&' is skipped, and the 7 becomes the third argument of GetData. With no colon,
        // dueP is -1 and the final Substring(0, -1) throws.
        int dueP = d.IndexOf(':');
        List<Vector3> punti = new List<Vector3>();
        foreach (string p in d.Substring(dueP + 1).Split('&'))
        {
            if (p != "") { punti.Add(Pointer.StringToVector3(p)); }
        }
        GameObject linea = Instantiate(prefabLinea);
        linea.GetComponent<DrawerDatiRicevuti>().GetData(chi, punti, int.Parse(d.Substring(0, dueP)));
    }
}
