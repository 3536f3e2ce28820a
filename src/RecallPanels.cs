/*
 * Shows recall buttons for open panels and moves a chosen panel back into view, then announces the
 * move through GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecallPanels : MonoBehaviour
{
	public GameObject[] PANNELLI;
	public GameObject[] BottoniSecondari;
	bool status;
	public GameManager GM;
	/// <summary>
	/// Each button mirrors its panel's active state, so BottoniSecondari needs at least as many
	/// entries as PANNELLI. If the first two buttons stay hidden, status resets so the next press
	/// opens the buttons again.
	/// </summary>
	public void PannelloOpzioniSecondario()
	{
		status = !status;
		if (status)
		{
			for(int i = 0; i < PANNELLI.Length; i++)
			{
				BottoniSecondari[i].SetActive(PANNELLI[i].activeSelf);
				BottoniSecondari[i].GetComponent<Button>().interactable = PANNELLI[i].activeSelf;
			}
			if(!BottoniSecondari[0].activeSelf && !BottoniSecondari[1].activeSelf)
			{
				status = false;
			}
		}
		else
		{
			foreach(GameObject go in BottoniSecondari)
			{
				go.SetActive(false);
			}
		}
	}
	public void SpostaPannelloDaBottone(int num)
	{
		Debug.Log("SPOSTO");
		// Screen point zero is the bottom-left corner. The panel moves to that ray's x and y at z
		// -7, and the message carries the panel's name and new position.
		Ray r = Camera.main.ScreenPointToRay(Vector3.zero);
		Vector3 origin = new Vector3(r.origin.x, r.origin.y, -7f);
		PANNELLI[num].transform.position = origin;
		GM.InviaMessaggioLibero("MP:" + PANNELLI[num].name + "&" + PANNELLI[num].transform.position);
		ResetP();
	}
	void ResetP()
	{
		status = false;
		foreach (GameObject go in BottoniSecondari)
		{
			go.SetActive(false);
		}
	}
}
