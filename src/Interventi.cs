/*
 * Builds one table row from a delimited record string. Each kept column becomes a cell instance,
 * and column 0 becomes a button that selects the whole row. Priority words colour their cell. Each
 * value is registered with the matching filter on the shared PrenotazioneInterventi, which also
 * receives the finished row.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class Interventi : MonoBehaviour
{
    public GameObject campo;
    public PrenotazioneInterventi pi;

    public DateTime Data;

    int indice;
    public string riga;


    public void SetupElemento() {
        if (riga == "") { Destroy(this.gameObject); }
        StartCoroutine(IESetupElemento());
    }


    IEnumerator IESetupElemento()
    {
        yield return new WaitForEndOfFrame();

        // "|-|" is the field separator; it is turned into '$' so a single-character Split can be
        // used.
        string[] valori = riga.Replace("|-|", "$").Split('$');

        if (valori.Length == 0) { yield return null; }

        int i = 0;
        int colonneSaltate = 0;
        if (valori.Length >= 5)
        {
            // Drops the last nine characters of column 4 before parsing it into Data, so that
            // column needs at least nine characters.
            valori[4] = valori[4].Remove(valori[4].Length - 9);
            Data = DateTime.Parse(valori[4]);
        }
        
        for (; i < valori.Length;)
        {
            // Columns 1, 2 and 7 are skipped and counted, so the filter indices stay contiguous:
            // columns 0, 3, 4, 5, 6 and 8 feed filters 0, 1, 2, 3, 4 and 5.
            if (i == 7) { i++; colonneSaltate++; continue; }
            if (i == 1) { i++; colonneSaltate++; }
            if (i == 2) { i++; colonneSaltate++; }

            GameObject obj = Instantiate(campo, this.transform);
            obj.name = valori[i];
            TextMeshProUGUI tmp = obj.GetComponentInChildren<TextMeshProUGUI>();
            tmp.text = valori[i];
            tmp.color = new Color(.2f,.2f,.2f, 1);

         
            
            if(i == 0) { obj.AddComponent<Button>().onClick.AddListener(delegate { pi.ConfermaSelezione(riga); }); obj.transform.GetChild(0).gameObject.GetComponent<Image>().color = Color.white; }

            switch (valori[i])
            {
                case "Urgente": obj.GetComponentInChildren<Image>().color = Color.yellow; break;
                case "Non Urgente": obj.GetComponentInChildren<Image>().color = Color.green; break;
                // The compact spellings are rewritten, so that both the cell and the filter get
                // the spaced form.
                case "NonUrgente": obj.GetComponentInChildren<Image>().color = Color.green; tmp.text = "Non Urgente"; valori[i] = "Non Urgente";  break;
                case "Molto Urgente": obj.GetComponentInChildren<Image>().color = Color.red; break;
                case "MoltoUrgente": obj.GetComponentInChildren<Image>().color = Color.red; tmp.text = "Molto Urgente"; valori[i] = "Molto Urgente"; break;

                default: break;
            }

            pi.singoliFiltri[i - colonneSaltate].AddParamFiltro(valori[i]);
                 i++;


        }
        pi.interventi.Add(this.gameObject);
        pi.creazioneElementi = false;
        yield return null;

    }

    


    public void RefreshIndice()
    {
        indice = transform.GetSiblingIndex();
    }
}
