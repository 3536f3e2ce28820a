/*
 * Shows a shared help panel while the pointer is over this object, with the object's own name as
 * the text, and parks the panel off-screen on exit. Start records reference positions and finds
 * the panel. The pointer handlers then show and hide it, but only once an object tagged "Helper"
 * exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class HelpoPopUp : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	string descrizione;
	Vector3 posPannello;
	public RectTransform pannelloHelp;
	TextMeshProUGUI txHelp;
	List<Vector3> top = new List<Vector3>();
	int pos;
	/// <summary>
	/// Turns true once a "Helper"-tagged object is found, either at Start or on a later hover, and
	/// nothing here sets it back to false.
	/// </summary>
	public bool b = false;
	private void Start()
    {

		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("TOP"))
        {
			top.Add(obj.transform.position);
        }

        // Needs at least two objects tagged "TOP". An object within 900 units of either one gets
        // pos 0.
        if (Vector3.Distance(transform.position, top[0])<900 || Vector3.Distance(transform.position, top[1]) < 900)
        {
			pos = 0;
        } else if (transform.name != "Back Page" && transform.name != "Return Home" && transform.name != "Close Menu"){
			pos = 1;
		} else
        {
			pos = 0;
        }

        if (pannelloHelp == null)
        {
			pannelloHelp = GameObject.Find("HelperPanel").GetComponent<RectTransform>();
		}

		// Off-screen spot the panel returns to when it is hidden.
		posPannello = new Vector3(-1000, -2000, 0);
		txHelp = pannelloHelp.GetComponentInChildren<TextMeshProUGUI>();
		descrizione = this.transform.name;

		if(GameObject.FindGameObjectWithTag("Helper") != null)
        {
			b = true;
        }
	}
    public void OnPointerEnter(PointerEventData eventData)
    {
		if (b) { PosizionaPannello(true); return; }

		if (GameObject.FindGameObjectWithTag("Helper") != null)
		{
			b = true;
			PosizionaPannello(true);
		}
	}

    public void OnPointerExit(PointerEventData eventData)
    {
		if (b)
		{
			PosizionaPannello(false);

		}
	}


    void PosizionaPannello(bool mostra)
    {
		if (mostra)
		{
			txHelp.text = descrizione;
			if (pos == 1)
			{
				pannelloHelp.position = Input.mousePosition;
			}
			else
			{

				pannelloHelp.position = Input.mousePosition;
			}


		}
		else
		{
			txHelp.text = "";
			pannelloHelp.position = posPannello;

		}
	}
}
