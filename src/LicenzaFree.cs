using UnityEngine;
using UnityEngine.UI;
using System;

public class LicenzaFree : MonoBehaviour
{

	public InputField[] campi;

	public LoadSession ls;

	// Start is called before the first frame update
	void Start()
	{
		campi[2].text = "UtenteFree" + DateTime.Now.ToString("dd-MM");
		campi[0].text = "Free";
		campi[1].text = "032020";
		ls.CreaLicenzaMacchina();
	}

}
