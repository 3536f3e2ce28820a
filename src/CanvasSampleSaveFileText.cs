/*
 * When its button is clicked, writes the fixed _data string to a .txt file chosen in a native save
 * dialog, with "sample" offered as the name. A null or empty path writes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using SFB;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class CanvasSampleSaveFileText : MonoBehaviour, IPointerDownHandler
{
    public Text output;

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    private string _data = "Example text created by StandaloneFileBrowser";

    // Use this for initialization
    void Start()
    {
        var button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        var path = StandaloneFileBrowser.SaveFilePanel("Title", "", "sample", "txt");
        if (!string.IsNullOrEmpty(path))
        {
            File.WriteAllText(path, _data);
        }
    }
}
