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
    Vector3 delayPos=new Vector3(200,-150,0);
    [HideInInspector]
    public string url;
    [HideInInspector]
    public int tipoFile;
    bool b;
    VideoPlayer vp;
    RawImage mr;
    UnityWebRequest uwrInCorso; //RICHIESTA DELL'IMMAGINE IN CORSO
    void Start()
    {
        
        GameObject g=GameObject.Find("PannelloAnteprima");
        mr = g.GetComponent<RawImage>();
        vp = g.GetComponent<VideoPlayer>();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        delayPos = new Vector3 (-((float)Screen.width/9.6f), (float)Screen.height / 7.2f, 0);
        mr.enabled = true;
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
        mr.transform.position = iniPosPannello;
        mr.enabled = false;
    }
    void CaricaImageESeguiMouse()
    {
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
        mr.texture = vp.targetTexture;
        vp.Play();
        b = true;
    }
    IEnumerator GetImage()
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            uwrInCorso = uwr;
            yield return uwr.SendWebRequest();
            if (uwr.error != null || uwr.downloadHandler.text=="token errato")
            {
                yield break;
            }
            Texture2D t = DownloadHandlerTexture.GetContent(uwr);
            uwr.Dispose();
            MI(t);
            
        }
        b = true;
    }
    void MI(Texture2D t)
    {
        if (mr.texture is Texture2D) { Destroy(mr.texture); } //LIBERO L'IMMAGINE SCARICATA PRIMA
        mr.texture = t;
    }
    void Update()
    {
        if(!b)
        {
            return;
        }
        mr.transform.position = Input.mousePosition + delayPos;
    }
}
