// Stands in for the asset-store PDF renderer (namespace Paroxe.PdfRenderer): documents are parsed with PdfPig;
// pages are not drawn, a rendered page is a blank (white) texture of the asked size; the viewer keeps its address.
using System;
using UnityEngine;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace Paroxe.PdfRenderer
{
    public class PDFDocument
    {
        readonly PdfDocument document;

        public PDFDocument(byte[] buffer)
        {
            try { document = PdfDocument.Open(buffer); }
            catch (Exception) { document = null; }
        }

        public bool IsValid => document != null;
        public int GetPageCount() => document.NumberOfPages;
        public PDFPage GetPage(int index) => new PDFPage(document.GetPage(index + 1)); // 0-based here, 1-based in PdfPig
    }

    public class PDFPage
    {
        internal readonly Page page;
        internal PDFPage(Page page) { this.page = page; }
    }

    public class PDFRenderer
    {
        public Texture2D RenderPageToTexture(PDFPage page, int width, int height)
        {
            var texture = new Texture2D(width, height);
            Array.Fill(texture.pixels, (byte)255);
            return texture;
        }
    }

    public class PDFViewer : MonoBehaviour
    {
        public string FileURL;
    }
}
