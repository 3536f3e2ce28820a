/*
 * Builds filter dropdowns for PrenotazioneInterventi. Filtri splits the '$'-separated Sfiltri
 * string and instantiates one filtropref for each kept entry under posIniziale. It labels each
 * instance, registers its Filtro with pi, and then clears pi.creazioneElementi. Each Filtro
 * collects candidate values through AddParamFiltro and pushes them into its Dropdown with
 * ConfirmParamFiltro.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Filtri : MonoBehaviour
{
    public PrenotazioneInterventi pi;
    public string Sfiltri;
    public string parametriFiltri = "";
    public GameObject filtropref;
    public Transform posIniziale;
    public int totFiltri;

    public void SetupListeFiltri()
    {
        StartCoroutine(IESetupFiltri());
    }
    
    IEnumerator IESetupFiltri()
    {
        string[] strings = Sfiltri.Split("$"[0]); 
        for (int j = 0;  j < strings.Length; j++)
        {
            // Entries 1, 2 and 7 get no filter: at j = 1 both increments below run and jump to 3.
            // For "A$B$C$D$E$F$G$H$I" this creates filters A, D, E, F, G and I.
            if(j==7)
            {
                continue;
            }
            if (j == 1)
            {
                j++;
            }
            if (j == 2)
            {
                j++;
            }
            GameObject g = Instantiate(filtropref, posIniziale);
            Filtro f = g.GetComponent<Filtro>();
            f.pi = pi;
            // The object keeps the raw entry as its name; only the label has underscores turned
            // into spaces and the two compound urgency words split.
            g.name = strings[j];
            TextMeshProUGUI txt = g.transform.GetChild(0).GetComponentInChildren<TextMeshProUGUI>();
            txt.text = strings[j].Replace("_", " ");
            if (txt.text == "NonUrgente") {
                txt.text = "Non Urgente";
            }
            if (txt.text == "MoltoUrgente") {
                txt.text = "Molto Urgente";
            }
            pi.singoliFiltri.Add(f);
        }
        // Cleared only after every filter is registered.
        pi.creazioneElementi = false;
        yield return true;
    }
}
public class Filtro : MonoBehaviour
{
    public Dropdown dp;
    public PrenotazioneInterventi pi;
    List<string> parametri = new List<string>();

    public void AddParamFiltro(string s)
    {
        // Duplicate values are ignored when they are added.
        if(!parametri.Contains(s))
        {
            parametri.Add(s);
        }
    }
    public void ConfirmParamFiltro()
    {
        if(dp==null)
        {
            dp = GetComponent<Dropdown>();
        }
        for(int i=0;i<parametri.Count;i++)
        {
            if(parametri[i]=="")
            {
                parametri.Remove(parametri[i]);
            }
        }
        // AddOptions appends to the dropdown's existing options rather than replacing them.
        parametri = parametri.Distinct().ToList();
        dp.AddOptions(parametri);
    }
}
