using UnityEngine;
using UnityEngine.SceneManagement;
using VideoCallService;

public class TestHome : MonoBehaviour
{
    public GameManager GM;
    public ControlPanelBO CPBO;
    public BackOfficeUI BOUI;
    public GameObject prefabVideoUtente; //PANNELLO VIDEO DI UN UTENTE REMOTO
    public Transform contenitoreVideo;

    GameObject server; //ESISTE FINCHE' SIAMO NELLA CHIAMATA

    void Start()
    {
        VideoCall.UserJoined += UtenteEntrato;
        VideoCall.UserOffline += UtenteUscito;
        VideoCall.StreamMessage += MessaggioRicevuto;
        BOUI.STANZA = PlayerPrefs.GetString("Room"); //LA STANZA DEL RAPPORTINO
        VideoCall.Join(BOUI.STANZA);
        server = new GameObject("Server");
    }

    void OnDestroy()
    {
        VideoCall.UserJoined -= UtenteEntrato;
        VideoCall.UserOffline -= UtenteUscito;
        VideoCall.StreamMessage -= MessaggioRicevuto;
    }

    public void InvioMessaggio(string m) //INVIA A TUTTI GLI UTENTI DELLA STANZA
    {
        VideoCall.Send(m);
    }

    public void onLeaveButtonClicked() //ESCE DALLA CHIAMATA E TORNA ALLA HOME
    {
        VideoCall.Leave();
        if (server != null) { Destroy(server); }
        SceneManager.LoadScene(0);
    }

    void UtenteEntrato(string uid)
    {
        GameObject pannello = Instantiate(prefabVideoUtente, contenitoreVideo);
        pannello.name = uid;
        pannello.GetComponent<OpzioniCPBO>().uid = uid; //LE OPZIONI DEL PANNELLO (ES. Out) AGISCONO SU QUESTO UTENTE
        CPBO.AggiungiUID(uid);
        CPBO.AddPeople(true);
        GetComponent<ControlloNumeroMassimo>().ControlloPersoneMassime(); //OLTRE CINQUE UTENTI, GLI ULTIMI ESCONO
    }

    void UtenteUscito(string uid)
    {
        Transform pannello = contenitoreVideo.Find(uid);
        if (pannello != null) { Destroy(pannello.gameObject); }
        CPBO.RimuoviNomeElenco(uid);
    }

    void MessaggioRicevuto(string uid, string messaggio)
    {
        GM.GestisciRichiesta(messaggio);
    }
}
