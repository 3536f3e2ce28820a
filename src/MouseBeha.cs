/*
 * Shows a hover preview for a UI element, using one RawImage/VideoPlayer pair that Start finds by
 * the name "PannelloAnteprima", so every instance drives the same preview. On pointer enter,
 * tipoFile 1 downloads url as a texture in a coroutine; any other value plays url through the
 * VideoPlayer. Once content is shown, flag b lets Update keep the preview next to the cursor. On
 * exit the coroutine and its request are torn down, video stops, and the preview is parked at
 * (4000,4000) and disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using static UnityEngine.Networking.UnityWebRequest;
using TMPro;

public class MouseBeha : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
    Vector3 iniPosPannello = new Vector3(4000, 4000, 0);
    Vector3 scostamento=new Vector3(200,-150,0); //DELL'ANTEPRIMA DAL MOUSE
    [HideInInspector]
    public string url;
    [HideInInspector]
    public int tipoFile;
    /// <summary>
    /// Set only after content is shown (video started or image downloaded), so a failed download
    /// leaves the preview unmoved.
    /// </summary>
    bool b;
    VideoPlayer vp;
    RawImage anteprima;
    /// <summary>
    /// Kept so OnPointerExit can dispose a request whose coroutine was stopped mid-download.
    /// </summary>
    UnityWebRequest uwrInCorso; //RICHIESTA DELL'IMMAGINE IN CORSO
    void Start()
    {
        
        GameObject g=GameObject.Find("PannelloAnteprima");
        anteprima = g.GetComponent<RawImage>();
        vp = g.GetComponent<VideoPlayer>();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Recomputed on each enter from the screen size, replacing the field initializer before
        // Update ever uses it: on 1920x1080 it gives (-200, 150, 0).
        scostamento = new Vector3 (-(Screen.width/9.6f), Screen.height / 7.2f, 0);
        anteprima.enabled = true;
        CaricaImageESeguiMouse();
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        StopAllCoroutines();
        uwrInCorso?.Dispose(); //LA COROUTINE FERMATA NON CHIUDE IL SUO USING
        if(vp.isPlaying)
        {
            vp.Stop();
        }
        b = false;
        anteprima.transform.position = iniPosPannello;
        anteprima.enabled = false;
    }
    void CaricaImageESeguiMouse()
    {
        // Stops any video still playing before new content is loaded.
        if (vp.isPlaying)
        {
            vp.Stop();
        }
        if (tipoFile == 1)
        {
            StartCoroutine(GetImage());
            return;
        }
        vp.url = url;
        // Video frames are shown through whatever render texture is assigned as the player's
        // targetTexture.
        anteprima.texture = vp.targetTexture;
        vp.Play();
        b = true;
    }
    IEnumerator GetImage()
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            uwrInCorso = uwr;
            yield return uwr.SendWebRequest();
            // A transport error, or a body equal to the literal text "token errato", ends the
            // coroutine with the texture unchanged and b still false.
            if (uwr.error != null || uwr.downloadHandler.text=="token errato")
            {
                yield break;
            }
            Texture2D t = DownloadHandlerTexture.GetContent(uwr);
            uwr.Dispose();
            MostraImmagine(t);
            
        }
        b = true;
    }
    void MostraImmagine(Texture2D t)
    {
        // A render texture from the video path is not a Texture2D, so only previously downloaded
        // images are destroyed here.
        if (anteprima.texture is Texture2D) { Destroy(anteprima.texture); } //LIBERO L'IMMAGINE SCARICATA PRIMA
        anteprima.texture = t;
    }
    void Update()
    {
        if(!b)
        {
            return;
        }
        // Input.mousePosition is in screen pixels, so the offset is applied in screen space.
        anteprima.transform.position = Input.mousePosition + scostamento;
    }
}
