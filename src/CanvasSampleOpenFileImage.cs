/*
 * Lets a button open a native dialog for a single .png file and shows that file in a RawImage.
 * Start hooks OnClick to the button. OnClick turns the chosen path into a file URI and starts a
 * coroutine that loads it, destroys the previous texture and assigns the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SFB;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileImage : MonoBehaviour, IPointerDownHandler
{
    public RawImage output;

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
        var paths = StandaloneFileBrowser.OpenFilePanel("Title", "", ".png", false);
        if (paths.Length > 0)
        {
            // System.Uri turns the local path into a file URI that WWW can load.
            StartCoroutine(OutputRoutine(new System.Uri(paths[0]).AbsoluteUri));
        }
    }

    IEnumerator OutputRoutine(string url)
    {
        using var loader = new WWW(url);
        yield return loader;
        Destroy(output.texture);
        output.texture = loader.texture;
    }
}
