/*
 * Builds and submits an end-of-assistance report panel. Rapportino or RapportinoTest records the
 * room and elapsed time and fills the header text. PreparaDropdown then starts the Campi
 * coroutine, which downloads the field setup and instantiates CampoBeha rows under content,
 * linking each row to the next through objSotto. Intervention data comes from the '$'-separated
 * campiIntervento string, which is fetched from the server when it is empty. SalvaRapportino reads
 * every row back into a query string, and InvioRapportino sends it and waits for CambiaStatus
 * before closing every controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuitControllerBeha : MonoBehaviour
{
	public GameObject quitPanel;
	public Canvas c;
	/// <summary>
	/// Elapsed assistance time in seconds; both the header and the saved report format it as
	/// hh:mm:ss.
	/// </summary>
	float tempoAssistenza;
	string nomeStanza;
	public Text[] tx;
	public InputField ifNote;
	public AudioSource[] ass;
	public GameObject erroreQuit;
	public GameObject campo;
	string urlPartenza;
	public Transform content;
	public GameObject loading;
	/// <summary>
	/// Rows in creation order; SalvaRapportino sends them in this order, and RemoveCampo drops
	/// entries from it.
	/// </summary>
	List<Transform> campiElenco = new List<Transform>();
	List<string> txRappCampi = new List<string>();
	string campiDellIntervento;
	public Dropdown dpStatus;
	public Dropdown dpUrgency;
	/// <summary>
	/// Cleared by CambiaStatus when its request ends, whether it succeeds or not; InvioRapportino
	/// polls it each frame.
	/// </summary>
	bool status;
	public string urlStatusIntervento;
	/// <summary>
	/// '$'-separated intervention record: index 0 is the intervention id, 2 the client id, 3 the
	/// client, 5 the contact and 6 the urgency.
	/// </summary>
	public string campiIntervento;
	public bool PRESOINCARICO;
	/// <summary>
	/// Set while GetDataCampiNoPresaInGestione runs; Campi polls it each frame.
	/// </summary>
	bool wait;
	private void Awake()
	{
		// Keeps the controller across scene loads, so it goes away only through ChiudienzaSalvare
		// or DestroyFineRapp.
		DontDestroyOnLoad(gameObject);
	}
	public void RapportinoTest(float time)
	{
		loading.SetActive(true);
		nomeStanza = "PELRETO";
		tempoAssistenza = time;
		erroreQuit.SetActive(false);
		if (PRESOINCARICO)
		{
			// Selects the urgency option whose text equals field 6. If several options match, the
			// last one wins; if none match, the dropdown is left unchanged.
			string urgenza = campiIntervento.Split('$')[6];
			for(int i = 0; i < dpUrgency.options.Count; i++)
			{
				if(dpUrgency.options[i].text == urgenza)
				{
					dpUrgency.value = i;
				}
			}
		}
		else
		{
			// Only this path presets the status dropdown, to option 1.
			dpStatus.value = 1;
		}
		CompilazioneRapportino();
		PreparaDropdown();
	}
	public void Rapportino(float tempo, string stanza)
	{
		loading.SetActive(true);
		// Strips leading digits, and also every space once a leading digit is found. Example: "12
		// Sala" loses '1' and becomes "2Sala", then loses '2' and becomes "Sala"; the next
		// character is not a digit, so the loop stops. "Sala 3" stays unchanged.
		char[] ch = stanza.ToCharArray();
		bool stop = true;
		for (int i = 0; i < ch.Length; i++)
		{
			if (stop)
			{
				if (char.IsDigit(ch[i]))
				{
					stanza = stanza.Remove(0, 1);
					stanza = stanza.Replace(" ", string.Empty);
				}
				else
					stop = false;
			}
		}
		nomeStanza = stanza;
		tempoAssistenza = tempo;
		erroreQuit.SetActive(false);
		if (PRESOINCARICO)
		{
			string urgenza = campiIntervento.Split('$')[6];
			for (int i = 0; i < dpUrgency.options.Count; i++)
			{
				if (dpUrgency.options[i].text == urgenza)
				{
					dpUrgency.value = i;
				}
			}
		}
		CompilazioneRapportino();
		PreparaDropdown();
	}
	void CompilazioneRapportino()
	{
		c.enabled = false;
		c.enabled = true;
		quitPanel.SetActive(true);
		string txRapportino;
		// Example: 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown as 01:02:05.
		float seconds = Mathf.FloorToInt(tempoAssistenza % 60);
		float minutes = Mathf.FloorToInt((tempoAssistenza / 60) % 60);
		float hours = Mathf.FloorToInt(tempoAssistenza / 3600);
		txRapportino = "\n" + "Postazione: " + PlayerPrefs.GetString("MioNome", "") + "\n" + "Stanza: " + nomeStanza + "\n" + "Data: " + System.DateTime.Now + "\n" + "Durata assistenza: " + hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00") + "\n\n";
		tx[0].text = txRapportino;
		campiDellIntervento = PlayerPrefs.GetString("InCarico", "");
	}
	void PreparaDropdown()
	{
		// The token is the sum of the UTC day, month and year, multiplied by three; every request
		// here uses it. The URL is kept so that ReloadPerErrore can repeat the request.
		string url = "https://portal.example/cms/setup_rapportini.php?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3) + "&company_code="+ PlayerPrefs.GetString("NOME_CL","");
		urlPartenza = url;
		StartCoroutine(Campi(url));
	}
	public void ReloadPerErrore()
	{
		loading.SetActive(true);
		ClearRapp();
		erroreQuit.SetActive(false);
		StartCoroutine(Campi(urlPartenza));
	}
	void ClearRapp()
	{
		// Destroyed children disappear at frame end, but the list is emptied at once, so a save
		// never reads old rows.
		foreach (Transform child in content) {
			Destroy(child.gameObject);
		}
		campiElenco.Clear();
	}
	IEnumerator Campi(string urlCampi)
	{
		using UnityWebRequest www = UnityWebRequest.Get(urlCampi);
		yield return www.SendWebRequest();
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log("ERROR" + www.error);
			loading.SetActive(false);
			// ass[1] is the failure sound; ass[0] plays on a successful save.
			ass[1].Play();
			erroreQuit.SetActive(true);
		}
		else
		{
			loading.SetActive(false);
			string s = www.downloadHandler.text;
			string[] campi = s.Split('\n');
			string sCampo = "";
			string campoParam ="";
			// A known intervention yields four fixed rows: client, contact, a telephone row whose
			// parameter is a lookup address, and the technician name from PlayerPrefs.
			if (campiIntervento != "")
			{
				string[] ArrcampiIntervento = campiIntervento.Split('$');
				
				for (int i = 3; i < 7; i++)
				{
					GameObject go1 = Instantiate(campo, content);
					campiElenco.Add(go1.transform);
					// Each new row becomes the objSotto of the row created just before it.
					if (campiElenco.Count > 1)
						campiElenco[campiElenco.IndexOf(go1.transform) - 1].GetComponent<CampoBeha>().objSotto = go1.transform;
					switch (i)
					{
						case 3: //Client
							sCampo = "Client";
							campoParam = ArrcampiIntervento[3];
							break;
						case 4: //Customer Contact
							sCampo = "Customer Contact";
							campoParam = ArrcampiIntervento[5];
							break;
						case 5: //Telephone
							sCampo = "Telephone";
							campoParam = "TEL-cms.portal.example/clienti.php?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3) + "&company_code=" + PlayerPrefs.GetString("NOME_CL", "");
							break;
						case 6: //Tecnic
							sCampo = "Tecnic";
							campoParam = PlayerPrefs.GetString("MioNome");
							break;
						default:
							Debug.Log("indexer out ArgumentOutOfRangeException range rapporino");
							break;
					}
			
					// Setup runs one frame after instantiation, with qcb set so the row can reach
					// this controller.
					yield return new WaitForEndOfFrame();
					CampoBeha c = go1.GetComponent<CampoBeha>();
					c.qcb = this;
					c.SetupCampo(sCampo, 0, urlCampi, campoParam, 0);
					go1 = null;
					sCampo = "";
				}
			}
			else // NO PRESAINGESTIONE
			{
				Debug.Log("WO");
				wait = true;
				// Blocks until the wait flag clears, even on failure. After a failure
				// campiIntervento stays empty and this branch adds no rows.
				StartCoroutine(GetDataCampiNoPresaInGestione());
				while (wait)
				{
					yield return new WaitForEndOfFrame();
				}
				if (campiIntervento != "")
				{
					string[] ArrcampiIntervento = campiIntervento.Split('$');
					// Only i = 1 (the id_client row, type 1, added only when not taken in charge)
					// and i = 4 to 6 create rows. i = 2 matches neither creation branch, and i = 3
					// is skipped.
					for (int i = 1; i < 7; i++)
					{
						GameObject go = null;
						int tipoDiCampo = 0;
						if (i != 3)
						{
							switch (i)
							{
								case 1:
									sCampo = "id_client";
									tipoDiCampo = 1;
									campoParam = "";
									break;
								case 3:
									sCampo = "ID Intervention";
									campoParam = "";
									break;
								case 4:
									sCampo = "Customer Contact";
									campoParam = "";
									break;
								case 5:
									sCampo = "Telephone";
									campoParam = "";
									break;
								case 6:
									sCampo = "Tecnic";
									campoParam = PlayerPrefs.GetString("MioNome");
									break;
							}
							if (i < 2 && !PRESOINCARICO)
							{
								go = Instantiate(campo, content);
								campiElenco.Add(go.transform);
								if (campiElenco.Count > 1)
									campiElenco[campiElenco.IndexOf(go.transform) - 1].GetComponent<CampoBeha>().objSotto = go.transform;
								yield return new WaitForEndOfFrame();
								if (i != 2)
								{
									CampoBeha c = go.GetComponent<CampoBeha>();
									c.qcb = this;
									c.SetupCampo(sCampo, tipoDiCampo, urlCampi,campoParam, 0);
								}								
							}
							if(i > 2)
							{
								go = Instantiate(campo, content);
								campiElenco.Add(go.transform);
								if (campiElenco.Count > 1)
									campiElenco[campiElenco.IndexOf(go.transform) - 1].GetComponent<CampoBeha>().objSotto = go.transform;
								yield return new WaitForEndOfFrame();
								if (i != 2)
								{
									CampoBeha c = go.GetComponent<CampoBeha>();
									c.qcb = this;
									c.SetupCampo(sCampo, tipoDiCampo, urlCampi, campoParam, 0);
								}
							}
						}
					}
				}
	
			}
			// Each non-empty server line such as "label-t" adds a row labelled with the text
			// before the first '-'. The row gets type 0 when the second part is "t", otherwise 1.
			// Lines without a '-' are ignored.
			for (int i = 0; i < campi.Length; i++)
			{
				if (campi[i] != "" && campi[i] != null)
				{
					if(campi[i] != null)
					{
						string[] sCampA = campi[i].Split('-');
						if (sCampA.Length > 1)
						{
							int n;
							if (sCampA[1] == "t") n = 0;
							else n = 1;
							GameObject go = Instantiate(campo, content);
							campiElenco.Add(go.transform);
							if (campiElenco.Count > 1)
								campiElenco[campiElenco.IndexOf(go.transform) - 1].GetComponent<CampoBeha>().objSotto = go.transform;
							go.GetComponent<CampoBeha>().SetupCampo(sCampA[0], n, urlCampi, "", 1);
						}
					}
				}
			}

		}
	}
	/// <summary>
	/// Lets a row take itself out of the list that SalvaRapportino reads.
	/// </summary>
	public void RemoveCampo(Transform t)
	{
		campiElenco.Remove(t);
	}
	public void ChiudienzaSalvare()
	{
		// Closes the panel without sending anything.
		Destroy(gameObject);
	}
	public void SalvaRapportino()
	{
		string url = "https://portal.example/cms/ins_rapportini.php?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3).ToString(); 
		for (int i = 0; i< campiElenco.Count; i++)
		{
			// Each row returns "name/value", split only at the first '/'. Rows with an empty name
			// are skipped. Example: "Customer Contact/a b" becomes &customer_contact=a%20b.
			string[] valoreRapp = campiElenco[i].GetComponent<CampoBeha>().DammiTutto().Split(new[] { '/' }, 2);
			if (valoreRapp[0] != "")
			{
				if (valoreRapp[0] == "telephone")
				{
					valoreRapp[0] = "phone";
				}
				if (i == 0 && !PRESOINCARICO)
				{
					url += "&" + valoreRapp[0].Replace(" ","_").ToLower() + "=" + Uri.EscapeDataString(valoreRapp[1]);
				}
				else
				{
					url += "&" + valoreRapp[0].Replace(" ", "_").ToLower() + "=" + Uri.EscapeDataString(valoreRapp[1]);
				}
			}
		}
		float seconds = Mathf.FloorToInt(tempoAssistenza % 60);
		float minutes = Mathf.FloorToInt((tempoAssistenza / 60) % 60);
		float hours = Mathf.FloorToInt(tempoAssistenza / 3600);
		string tempoAssis = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
		url += "&duration=" + tempoAssis + "&note=" + Uri.EscapeDataString(ifNote.text);

		string[] campiIntSid = campiIntervento.Split('$');
		url += "&company_code=" + PlayerPrefs.GetString("NOME_CL","");
		// When the intervention is taken in charge, the ids come from fields 2 and 0 of
		// campiIntervento; otherwise id_intervention is sent as 0.
		if (PRESOINCARICO)
		{
			url += "&id_client=" + campiIntSid[2] + "&id_intervention=" + campiIntSid[0];
		}	
		else
		{
			url += "&id_intervention=0";
		}
		StartCoroutine(InvioRapportino(url));
	}
	IEnumerator InvioRapportino(string indirizzoUrl)
	{
		loading.SetActive(true);
		using UnityWebRequest www = UnityWebRequest.Get(indirizzoUrl);
		yield return www.SendWebRequest();
		if (www.isNetworkError || www.isHttpError)
		{
			loading.SetActive(false);
			ass[1].Play();
			erroreQuit.SetActive(true);
		}
		else
		{
			loading.SetActive(false);
			status = true;
			// The save finishes only after the status update ends, whatever its outcome. Then the
			// session reloads the report and every controller in the scene schedules its own
			// destruction.
			StartCoroutine(CambiaStatus());
			while (status)
			{
				yield return new WaitForEndOfFrame();
			}
			ass[0].Play();
			FindObjectOfType<LoadSession>().RicaricoRapportino();
			foreach (QuitControllerBeha q in FindObjectsOfType<QuitControllerBeha>())
			{
				q.DestroyFineRapp();
			}
		}
	}
	IEnumerator CambiaStatus()
	{
		string q = dpStatus.options[dpStatus.value].text;
		string u = dpUrgency.options[dpUrgency.value].text;
		// The status option text is appended directly to urlStatusIntervento, and the urgency
		// loses its spaces. Newlines are then removed and any remaining spaces become %20.
		q = urlStatusIntervento + q +"&urgency=" + u.Replace(" ", "") + "&cod_azienda=" + PlayerPrefs.GetString("NOME_CL", "")+"&agg=1";
		using UnityWebRequest www = UnityWebRequest.Get(q.Replace("\n", "").Replace(" ","%20"));
		yield return www.SendWebRequest();
		// Both branches clear status, so a failed update only logs a warning.
		if (www.error != null || www.isHttpError|| www.downloadHandler.text == null || www.downloadHandler.text =="token errato")
		{
			Debug.LogWarning("Campo non cambiato!");
			status = false;
		}
		else
		{

			status = false;
		}
		yield return true;
	}
	IEnumerator GetDataCampiNoPresaInGestione()
	{
		string url = "https://cms.portal.example/interventi.php?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3) +"&cod_azienda=" + PlayerPrefs.GetString("NOME_CL", "");
		using UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();
		if (www.isNetworkError || www.isHttpError || www.downloadHandler.text == null|| www.downloadHandler.text =="token errato")
		{
			Debug.LogWarning("Campo non cambiato!");
			wait = false;
		}
		else
		{
			// Keeps only the first response line and turns its "|-|" separators into '$', the
			// format the rest of the class splits on.
			campiIntervento = www.downloadHandler.text.Split('\n')[0].Replace("|-|", "$");
			wait = false;
		}
		yield return true;
	}
	public void DestroyFineRapp()
	{
		// Destruction happens 0.2 seconds later, in D.
		Invoke("D", 0.2f);
	}
	void D()
	{
		Destroy(gameObject);
	}
}
