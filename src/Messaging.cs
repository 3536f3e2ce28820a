/*
 * Sends chat messages to everyone through GameManager and shows both incoming and own messages as
 * bubbles. Outgoing text has the form "MEX:ALL&NAME=<name>&M=<text>". AggiungiMessaggioChat
 * receives it without the prefix, splits it on '&', plays a sound, and right-aligns bubbles
 * flagged as own (i == 1).
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Messaging : MonoBehaviour
{
    public GameManager GM;
    public TMP_InputField inserimentoMex;
    public TMP_Dropdown DPSelection;

    public Transform chat;
    public GameObject prefabTxt;

	Color c = new Color(0f, 123f / 255f, 157f / 255f, 1f);

    public GameObject[] obj;

    AudioSource ass;
    public AudioClip[] clips;

    private void Start()
    {
        ass = GetComponent<AudioSource>();
    }

    public void SendMessage() {

        if (inserimentoMex.text == "") { return; }

        string mex = "MEX:";

        mex += "ALL&";

        mex += "NAME="+ PlayerPrefs.GetString("MioNome") + "&";


        mex +=  "M=" + inserimentoMex.text;
        GM.InviaMessaggioLibero(mex);
        // Shown locally with flag 1, so it is laid out as the user's own message.
        AggiungiMessaggioChat(mex.Replace("MEX:", ""), 1);
        inserimentoMex.text = "";

    }

    public void AggiungiMessaggioChat(string mex, int i) {

        if (!obj[0].activeInHierarchy)
        {
            obj[2].SetActive(true);
            ass.Stop();
            ass.clip = clips[0];
            ass.Play();
        }
        else
        {
            ass.Stop();
            ass.clip = clips[1];
            ass.Play();
        }



        // For "ALL&NAME=x&M=hi" this gives s[1] "NAME=x" and s[2] "M=hi"; s[0] is not used.
        string[] s = mex.Split('&');
        GameObject go =  Instantiate(prefabTxt, chat);
        TextMeshProUGUI nome = go.transform.GetChild(2).GetComponent<TextMeshProUGUI>();
        nome.text = s[1].Replace("NAME=", "");

        TextMeshProUGUI tmp = go.GetComponentInChildren<TextMeshProUGUI>();
        string scrittaMessaggio = "";
        int z;

        scrittaMessaggio += s[2].Replace("M=", "");

        // Message text that itself contained '&' was split further, so the pieces are joined
        // again: "M=a&b" arrives as "M=a" and "b" and becomes "a&b".
        if (s.Length > 3)
        {
            z = 3;
            for (; z < s.Length; z++)
            {
                scrittaMessaggio += "&" + s[z]; //IL TESTO CONTENEVA IL SEPARATORE
            }
        }
        tmp.text = scrittaMessaggio;
        if (i == 1) {
            nome.alignment = TextAlignmentOptions.Right;

            Image img = go.GetComponentInChildren<Image>();
            img.color = Color.white;
            tmp.alignment = TextAlignmentOptions.MidlineRight;
            RectTransform rtTesto = tmp.GetComponent<RectTransform>();
            // Own messages move the bubble and text 100 units right and the name 276 units right,
            // starting from the prefab's default layout.
            rtTesto.localPosition += new Vector3(100, 0);
            RectTransform rt = img.GetComponent<RectTransform>();
            rt.localPosition += new Vector3(100, 0);

            RectTransform rtNome = nome.GetComponent<RectTransform>();
            rtNome.localPosition += new Vector3(276, 0);
        }

    }

    



}
