/*
 * Lets a button pick several files of any extension and shows all of their text in a single Text.
 * OnClick converts every chosen path into a file URI. The coroutine then downloads the files one
 * after another and assigns the combined result once the last one has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using SFB;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileTextMultiple : MonoBehaviour, IPointerDownHandler
{
    public Text output;

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    void Start()
    {
        var button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        var paths = StandaloneFileBrowser.OpenFilePanel("Open File", "", "", true);
        if (paths.Length > 0)
        {
            var strings = new List<string>(paths.Length);
            for (var i = 0; i < paths.Length; i++)
            {
                strings.Add(new System.Uri(paths[i]).AbsoluteUri);
            }
            StartCoroutine(OutputRoutine(strings.ToArray()));
        }
    }

    IEnumerator OutputRoutine(string[] urlArr)
    {
        string outputText = "";
        for (int i = 0; i < urlArr.Length; i++)
        {
            using var loader = UnityWebRequest.Get(urlArr[i]);
            yield return loader.SendWebRequest();
            // Texts are joined with no separator; for example, files holding "ab" and "cd" produce
            // "abcd".
            outputText += loader.downloadHandler.text;
        }
        // Assigned only after the loop ends, so output changes once rather than after each file.
        output.text = outputText;
    }
}
