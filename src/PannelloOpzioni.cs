/*
 * Options panel for a selected panel, model or other user. Each Apri method disables TD, restarts
 * the Animator on "Apertura", and starts a coroutine that reveals bottoniPrimariPannello one at a
 * time. The selected transform in pannello is the target of the delete, clear, orientation and
 * resize actions. Each of these builds one command string, sends it to others with
 * GM.InviaMessaggioLibero and applies it locally with GM.GestisciRichiesta. PanelUser is set by
 * ApriPannelloPlayer and read by SendRULESRole, and ResetPanOpzioni clears all three references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PannelloOpzioni : MonoBehaviour
{
    Animator ANIM;
    Transform pannello;
    Transform modello;
    Transform PanelUser;
    public Vector3 posIniziale;
    public GameManager GM;
    public TestDrawner TD;
    public GameObject[] bottoniPrimariPannello;
    ScrollerBeha scroller;
    public bool somex;
    // Start is called before the first frame update
    void Start()
    {
        // Captured once at start so ResetPose can return the panel here.
        posIniziale = transform.position;
        pannello = null;
        ANIM = GetComponent<Animator>();
        scroller = FindObjectOfType<ScrollerBeha>();
    }
    public void ApriPannello(Transform pannelloRic)
    {
        TD.Disable();
        // Disabling and re-enabling the Animator around StopAllCoroutines lets Play start
        // "Apertura" afresh when a panel is reopened while open.
        ANIM.enabled = false;
        StopAllCoroutines(); //per evitare che i bottoni si accendano lentamente all'aprirsi del pannello successivo
        ANIM.enabled = true;
        pannello = pannelloRic;
        // Sets the same two fields as ApriPannelloModello, so panel actions target this transform
        // either way.
        modello = pannelloRic;
        ANIM.Play("Apertura");
        StartCoroutine(Apertura());
    }
    public void ApriPannelloModello(Transform model)
    {
        TD.Disable();
        ANIM.enabled = false;
        StopAllCoroutines();//per evitare che i bottoni si accendano lentamente all'aprirsi del pannello successivo
        ANIM.enabled = true;
        modello = model;
        pannello =model;
        ANIM.Play("Apertura");
        StartCoroutine(Apertura());
    }
    public void ApriPannelloPlayer(Transform otherUserPan)
    {
        TD.Disable();
        ANIM.enabled = false;
        StopAllCoroutines();//per evitare che i bottoni si accendano lentamente all'aprirsi del pannello successivo
        ANIM.enabled = true;
        // Leaves pannello and modello untouched, so panel actions still target the previous
        // selection unless ResetPanOpzioni cleared it.
        PanelUser = otherUserPan;
        ANIM.Play("Apertura");
        StartCoroutine(Apertura());
    }
    public void DeletePannello()
    {
        if (pannello != null)
        {
            // Same string goes out to others and through the local handler, keeping both sides in
            // step.
            GM.InviaMessaggioLibero("DELP:" + pannello.name);
            GM.GestisciRichiesta("DELP:" + pannello.name);
        }
    }
    public void SpostaPannelloDaOpzioni(string nome)
    {

    }
    IEnumerator Apertura()
    {
        // With four buttons they appear at 0.07, 0.12, 0.17 and 0.22 seconds.
        yield return new WaitForSeconds(0.07f);
        for (int i = 0; i < bottoniPrimariPannello.Length; i++)
        {
            bottoniPrimariPannello[i].SetActive(true);
            yield return new WaitForSeconds(0.05f);
        }
    }
    public void ResetPose()
    {
        transform.position = posIniziale;
        ResetPanOpzioni();
    }
    public void ResetPanOpzioni()
    {
        foreach (GameObject g in bottoniPrimariPannello)
        {
            g.SetActive(false);
        }
        // Cleared references turn the pannello-guarded actions into no-ops until a panel is opened
        // again.
        modello = null;
        pannello = null;
        PanelUser = null;
    }
    public void SendRULESRole()
    {
        // Relies on PanelUser set by ApriPannelloPlayer and not yet reset.
        GM.InviaMessaggioLibero("C:" + PanelUser.name);
        GM.GestisciRichiesta("C:" + PanelUser.name);
    }
    public void BottoneRidimensiona()
    {
        foreach (GameObject g in bottoniPrimariPannello)
        {
            g.SetActive(false);
        }
    }
    public void RuotaModello()
    {
    }
    public void PulisciLineeSingoloPannello()
    {
        if (pannello != null)
        {
            GM.InviaMessaggioLibero("ClearP:" + pannello.name);
            GM.GestisciRichiesta("ClearP:" + pannello.name);
        }
    }
    public void LandskapePortaitPannello()
    {
        if (pannello != null)
        {
            string scale = "";
            // Wider than tall requests "p", otherwise "l" (equal included): scale (2,1,1) sends
            // "LP:<name>:p".
            if (pannello.transform.localScale.x > pannello.transform.localScale.y)
            {
                scale = "p";
            }
            else
            {
                scale = "l";
            }
            GM.InviaMessaggioLibero("LP:" + pannello.name + ":" + scale);
            GM.GestisciRichiesta("LP:" + pannello.name + ":" + scale);
        }
    }
    public void RidimensionaPannello(bool ingrandisco)
    {
        if (pannello != null)
        {
            string scale = "";
            Vector3 ridimentionato;
            if (ingrandisco)
            {
                // Ten percent of the current scale per click: (1,1,1) becomes (1.1,1.1,1.1) for
                // "+" or (0.9,0.9,0.9) for "-". The new scale is not applied here; it travels in
                // the message as the vector's default string, with parentheses and commas.
                ridimentionato = pannello.localScale + (pannello.localScale / 10);
                scale = "+";
            }
            else
            {
                ridimentionato = pannello.localScale - (pannello.localScale / 10);
                scale = "-";
            }
            GM.InviaMessaggioLibero("RP:" + pannello.name + ":" + ridimentionato + ":" + scale);
            GM.GestisciRichiesta("RP:" + pannello.name + ":" + ridimentionato + ":" + scale);
        }
    }
}
