/*
 * Runs scene 2's sample scripts: open and save dialogs answered through the file command, a PDF
 * page rendered to a texture, capture and microphone logging, and an FTP download. Logo is a
 * 16-pixel-wide test image, used both as the file to open and as the FTP source.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The asset samples (scene 2) and the FTP download.
public class SamplesTests : AppTest
{
    public SamplesTests(Servers servers) : base(servers) { }

    static readonly string Logo = Path.Combine(AppContext.BaseDirectory, "data/static/loghi/pelr.png");

    [Fact]
    public void FileBrowserSamples()
    {
        string a = Path.Combine(home, "a.txt"), b = Path.Combine(home, "b.txt");
        File.WriteAllText(a, "primo");
        File.WriteAllText(b, "secondo");
        // Each file command answers the next dialog. Two paths answer the multi-file dialog, whose
        // texts are expected joined with no separator.
        Run("scene 2", "file " + Logo, "click Apri immagine", "file " + a, "click Apri testo", $"file {a} {b}", "click Apri testi");
        Assert.Equal(16, Obj("ImmagineAperta").GetComponent<RawImage>().texture.width);
        Assert.Equal("primo", Obj("TestoAperto").GetComponent<Text>().text);
        Assert.Equal("primosecondo", Obj("TestiAperti").GetComponent<Text>().text);
        string image = Path.Combine(home, "rosso.png"), text = Path.Combine(home, "testo.txt");
        Run("file " + image, "click Salva immagine", "file " + text, "click Salva testo");
        var saved = new Texture2D(2, 2);
        // LoadImage replaces the 2×2 placeholder size with the file's own, so the width check
        // reads the saved image, 100 pixels wide.
        saved.LoadImage(File.ReadAllBytes(image));
        Assert.Equal(100, saved.width);
        Assert.Equal("Example text created by StandaloneFileBrowser", File.ReadAllText(text));
    }

    [Fact]
    public void PdfSample()
    {
        Run("scene 2", "call PDFDocumentRenderToTextureExample.DownloadPDF 4 https://dorlero.example/files/manuale_pastorizzatore.pdf");
        Assert.Equal(1024, Obj("PaginaPDF").GetComponent<MeshRenderer>().material.mainTexture.width);
        // The page texture is expected 1024 pixels wide, and Avviso is expected to name
        // persistentDataPath.
        Assert.Equal("Dati: " + Application.persistentDataPath, Obj("Avviso").GetComponent<Text>().text);
    }

    [Fact]
    public void CaptureSamples()
    {
        Run("scene 2", "wait 0.5");
        // The first ten characters of DateTime.Now.ToString() give the date part the GUI line is
        // expected to contain.
        Assert.Contains("[gui] " + DateTime.Now.ToString()[..10], Shown());
        Assert.Contains("[log] Microphone Devices Info:", Out);
        Assert.NotEqual(Quaternion.identity, Obj("Cubo").transform.rotation);
    }

    [Fact]
    public void FtpDownload()
    {
        // a.png is copied into the FTP root, and DownloadDataFTP must write it byte for byte to
        // Desktop/Back.png under home.
        File.Copy(Logo, Path.Combine(Servers.Root, "ftp/a.png"), true);
        Run("scene 2");
        LocalFtp();
        Run("call FTP_Uploader.DownloadDataFTP");
        Assert.Equal(File.ReadAllBytes(Logo), File.ReadAllBytes(Path.Combine(home, "Desktop/Back.png")));
    }
}
