/*
 * Keeps the back-office list of connected participants. Colon-separated CIAO and ADDIO messages
 * passed to GestisciString add or remove rows, each named by its stream ID and stacked downward
 * from posInizNomi. A separate counter, changed through AddPeople and never below 1, drives a
 * periodic idle check that ends the session. After each removal, ControlloSecondario waits
 * briefly, then matches the rows against scene objects tagged PanelOtherUser and drops the extras
 * on whichever side has more.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ControlPanelBO : MonoBehaviour
{
    /// <summary>
    /// Each row's GameObject name is its stream ID, and lookup, removal and reconciliation all
    /// match on that name.
    /// </summary>
    List<GameObject> nomiPersone = new List<GameObject>();
    /// <summary>
    /// Filled only through AggiungiUID, without duplicates; removal takes entries out again.
    /// </summary>
    List<string> uidPersone = new List<string>();
    public Text[] tx;
    public GameObject prefabNomi;
    public Transform ScrollContent;

    public RectTransform posInizNomi;
    /// <summary>
    /// Slot counter: a row sits posizione*50 units below posInizNomi and advances it by 1.5, so
    /// rows are 75 units apart.
    /// </summary>
    float posizione;

    /// <summary>
    /// Shown in tx[1]; starts at 1, and AddPeople clamps it so it never drops below 1.
    /// </summary>
    int people = 1;

    /// <summary>
    /// Armed by the first idle check that sees people at 1; a second such check in a row ends the
    /// session.
    /// </summary>
    bool b;
    public TestSceneScript TSS;

    void Start()
    {
        tx[3].text = System.DateTime.Now.ToShortDateString();
        // The first idle check runs after 30 s, then every 120 s.
        InvokeRepeating("ChiudoEmpty", 30f, 120f);
    }

    /// <summary>
    /// Two-strike close: checks at 30 s and 150 s that both see people at 1 end the session at 150
    /// s, while any check that sees more people clears b.
    /// </summary>
    void ChiudoEmpty()
    {
        if (people <= 1 && !b)
        {
            b = true;
            return;
        }
        else if (people <= 1 && b)
        {
            FindObjectOfType<BackOfficeUI>().EndSession();
            return;
        }
        b = false;
    }

    /// <summary>
    /// Writes t seconds as hh:mm:ss; e.g. t = 3725.4 gives 5 s, 2 min and 1 h, shown as 01:02:05.
    /// Hours are not wrapped at 24.
    /// </summary>
    public void TIME(float t)
    {
        int hours = 0;
        int minutes = 0;
        int seconds = 0;

        seconds = (int)(t % 60);
        minutes = (int)((t / 60) % 60);
        hours = (int)((t / 60) / 60);
        tx[0].text = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
    }

    public void GestisciString(string data)
    {
        // For "CIAO:name:s1:host", parti[1] is the display name, parti[2] the stream ID and
        // parti[3] the optional role.
        string[] parti = data.Split(':');
        switch (parti[0])
        {
            case "CIAO":
                string ruolo = "";
                if (parti.Length > 3)
                {
                    ruolo = parti[3];
                }
                AggiungiNomeElenco(parti[1], parti[2], ruolo);
                break;
            case "ADDIO":
                // For ADDIO only the third field, the stream ID, is used.
                RimuoviNomeElenco(parti[2]);
                break;
            default:
                Debug.LogWarning("BOH");
                break;
        }
    }

    /// <summary>
    /// A leave at the floor leaves the count at 1, so surplus leave calls cannot push it negative.
    /// </summary>
    public void AddPeople(bool addOrRemove)
    {
        if (addOrRemove)
        {
            people++;
        }
        else
        {
            people--;
        }

        if (people < 1)
        {
            people = 1;
        }
        tx[1].text = people.ToString();
    }
    public void AggiungiUID(string uid)
    {
        if (!uidPersone.Contains(uid))
        {
            uidPersone.Add(uid);
        }
        else
        {
            // A duplicate is only logged, never added twice.
            Debug.LogWarning("UID già PRESENTE!" + uid);
        }

    }

    void AggiungiNomeElenco(string nome, string streamID, string nomeP)
    {
        // A row already named with this stream ID means a repeated join, which adds nothing.
        if (nomiPersone.Any(MyObject => MyObject.name == streamID) == true)
        {
            return;
        };
        // The row goes at the next free slot, in world space, under ScrollContent.
        GameObject nP = Instantiate(prefabNomi, posInizNomi.position + new Vector3(0, -posizione * 50, 0), prefabNomi.transform.rotation, ScrollContent);
        nP.name = streamID;
        nP.transform.Find("NomeP").GetComponent<TextMeshProUGUI>().text = nomeP;
        nP.GetComponent<TextMeshProUGUI>().text = nome;
        nomiPersone.Add(nP);
        nP.GetComponentInChildren<OpzioniCPBO>().streamID = streamID;
        posizione += 1.5f;
    }

    /// <summary>
    /// Restacks the rows from the top slot so a removal leaves no gap; null entries are skipped and
    /// take no slot.
    /// </summary>
    void RiordinaNomi()
    {
        posizione = 0;
        if (nomiPersone.Count > 0)
        {
            for (int i = 0; i < nomiPersone.Count; i++)
            {
                if (nomiPersone.Count > i && nomiPersone[i] != null)
                {
                    nomiPersone[i].transform.position = posInizNomi.position + new Vector3(0, -posizione * 50, 0);
                    posizione += 1.5f;
                }

            }
        }
    }

    public void RimuoviNomeElenco(string uid)
    {
        int indexRemove = nomiPersone.FindIndex(MyObject => MyObject.name == uid); //POSIZIONE NELL'ELENCO DEI NOMI, CHE PUO' AVERE UN ORDINE DIVERSO DA QUELLO DEGLI UID
        // When the ID is not in the list, an active scene object with that name is destroyed and
        // counted as a leave instead, and no reconciliation is scheduled.
        if (indexRemove < 0)
        {
            if (GameObject.Find(uid) != null)
            {
                nomiPersone.Remove(GameObject.Find(uid));
                Destroy(GameObject.Find(uid));
                AddPeople(false);
                RiordinaNomi();
            }
            return;
        }
        try
        {
            try
            {
                if (nomiPersone.Count == 0 || indexRemove > nomiPersone.Count)
                {
                    Debug.Log("NON TROVATO");
                }
            }
            catch (System.InvalidCastException e)
            {
                Debug.LogWarning(e);
                StopAllCoroutines();
                StartCoroutine(ControlloSecondario());
                return;
            }
            
            // Other-user panels that share the row's name are destroyed together with it.
            var allPanels = GameObject.FindGameObjectsWithTag("PanelOtherUser");
            GameObject OP = null;
            if (nomiPersone.Count > indexRemove) { 
            // The row leaves the list only if GameObject.Find locates an active object named uid.
            OP = GameObject.Find(uid);
            foreach (var item in allPanels)
            {
                if (item != null && item.name == nomiPersone[indexRemove].name)
                {
                    Destroy(item);
                }
            }
            }
            if (OP != null)
            {
                nomiPersone.Remove(nomiPersone[indexRemove]);
                Destroy(OP);
            }
            if (uidPersone.Contains(uid))
            {
                uidPersone.Remove(uid);
            }
            
            // The count drops even when nothing matching was found to destroy.
            AddPeople(false);
            RiordinaNomi();

        }
        catch (System.InvalidCastException e)
        {
            Debug.LogWarning(e);
            
        }
        // Restarting cancels any pending check, so several removals in quick succession lead to a
        // single reconciliation 0.3 s after the last one.
        StopAllCoroutines();
        StartCoroutine(ControlloSecondario());
    }

    /// <summary>
    /// The row named nomePL turns orange with its role options enabled; every other row turns black
    /// with them disabled.
    /// </summary>
    public void ColoreScrittaFocus(string nomePL)
    {
        foreach (var item in nomiPersone)
        {
            if (item.name == nomePL)
            {
                item.GetComponent<TextMeshProUGUI>().color = new Color(1, 0.531f, 0, 1);
                item.GetComponentInChildren<OpzioniCPBO>().RoleBehaviour(true);
            }
            else
            {
                item.GetComponent<TextMeshProUGUI>().color = Color.black;
                item.GetComponentInChildren<OpzioniCPBO>().RoleBehaviour(false);
            }
        }
    }

    /// <summary>
    /// Matches rows against tagged scene objects by name only, ignoring order; nothing happens when
    /// the two counts are equal.
    /// </summary>
    IEnumerator ControlloSecondario()
    {
        yield return new WaitForSeconds(0.3f);
        var nomiPersoneInt = GameObject.FindGameObjectsWithTag("PanelOtherUser").ToList();
        if (nomiPersone.Count != nomiPersoneInt.Count)
        {
            List<string> np = new List<string>();
            for (int i = 0; i < nomiPersone.Count; i++)
            {
                // The suffix ":i" pairs each stream ID with its list position.
                np.Add(nomiPersone[i].name + ":" + i);
            }

            List<string> npint = new List<string>();
            for (int i = 0; i < nomiPersone.Count; i++)
            {
                // Uses the same positions, so an index links a stream ID to its row's display
                // text.
                npint.Add(nomiPersone[i].GetComponent<TextMeshProUGUI>().text + ":" + i);
            }

            List<string> npul = new List<string>();
            for (int i = 0; i < nomiPersoneInt.Count; i++)
            {
                npul.Add(nomiPersoneInt[i].name + ":" + i);
            }
            GameManager g = FindObjectOfType<GameManager>();
            //caso in cui c'è piì gente nella lista della interna
            if (nomiPersone.Count > nomiPersoneInt.Count)
            {
                var diff = np.Where(x => !npul.Any(y => y.Split(':')[0] == x.Split(':')[0])).ToList(); //CONFRONTO SOLO I NOMI: LE DUE LISTE POSSONO AVERE ORDINI DIVERSI
                foreach (var item in diff)
                {
                    // The shared index finds the missing row's display name, which is sent as
                    // "SINGLE:name/END" before the row is removed; that removal starts this check
                    // again.
                    var codeID = item.Split(':')[1];
                    foreach (var item2 in npint)
                    {
                        if (item2.Split(':')[1] == codeID)
                        {
                            g.InviaMessaggioLibero("SINGLE:" + item2.Split(':')[0] + "/END");
                        }
                    }
                    RimuoviNomeElenco(item.Split(':')[0]);

                }
                //caso in cui ci sia più gente nel elenco gameobject UI
            }
            else
            {
                var diff = npul.Where(x => !np.Any(y => y.Split(':')[0] == x.Split(':')[0])).ToList(); //CONFRONTO SOLO I NOMI
                foreach (var item in diff)
                {
                    // An extra object is destroyed only if the active object found under that name
                    // carries the PanelOtherUser tag.
                    GameObject rm = GameObject.Find(item.Split(':')[0]);
                    if (rm != null)
                    {
                        if (rm.tag == "PanelOtherUser")
                        {
                            Destroy(rm);
                        }
                    }
                }
            }


        }

    }
}
