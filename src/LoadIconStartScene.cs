/*
 * Fetches a client logo with two requests at scene start: the first returns a texture address for
 * the stored client code, and the second downloads it. On any failure, logo[0] gets the fallback
 * sprite sp[0]. On success, logo[0] shows the downloaded image and logo[1] gets sp[1]. The
 * component removes itself when it is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public class LoadIconStartScene : MonoBehaviour
{
    public Image[] logo;

    public Sprite[] sp;

    private void Start()
    {
        StartCoroutine(GetLogo());
    }

    IEnumerator GetLogo () {
        string nomeCliente = PlayerPrefs.GetString("NOME_CL", "pelreto");
        // Names of four or more characters are cut to their first four, so "abcdef" becomes
        // "abcd".
        if (nomeCliente.Length > 3) { nomeCliente = nomeCliente.Substring(0, 4); }
        string url = "https://dorlero.example/cms/immagini.php?token=" + ((DateTime.UtcNow.Day + DateTime.UtcNow.Month + DateTime.UtcNow.Year) * 3) + "&cod_azienda=" + nomeCliente;
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();

        if (www.error != null)
        {
            
            www.Dispose();
            logo[0].sprite = sp[0];
            Destroy(this);

        }
        else
        {
            url = www.downloadHandler.text;
            // A body of exactly "NO" is handled the same way as a request error.
            if (url == "NO")
            {
                Debug.LogError(www.error);
                www.Dispose();
                logo[0].sprite = sp[0];
                Destroy(this);
                yield return null;

            }
            else
            {

                var wwwLogo = UnityWebRequestTexture.GetTexture(url);

                yield return wwwLogo.SendWebRequest();

                if (wwwLogo.error != null || wwwLogo.downloadHandler.text == "token errato")
                {
                    Debug.LogError(wwwLogo.error);
                    www.Dispose();
                    wwwLogo.Dispose();
                    logo[0].sprite = sp[0];
                    Destroy(this);
                    yield return null;
                }else { 
                Texture2D texTmp = DownloadHandlerTexture.GetContent(wwwLogo);
          


                yield return new WaitForEndOfFrame();

                // A zero Vector2 puts the sprite pivot at its bottom-left corner.
                Sprite spriteToUse = Sprite.Create(texTmp, new Rect(0, 0, texTmp.width, texTmp.height), new Vector2());
                logo[0].sprite = spriteToUse;
                logo[1].sprite = sp[1];


                    www.Dispose();
                wwwLogo.Dispose();
                // Destroy(this) removes only this component and leaves the GameObject and its
                // images in place.
                Destroy(this);
                    }
                }

        }

    }
}
