/*
 * Enables or disables UI elements according to a module list fetched from the portal at startup,
 * and falls back to the list cached in PlayerPrefs when the request fails. Start builds the URL
 * from the stored portal path and a date-derived token, then runs the coroutine. Each non-empty
 * entry is applied to the scene object of that name. The raw response is cached with newlines
 * turned into ':' so that the fallback can split it the same way. Both paths hide
 * controlModuliPanel when they finish.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Networking;
using System;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class ControlloModuli : MonoBehaviour
{
	public GameObject controlModuliPanel;

    // Start is called before the first frame update
    void Start()
    {
        // The token is the current UTC day, month and year added together and multiplied by three,
        // so it changes from day to day and does not depend on the local time zone.
        string urlModuli = "https://portale.example/" + PlayerPrefs.GetString("urlPortale") + "/moduli.php/?token=" + (((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString());
        StartCoroutine(ControlloModuliCliente(urlModuli));
        
    }

    IEnumerator ControlloModuliCliente(string urlModuli) {
		using UnityWebRequest www = UnityWebRequest.Get(urlModuli);
		yield return www.SendWebRequest();
		// Any transport or HTTP error sends control to the cached list, so the last successful
		// response keeps applying while offline.
		if (www.error != null)
		{
			RipiegaSuiPlayerPrefs();
		}
		else
		{
			string[] moduli = www.downloadHandler.text.Split("\n"[0]);
			if (moduli.Length == 0) {
				controlModuliPanel.SetActive(false);
				yield return true;
			}
			for (int b = 0; b < moduli.Length; b++)
			{
				if (moduli[b] != "") {
					// Each entry has the form "name-flag" and only its first two pieces are read:
					// "X-0" disables object X, and "X-1" or any other flag text enables it.
					string[] infoModulo = moduli[b].Split('-');
					bool moduloAttivato;
					if (infoModulo[1] == "0") {
						moduloAttivato = false;
					} else {
						moduloAttivato = true;
					}
					// GameObject.Find returns only active objects, so an element deactivated here
					// cannot be found again by a later pass in the same scene; buttons are left
					// active and only made non-interactable.
					GameObject moduloDaModificare = GameObject.Find(infoModulo[0]);
					if (moduloDaModificare != null) {
						if (moduloDaModificare.GetComponent<Button>() != null) {
							moduloDaModificare.GetComponent<Button>().interactable = moduloAttivato;
						} else {
							moduloDaModificare.SetActive(moduloAttivato);
						}
					}
				}
			}
			PlayerPrefs.SetString("Moduli", www.downloadHandler.text.Replace('\n', ':'));
			controlModuliPanel.SetActive(false);
		}
	}

	private void RipiegaSuiPlayerPrefs() {
		// Parsing matches the online path, but the cache separates entries with ':'; an empty
		// cache splits into one empty entry, which is skipped, so nothing changes.
		string[] moduli = PlayerPrefs.GetString("Moduli").Split(":"[0]);
		if (moduli.Length == 0) {
			controlModuliPanel.SetActive(false);
			return;
		}
		for (int b = 0; b < moduli.Length; b++)
		{
			if (moduli[b] != "") {
				string[] infoModulo = moduli[b].Split('-');
				bool moduloAttivato;
				if (infoModulo[1] == "0") {
					moduloAttivato = false;
				} else {
					moduloAttivato = true;
				}
				GameObject moduloDaModificare = GameObject.Find(infoModulo[0]);
				if (moduloDaModificare != null) {
					if (moduloDaModificare.GetComponent<Button>() != null) {
						moduloDaModificare.GetComponent<Button>().interactable = moduloAttivato;
					} else {
						moduloDaModificare.SetActive(moduloAttivato);
					}
				}
			}
		}
		controlModuliPanel.SetActive(false);
	}
}
