/*
 * Drives the session scene's catalogue through text commands given to Run, then checks the text
 * Shown() returns, whether buttons are interactable, the calls written to Out and the scene
 * objects left behind. Each test starts from Session() and then either clicks through customers,
 * machines, file kinds and files or calls BackOfficeUI methods by name. Browsing, paging, going
 * back and search each assert both what must appear and what must be absent, so a list left over
 * from an earlier step fails the test. Screen writes a QR picture to disk and puts its path in the
 * UNITY_SCREEN environment variable before the QR test loads its scenes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The catalogue of the session scene, on the CMS stand-in's data.
public class CatalogueTests : AppTest
{
    /// <summary>
    /// Passes the shared Servers instance to the AppTest base unchanged.
    /// </summary>
    public CatalogueTests(Servers servers) : base(servers) { }

    /// <summary>
    /// Walks customer, then machine, then file kind, then file. For this machine the Video kind
    /// button is expected disabled and Pdf enabled, and Manutenzione is expected absent here but
    /// present for Pastorizzatore.
    /// </summary>
    [Fact]
    public void CatalogueByCustomer()
    {
        Session(); // MeetingT has listed every machine
        Run("click Catalogo");
        Assert.Contains("\"Caseificio Rossi\"", Shown());
        Run("click Caseificio Rossi");
        Assert.Contains("\"Confezionatrice CF20\"", Shown());
        Run("click Confezionatrice CF20");
        string kinds = Shown();
        Assert.Contains("\"Images\"", kinds);
        Assert.False(ButtonOf("Video").interactable);
        Assert.True(ButtonOf("Pdf").interactable);
        Assert.DoesNotContain("Manutenzione", kinds);
        // As in Back, RechargeLast goes from a machine's kinds back to the list the machine was
        // picked from, here the customer's machines, and that list holds Pastorizzatore.
        Run("call BackOfficeUI.RechargeLast", "click Pastorizzatore");
        Assert.Contains("\"Manutenzione\"", Shown());
        Run("click Images");
        string files = Shown();
        Assert.Contains("\"Vista frontale\"", files);
        Assert.Contains("\"Vista posteriore\"", files);
    }

    /// <summary>
    /// Right after Session the list is headed Products and holds machines of more than one
    /// customer; CambioFiltro false switches the heading to Customers.
    /// </summary>
    [Fact]
    public void AllMachines()
    {
        Session();
        string all = Shown();
        Assert.Contains("\"Products\"", all);
        Assert.Contains("\"Pastorizzatore\"", all);
        Assert.Contains("\"Frantoio 01\"", all);
        Run("call BackOfficeUI.CambioFiltro false");
        Assert.Contains("\"Customers\"", Shown());
    }

    /// <summary>
    /// The full machine list spans two pages. CambioPagina true moves forward and false moves back,
    /// and Pastorizzatore is expected on page 1 only.
    /// </summary>
    [Fact]
    public void Pages()
    {
        Session();
        Assert.Contains("Pagine \"1/2\"", Shown());
        Run("call BackOfficeUI.CambioPagina true");
        string second = Shown();
        Assert.Contains("Pagine \"2/2\"", second);
        Assert.Contains("\"Frantoio 24\"", second);
        Assert.DoesNotContain("\"Pastorizzatore\"", second);
        Run("call BackOfficeUI.CambioPagina false");
        Assert.Contains("\"Pastorizzatore\"", Shown());
        // A new list, after another list and a page change: its page 2 alone, with its own items only.
        Run("call BackOfficeUI.CambioPagina true", "click Home", "click Oleificio Bianchi", "call BackOfficeUI.CambioPagina true");
        // Items from page 1 of this customer's list (Frantoio 01) and from the customer list
        // reached through Home must not leak into this page 2.
        string next = Shown();
        Assert.Contains("Pagine \"2/2\"", next);
        Assert.Contains("\"Frantoio 26\"", next);
        Assert.DoesNotContain("\"Frantoio 01\"", next);
        Assert.DoesNotContain("\"Caseificio Rossi\"", next);
    }

    /// <summary>
    /// BackHome is expected to show the customer list. After a customer and then a machine are
    /// picked, RechargeLast must list only that customer's Products, so no Frantoio machine of the
    /// other customer may appear.
    /// </summary>
    [Fact]
    public void Back()
    {
        Session();
        Run("call BackOfficeUI.BackHome", "click Caseificio Rossi", "click Pastorizzatore", "call BackOfficeUI.RechargeLast");
        string machines = Shown();
        Assert.Contains("\"Products\"", machines);
        Assert.Contains("\"Mescolatore\"", machines);
        Assert.DoesNotContain("Frantoio", machines);
        Run("call BackOfficeUI.BackHome");
        Assert.Contains("\"Oleificio Bianchi\"", Shown());
    }

    /// <summary>
    /// Ricerca with the text Frantoio 1 is expected to show a RicercaGroup in which Frantoio 15
    /// matches and Frantoio 05 does not.
    /// </summary>
    [Fact]
    public void Search()
    {
        Session();
        Run("call BackOfficeUI.Ricerca Frantoio 1");
        string found = Shown();
        Assert.Contains("RicercaGroup", found);
        Assert.Contains("\"Frantoio 15\"", found);
        Assert.DoesNotContain("\"Frantoio 05\"", found);
        // An empty Ricerca is expected to drop RicercaGroup and bring back the full list at page
        // 1/2, where Frantoio 05 is listed again.
        Find<BackOfficeUI>().Ricerca("");
        Run("wait 0.1");
        string restored = Shown();
        Assert.DoesNotContain("RicercaGroup", restored);
        Assert.Contains("\"Frantoio 05\"", restored);
        Assert.Contains("Pagine \"1/2\"", restored);
        // Paged search results, then the list restored: its pages from the first.
        Run("call BackOfficeUI.Ricerca Frantoio", "call BackOfficeUI.CambioPagina true");
        Find<BackOfficeUI>().Ricerca("");
        Run("wait 0.1", "call BackOfficeUI.CambioPagina true");
        string second = Shown();
        // Paging after the restore must land on the list's own page 2, which does not hold
        // Pastorizzatore, and not on a page of the search results.
        Assert.Contains("Pagine \"2/2\"", second);
        Assert.DoesNotContain("\"Pastorizzatore\"", second);
    }

    /// <summary>
    /// Each kind sends a call made of its own prefix and the file's URL: IMG for images, VID for
    /// video, MOD for 3D models. Each send is expected to leave its own numbered object: Pannello1
    /// for the image, Pannello2 for the video, Modello3 for the model and Pannello4 for the PDF
    /// page.
    /// </summary>
    [Fact]
    public void SendCatalogueFiles()
    {
        Session();
        Run("click Pastorizzatore", "click Images", "click Vista frontale");
        Assert.Contains("[call] -> IMG:https://dorlero.example/files/pastorizzatore_fronte.png", Out);
        Assert.NotNull(Obj("Pannello1").GetComponent<MeshRenderer>().material.mainTexture);
        Run("call BackOfficeUI.RechargeLast", "click Video", "click Avvio macchina");
        Assert.Contains("[call] -> VID:https://dorlero.example/files/pastorizzatore_avvio.mp4", Out);
        Assert.True(Obj("Pannello2").GetComponent<UnityEngine.Video.VideoPlayer>().isPlaying);
        Run("call BackOfficeUI.RechargeLast", "click Modello_3d", "click Modello pastorizzatore");
        Assert.Contains("[call] -> MOD:https://dorlero.example/files/pastorizzatore.obj", Out);
        Assert.Equal("MODEL", Obj("Modello3").tag);
        Run("call BackOfficeUI.RechargeLast", "click Pdf", "click Manuale uso");
        Assert.NotNull(Obj("PDFViewer"));
        // Typing page 2 is expected to send pd:1, so the sent page number is one less than the
        // typed one. After the send the PDFViewer closes and Pannello4 shows a page texture 1024
        // pixels wide.
        Run("type PaginaPDF 2", "click Invia pagina");
        Assert.Contains("[call] -> pd:1&https://dorlero.example/files/manuale_pastorizzatore.pdf", Out);
        Assert.Null(Obj("PDFViewer"));
        Assert.Equal(1024, Obj("Pannello4").GetComponent<MeshRenderer>().material.mainTexture.width);
    }

    /// <summary>
    /// Hovering a file title is expected to enable the PannelloAnteprima RawImage with a downloaded
    /// texture, and leaving the title hides it. A second hover must load a new texture and destroy
    /// the first one, which Unity's overloaded == then reports as null.
    /// </summary>
    [Fact]
    public void Preview()
    {
        Session();
        Run("click Pastorizzatore", "click Images", "mouse 500 500", "hover Vista frontale");
        RawImage preview = Obj("PannelloAnteprima").GetComponent<RawImage>();
        Assert.True(preview.enabled);
        Assert.NotNull(preview.texture);
        Texture first = preview.texture;
        Run("leave Vista frontale");
        Assert.False(preview.enabled);
        Run("hover Vista frontale");
        Assert.True(first == null && preview.texture != null); // the earlier download released
    }

    /// <summary>
    /// Manutenzione leads from a component to a check point and then to its activities. Only the
    /// chosen point's activities are expected, so Verificare perdite must be absent from this list.
    /// </summary>
    [Fact]
    public void Maintenance()
    {
        Session();
        Run("click Pastorizzatore", "click Manutenzione");
        Assert.Contains("\"Pompa\"", Shown());
        Run("click Pompa");
        Assert.Contains("\"Livello olio\"", Shown());
        Run("click Livello olio");
        string activities = Shown();
        Assert.Contains("\"Rabboccare se sotto il minimo\"", activities);
        Assert.DoesNotContain("Verificare perdite", activities);
    }

    /// <summary>
    /// InviaModello takes a model URL directly, without the catalogue. It is expected to send it
    /// with the MOD: prefix and to leave an object tagged MODEL in the scene.
    /// </summary>
    [Fact]
    public void SendModel()
    {
        Session();
        Run("call BackOfficeUI.InviaModello https://dorlero.example/files/pastorizzatore.obj");
        Assert.Contains("[call] -> MOD:https://dorlero.example/files/pastorizzatore.obj", Out);
        Assert.NotNull(GameObject.FindGameObjectWithTag("MODEL"));
    }

    /// <summary>
    /// Screen makes the remote picture a QR code of the machine name Pastorizzatore. After a
    /// 2-second wait, a second QR click must open that machine's kinds, including Images and
    /// Manutenzione.
    /// </summary>
    [Fact]
    public void QrNamesAMachine()
    {
        Licensed();
        Screen("Pastorizzatore\n");
        Run("scene 0", "scene 1", "click QR"); // no customer chosen yet, before MeetingT lists every machine
        Assert.Contains("\"Contents\"", Shown());
        Run("wait 2", "click QR");
        string contents = Shown();
        Assert.Contains("\"Contents\"", contents);
        Assert.Contains("\"Images\"", contents);
        Assert.Contains("\"Manutenzione\"", contents); // the QR's machine has components
        // No capture named SC_QR.png may remain in persistentDataPath after the code is read.
        Assert.False(File.Exists(Application.persistentDataPath + "/SC_QR.png"));
    }

    // The remote camera's picture: a QR code of the text in the middle of a white screen.
    protected void Screen(string text)
    {
        // QRCodeWriter returns a 400×400 BitMatrix indexed [x, y], where true marks a dark module.
        var matrix = new ZXing.QrCode.QRCodeWriter().encode(text, ZXing.BarcodeFormat.QR_CODE, 400, 400);
        // The 1920×1080 frame gets the code at offset (760, 340), which centres it: (1920−400)/2 =
        // 760 and (1080−400)/2 = 340, so it covers x 760–1159 and y 340–739.
        var screen = new Texture2D(1920, 1080);
        for (int x = 0; x < 1920; x++)
            for (int y = 0; y < 1080; y++)
            {
                int mx = x - 760, my = y - 340;
                // Pixels outside the code's square are ruled out by the bounds checks before the
                // matrix is read, so mx and my never index outside 0–399.
                bool dark = mx >= 0 && my >= 0 && mx < 400 && my < 400 && matrix[mx, my];
                screen.SetPixel(x, y, dark ? Color.black : Color.white);
            }
        // The PNG is written under home, and its path is published through UNITY_SCREEN for the
        // scenes the QR test loads next.
        string file = Path.Combine(home, "screen.png");
        File.WriteAllBytes(file, screen.EncodeToPNG());
        Environment.SetEnvironmentVariable("UNITY_SCREEN", file);
    }
}
