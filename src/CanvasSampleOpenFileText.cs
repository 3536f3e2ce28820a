/*
 * Lets a button pick one .txt file through a native dialog and shows its contents in a Text. Start
 * registers OnClick. OnClick starts a coroutine only when a path came back, and the coroutine
 * fetches the file's URI with UnityWebRequest and copies the downloaded text into output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SFB;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileText : MonoBehaviour, IPointerDownHandler
{
    public Text output;

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    void Start()
	{
		var button = GetComponent<Button> ();
		button.onClick.AddListener (OnClick);
	}

    void OnClick()
	{
        var paths = StandaloneFileBrowser.OpenFilePanel("Title", "","txt", false);
		if (paths.Length > 0) {
			// Only the first path is used, because multiselect is false.
			StartCoroutine (OutputRoutine (new System.Uri (paths [0]).AbsoluteUri));
		}
	}

    IEnumerator OutputRoutine(string url)
    {
        using var loader = UnityWebRequest.Get(url);
        yield return loader.SendWebRequest();
        output.text = loader.downloadHandler.text;
    }
}
