/*
 * Downloads a PDF and shows one page on this object's mesh material. DownloadPDF stores the page
 * in m_Page, then Scarica fetches the bytes and passes them to LoadPage, which renders that page
 * into a 1024 by 1024 texture.
 */
using UnityEngine;
using  Paroxe.PdfRenderer;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Paroxe.PdfRenderer.Examples
{
    public class PDFDocumentRenderToTextureExample : MonoBehaviour
    {

        public void DownloadPDF(int pagina,string url)
        {
            m_Page = pagina;
            StartCoroutine(Scarica(url));
        }

        IEnumerator Scarica(string urlDaChiamare)
        {
            using UnityWebRequest www = UnityWebRequest.Get(urlDaChiamare);
            www.timeout = 10;
            yield return www.SendWebRequest();

            // A network or HTTP error, or a body equal to the literal text compared here, only
            // logs ERR, and nothing is rendered.
            if (www.isNetworkError || www.isHttpError||www.downloadHandler.text == null||www.downloadHandler.text=="token errato")
            {
                Debug.Log("ERR");
            }
            else
            {
                StartCoroutine(LoadPage(www.downloadHandler.data));
            }
        }

        IEnumerator LoadPage(byte[] bytesDown)
        {
            PDFDocument document = new PDFDocument(bytesDown);

            if (document.IsValid)
            {
                int pageCount = document.GetPageCount();
                PDFRenderer rend = new PDFRenderer();
                // The modulo wraps the requested page into range: for example, m_Page 5 in a
                // 3-page document renders page index 2.
                Texture2D backgroundAlbedoTex = rend.RenderPageToTexture(document.GetPage(m_Page%pageCount), 1024, 1024);
                backgroundAlbedoTex.filterMode = FilterMode.Bilinear;
                backgroundAlbedoTex.anisoLevel = 8;

                GetComponent<MeshRenderer>().material.mainTexture = backgroundAlbedoTex;
            }
            yield return null;
        }
        public int m_Page;
    }

    }
