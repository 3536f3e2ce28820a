/*
 * Covers the error paths: a CMS that answers one fixed text, a port with no server started on it,
 * actions taken with nothing chosen, a report whose save fails, and how intervention rows show
 * urgency values. Redirect sets UNITY_WEB_REDIRECT to the address the web requests are expected to
 * use. Answering starts a loopback server that replies to every request with one given body. Each
 * test drives scenes or calls through Run and checks scene state, which sounds play, and which
 * requests or calls appear in Out.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules and error paths the jobs rest on: a wrong token, the server down, nothing chosen, a failing report,
// the intervention rows' urgencies.
public class RulesTests : AppTest
{
    public RulesTests(Servers servers) : base(servers) { }

    /// <summary>
    /// When every request is answered with token errato, home is expected to keep the default logo,
    /// empty news and no intervention rows.
    /// </summary>
    [Fact]
    public void WrongToken_HomeShowsNoLogoNewsOrRows()
    {
        Licensed();
        Redirect(Answering("token errato"));
        Run("scene 0");
        Assert.Equal("LogoPredefinito", Obj("LogoCliente").GetComponent<Image>().sprite.name);
        Assert.Equal("", Obj("TestoNotizie").GetComponent<Text>().text);
        Assert.Equal(0, Obj("ElencoInterventi").transform.childCount);
    }

    [Fact]
    public void WrongToken_EndOfSessionGoesHomeWithErrorSound()
    {
        // After END is sent, the error sound suoni[1] is expected to play.
        Session();
        BackOfficeUI menu = Find<BackOfficeUI>();
        Redirect(Answering("token errato"));
        Run("call BackOfficeUI.EndSession");
        Assert.Contains("[call] -> END", Out);
        Assert.True(menu.suoni[1].isPlaying);
        Assert.NotNull(Find<LoadSession>()); // home, without putting the intervention's status back
    }

    /// <summary>
    /// The redirect points at a port from FreePort on which no server is started here. The module
    /// buttons then follow the Moduli preference set just before, and ControlloModuli is absent. In
    /// scene 1, CallPage is expected to play the error sound and leave the list text and the button
    /// groups empty.
    /// </summary>
    [Fact]
    public void ServerDown_ModulesFromPlayerPrefsAndNoCatalogue()
    {
        Licensed();
        Run("pref Moduli Assistenza-0:Formazione-1:");
        Redirect("http://127.0.0.1:" + Servers.FreePort());
        Run("scene 0");
        Assert.False(ButtonOf("Assistenza").interactable);
        Assert.True(ButtonOf("Formazione").interactable);
        Assert.Null(Obj("ControlloModuli"));
        Run("scene 1", "call BackOfficeUI.CallPage");
        BackOfficeUI menu = Find<BackOfficeUI>();
        Assert.True(menu.suoni[1].isPlaying);
        Assert.Equal("", menu.TestoCalls.text);
        Assert.Equal(0, menu.GruppiBottoni.childCount);
    }

    [Fact]
    public void KindWithoutFiles_NotInteractable()
    {
        Session();
        Run("click Mescolatore");
        // For Mescolatore every kind button is expected disabled.
        foreach (string kind in new[] { "Images", "Video", "Pdf", "Modello_3d" }) Assert.False(ButtonOf(kind).interactable);
    }

    [Fact]
    public void NothingChosen_NothingSent()
    {
        Session();
        BackOfficeUI menu = Find<BackOfficeUI>();
        // suoni[0] is stopped first, so the later checks that suoni[0] is silent and suoni[1] is
        // playing show which sound the empty actions played.
        menu.suoni[0].Stop();
        // Only the output after this mark is searched for sent calls and exceptions.
        int from = Out.Length;
        Run("click Carica file", "wait 1.5", "click Invia", "click QR"); // cancelled dialog, empty chat text, no QR on screen
        Assert.DoesNotContain("[call] ->", Out.Substring(from));
        Assert.DoesNotContain("Exception", Out.Substring(from));
        Assert.False(menu.loading.activeSelf);
        Assert.Equal(0, Obj("Messaggi").transform.childCount);
        Assert.True(menu.suoni[1].isPlaying);
        Assert.False(menu.suoni[0].isPlaying);
        // The list heading is expected to still read Products.
        Assert.Equal("Products", menu.TestoCalls.text);
    }

    /// <summary>
    /// The save first fails against a port with no server, which shows erroreQuit, plays ass[1] and
    /// hides loading. Riprova after the redirect back reloads the report. The next save must carry
    /// matricola= exactly once, so the reload rebuilds the fields instead of adding to them.
    /// </summary>
    [Fact]
    public void ReportToAFailingServer_ErrorPanelThenReload()
    {
        Licensed();
        Run("scene 0", "call QuitControllerBeha.RapportinoTest 60", "wait 1");
        QuitControllerBeha report = Find<QuitControllerBeha>();
        Redirect("http://127.0.0.1:" + Servers.FreePort());
        Run("click Salva");
        Assert.True(report.erroreQuit.activeSelf);
        Assert.True(report.ass[1].isPlaying);
        Assert.False(report.loading.activeSelf);
        // servers.CmsPort is the CMS server's port, so this undoes the failing redirect before the
        // retry.
        Redirect("http://127.0.0.1:" + servers.CmsPort);
        Run("click Riprova", "wait 1");
        Assert.False(report.erroreQuit.activeSelf);
        int from = Out.Length;
        Run("click Salva");
        string saved = Out.Substring(from);
        Assert.Contains("ins_rapportini.php", saved);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(saved, "&matricola=")); // the reloaded fields only
    }

    [Fact]
    public void ReportClosedWithoutSaving()
    {
        Licensed();
        // Chiudi senza salvare is expected to remove the panel and the QuitControllerBeha, with no
        // ins_rapportini request.
        Run("scene 0", "call QuitControllerBeha.RapportinoTest 60", "wait 1", "click Chiudi senza salvare");
        Assert.Null(Obj("PannelloRapportino"));
        Assert.Null(Find<QuitControllerBeha>());
        Assert.DoesNotContain("ins_rapportini", Out);
    }

    [Fact]
    public void InterventionRows_UrgencyColoursAndNames()
    {
        int port = Servers.FreePort();
        using IDisposable cms = CmsServer.Server.Start(port); // the rows as the data has them, whatever other tests saved
        Redirect("http://127.0.0.1:" + port);
        Licensed();
        Run("scene 0", "wait 1"); // the rows are built one a frame
        // Each cell is found by its raw value as the object name. Both spellings are expected to
        // show the same way: NonUrgente as Non Urgente in green, MoltoUrgente as Molto Urgente in
        // red, and Urgente in yellow.
        foreach (var (raw, shown, colour) in new[] { ("Urgente", "Urgente", Color.yellow), ("Non Urgente", "Non Urgente", Color.green),
            ("NonUrgente", "Non Urgente", Color.green), ("Molto Urgente", "Molto Urgente", Color.red), ("MoltoUrgente", "Molto Urgente", Color.red) })
        {
            GameObject cell = Obj(raw);
            Assert.Equal(shown, cell.GetComponentInChildren<TMPro.TMP_Text>().text);
            Assert.Equal(colour, cell.GetComponentInChildren<Image>().color);
        }
    }

    [Fact]
    public void InterventionRowsAndFiltersOfEightColumns()
    {
        Licensed();
        // The answer is one row of eight fields separated by |-|, so a single intervention, 107,
        // is expected.
        Redirect(Answering("107|-|pelreto|-|1|-|Caseificio Rossi|-|2025-03-16 09:00:00|-|Mario Rossi|-|Urgente|-|Prenotato"));
        Run("scene 0", "wait 1");
        PrenotazioneInterventi booking = Find<PrenotazioneInterventi>();
        Assert.Single(booking.interventi);
        Assert.Equal(new[] { "107" }, Obj("id").GetComponent<Dropdown>().options.Select(o => o.text));
        // An eight-column Sfiltri separated by $ is set together with creazioneElementi, so
        // SetupListeFiltri has to handle every column before it clears the flag.
        booking.filtri.Sfiltri = "id$cod_azienda$id_client$Client$Date$Contact$Urgency$Status";
        booking.creazioneElementi = true;
        Run("call Filtri.SetupListeFiltri");
        Assert.False(booking.creazioneElementi); // the filters are all set up
    }

    [Fact]
    public void ReportWithoutIntervention_NoClientChosenAndOneField()
    {
        Licensed();
        Run("scene 0", "call QuitControllerBeha.RapportinoTest 60", "wait 1", "type Lista 2", "type Campo(Clone)/Testo Mario/Anna", "click Salva", "wait 0.5");
        Assert.Matches(@"ins_rapportini\.php\?token=\d+&id_client=&customer_contact=Mario%2FAnna&", Out); // no client chosen, the value whole
        Redirect(Answering("Matricola-t")); // the setup fields in one line
        Run("call QuitControllerBeha.RapportinoTest 60", "wait 1");
        // The line Matricola-t is expected to give a field titled Matricola:, taking the part
        // before '-' and adding a colon.
        Assert.Contains("Titolo \"Matricola:\"", Shown());
    }

    /// <summary>
    /// The variable is set for the whole process, so it holds for every web request made after this
    /// call in the same process.
    /// </summary>
    static void Redirect(string address) => Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", address);

    // A web server answering every request with this text.
    static string Answering(string text)
    {
        // Port 0 lets the system choose a free loopback port, which is read back from
        // LocalEndpoint after Start has bound it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The accept loop runs in the background and serves one connection at a time.
        Task.Run(async () =>
        {
            while (true)
            {
                using TcpClient client = await listener.AcceptTcpClientAsync();
                using NetworkStream stream = client.GetStream();
                var reader = new StreamReader(stream);
                // Request lines are read up to the blank line that ends the headers, and any
                // request body is ignored.
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                // Connection: close, together with disposing the client, ends each exchange, so
                // every request comes in on a new connection.
                stream.Write(Encoding.UTF8.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {text.Length}\r\nConnection: close\r\n\r\n{text}"));
            }
        });
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
    }
}
