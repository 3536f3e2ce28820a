/*
 * Per-participant option menu whose buttons send "SINGLE:<uid>/<command>" strings through
 * TestHome.InvioMessaggio for mute, end, video and rotate. When uid is empty it is read from the
 * parent's TextMeshProUGUI text, and TH is looked up again if null, before each of these sends.
 * Opening one menu collapses every other instance through Controllo. RoleBehaviour switches
 * colour, button availability, sprites and the video flag between central and non-central roles.
 * Sprites come by index from tutteImmagini (0 to 7) and buttons by index from pulsanti (0, 1 and
 * 3).
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OpzioniCPBO : MonoBehaviour
{
    public GameObject[] pulsanti;
    /// <summary>
    /// True while the menu is closed: OpzioniBottoni activates the buttons with the current value,
    /// then flips it. From true, buttons turn on, opzioni becomes false and sprite 5 is shown.
    /// </summary>
    bool opzioni=true;
    public string streamID;
    bool muto;
    bool video;
    public Sprite[] tutteImmagini;
    [HideInInspector]
    public string uid="";
    TestHome TH;
    GameManager GM;
    public TextMeshProUGUI nomeManutentore;
    public Image pulsantiFocus;
    // Start is called before the first frame update
    void Start()
    {
        TH=FindObjectOfType<TestHome>();
        if(uid=="")
        {
            uid = transform.parent.GetComponent<TextMeshProUGUI>().text;
        }
        GM =FindObjectOfType<GameManager>();
    }
    public void OpzioniBottoni()
    {
        // Scans the scene on each click and resets every other menu to its closed state.
        foreach(OpzioniCPBO o in FindObjectsOfType<OpzioniCPBO>())
        {
            if (o != this)
            {
                o.Controllo();
            }
        }
        foreach (GameObject g in pulsanti)
        {
            g.SetActive(opzioni);
        }
        opzioni = !opzioni;
        if (opzioni)
        {
            // Sprite 4 marks the closed state, the same one Controllo sets; sprite 5 marks the
            // open one.
            GetComponent<Image>().sprite = tutteImmagini[4];
        }
        else
        {
            GetComponent<Image>().sprite = tutteImmagini[5];
        }
    }
    public void Mute()
    {
        // The flag only picks the icon; the message is "/MUTE" either way and carries no on/off
        // value.
        muto = !muto;
        if(muto)
        {
            pulsanti[0].GetComponent<Image>().sprite = tutteImmagini[1];
        }
        else
        {
            pulsanti[0].GetComponent<Image>().sprite = tutteImmagini[0];
        }
        if (uid == "")
        {
            uid = transform.parent.GetComponent<TextMeshProUGUI>().text;
        }
        if(TH==null)
        {
            TH = FindObjectOfType<TestHome>();
        }
        TH.InvioMessaggio("SINGLE:"+uid+"/MUTE");
    }
    public void Out()
    {
        if (uid == "")
        {
            uid = transform.parent.GetComponent<TextMeshProUGUI>().text;
        }
        if (TH == null)
        {
            TH = FindObjectOfType<TestHome>();
        }
        TH.InvioMessaggio("SINGLE:" + uid+"/END");
    }
    public void Video()
    {
        // Unlike mute, the video message carries its state explicitly as CLV-t or CLV-f.
        video = !video;
        Debug.Log(video);
        if (uid == "")
        {
            uid = transform.parent.GetComponent<TextMeshProUGUI>().text;
        }
        if (TH == null)
        {
            TH = FindObjectOfType<TestHome>();
        }
        if (video)
        {
            pulsanti[1].GetComponent<Image>().sprite = tutteImmagini[2];
            TH.InvioMessaggio("SINGLE:" + uid+"/CLV-t");
        }
        else
        {
            pulsanti[1].GetComponent<Image>().sprite = tutteImmagini[3];
            TH.InvioMessaggio("SINGLE:" + uid + "/CLV-f");
        }
    }
    public void Rotate()
    {
        if (uid == "")
        {
            uid = transform.parent.GetComponent<TextMeshProUGUI>().text;
        }
        if (TH == null)
        {
            TH = FindObjectOfType<TestHome>();
        }
        TH.InvioMessaggio("SINGLE:" + uid + "/RC");
    }
    /// <summary>
    /// Sends "C:&lt;parent name&gt;" through TestHome, stores that name on the ScrollerBeha, and
    /// applies the same request locally through GameManager; TH and GM are used as set in Start.
    /// </summary>
    public void SetCenterRoule()
    {
        TH.InvioMessaggio("C:"+ transform.parent.name);
        FindObjectOfType<ScrollerBeha>().nomePannelloCentrale = transform.parent.name;
        GM.GestisciRichiesta("C:"+ transform.parent.name);
    }
    /// <summary>
    /// Forces the closed state; called by other instances from OpzioniBottoni.
    /// </summary>
    public void Controllo()
    {
        opzioni = true;
        foreach (GameObject g in pulsanti)
        {
            g.SetActive(false);
        }
        GetComponent<Image>().sprite = tutteImmagini[4];
    }
    /// <summary>
    /// Central gets an orange name colour (1, 0.531, 0, 1), enabled buttons 1 and 3, and video set
    /// true with its matching sprite, so the next Video click sends CLV-f; non-central mirrors this
    /// with black, disabled buttons and video false.
    /// </summary>
    public void RoleBehaviour(bool central)
    {
        if(central)
        {
            nomeManutentore.color = new Color(255.0f/255.0f,0.531f, 0, 255.0f / 255.0f);
            pulsanti[3].GetComponent<Button>().interactable=true;
            pulsanti[1].GetComponent<Button>().interactable=true;
            pulsanti[1].GetComponent<Image>().sprite = tutteImmagini[2];
            video = true;
            pulsantiFocus.sprite = tutteImmagini[7];
        }
        else
        {
            nomeManutentore.color = Color.black;
            pulsanti[3].GetComponent<Button>().interactable = false;
            pulsanti[1].GetComponent<Button>().interactable = false;
            pulsanti[1].GetComponent<Image>().sprite = tutteImmagini[3];
            video = false;
            pulsantiFocus.sprite = tutteImmagini[6];
        }
    }
}
