/*
 * Exercises the session scene after Session(): tools such as screenshot, screen and file sending,
 * checklist, timer, menus, links, recording and the view helpers, plus participants, chat,
 * pointer, drawing and panel options. Remote users are simulated with the join, send and
 * leave-call commands. Outgoing messages are checked as "[call] -> " lines in Out, each made of a
 * prefix and colon-separated fields. Some tests raise the timescale to reach timeouts quickly.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The session scene's tools, participants, chat, pointer, drawing and panels.
public class SessionTests : AppTest
{
    public SessionTests(Servers servers) : base(servers) { }

    /// <summary>
    /// Files sent during the session are expected to land in this FTP folder, named after the
    /// licence, such as MAC42.png or MAC42.pdf.
    /// </summary>
    static string Upload(string name) => Path.Combine(Servers.Root, "ftp/opt/bitnami/apps/wordpress/htdocs/modelli/assistance", name);
    static string Data(string name) => Path.Combine(AppContext.BaseDirectory, "data/static/files", name);
    /// <summary>
    /// Reads the TMP_Text text when the object has one, and otherwise the legacy Text's.
    /// </summary>
    static string Label(string name) => Obj(name).GetComponent<TMP_Text>()?.text ?? Obj(name).GetComponent<Text>().text;

    [Fact]
    public void Screenshot()
    {
        Session();
        Run("click Screenshot");
        string file = Obj("NotificaScreenshot").GetComponent<TextMesh>().text;
        // The path is read from the notice text and must sit under Documents/ScreenshotERA with
        // today's dd-MM-yyyy date at the start of its name.
        Assert.StartsWith(Path.Combine(home, "Documents/ScreenshotERA", DateTime.Now.ToString("dd-MM-yyyy")), file);
        Assert.True(File.Exists(file));
    }

    [Fact]
    public void SendTheScreen()
    {
        Session();
        LocalFtp();
        Run("click Invia schermo");
        RunUntil(() => Out.Contains("[call] -> SC:https://dorlero.example/modelli/assistance/MAC42.png?p="));
        Run("wait 0.1");
        var centre = new Texture2D(1, 1);
        Assert.True(centre.LoadImage(File.ReadAllBytes(Upload("MAC42.png"))));
        // The uploaded capture is expected 640 pixels wide, and Pannello1 is expected to show a
        // texture.
        Assert.Equal(640, centre.width);
        Assert.NotNull(Obj("Pannello1").GetComponent<MeshRenderer>().material.mainTexture);
    }

    [Fact]
    public void SendAFileFromDisk()
    {
        Session();
        LocalFtp();
        // Each file is chosen with the file command before Carica file. A PNG goes out as IMG, a
        // PDF opens PDFViewer and is uploaded unchanged as MAC42.pdf, and an MP4 goes out as VID.
        Run("file " + Data("confezionatrice.png"), "click Carica file", "wait 1.2");
        RunUntil(() => Out.Contains("[call] -> IMG:https://dorlero.example/modelli/assistance/MAC42.png?p="));
        Run("file " + Data("manuale_pastorizzatore.pdf"), "click Carica file", "wait 1.2");
        RunUntil(() => Obj("PDFViewer") != null);
        Assert.Equal(File.ReadAllBytes(Data("manuale_pastorizzatore.pdf")), File.ReadAllBytes(Upload("MAC42.pdf")));
        Run("file " + Data("pastorizzatore_avvio.mp4"), "click Carica file", "wait 1.2");
        RunUntil(() => Out.Contains("[call] -> VID:https://dorlero.example/modelli/assistance/MAC42.mp4?p="));
    }

    [Fact]
    public void CheckList()
    {
        Session();
        // The CheckList button toggles: it sends ChL:True and then ChL:False, in step with
        // CheckListObj's active state. Richiedi checklist sends ChLC and shows the checklist
        // again. Reset console swaps ConsoleInizio for ConsoleConnessione, and Accetta then moves
        // on to ConsoleRichiesta.
        Run("click CheckList");
        Assert.Contains("[call] -> ChL:True", Out);
        Assert.True(Find<BackOfficeUI>().CheckListObj.activeSelf);
        Run("click CheckList");
        Assert.Contains("[call] -> ChL:False", Out);
        Assert.False(Find<BackOfficeUI>().CheckListObj.activeSelf);
        Run("click Richiedi checklist");
        Assert.Contains("[call] -> ChLC", Out);
        Assert.True(Find<BackOfficeUI>().CheckListObj.activeSelf);
        Run("click Reset console");
        Assert.NotNull(Obj("ConsoleConnessione"));
        Assert.Null(Obj("ConsoleInizio"));
        Assert.Equal("1/2", Label("PagineConsole")); // every machine, 25 a page
        Run("click PagingConsole/>"); // "click >" would reach the catalogue's button
        Assert.Equal("2/2", Label("PagineConsole"));
        Assert.Null(Obj("GruppoConsole"));
        Run("click PagingConsole/<");
        Assert.Equal("1/2", Label("PagineConsole"));
        Run("click Accetta");
        Assert.Null(Obj("ConsoleConnessione"));
        Assert.NotNull(Obj("ConsoleRichiesta"));
    }

    [Fact]
    public void Timer()
    {
        Session();
        Run("click Timer", "wait 2.5");
        // After 2.5 seconds the clock shows whole seconds as hours:minutes:seconds, here 00:00:02.
        Assert.Equal("00:00:02", Label("Orologio"));
    }

    [Fact]
    public void Menus()
    {
        // Closing slides PannelloMenu to x 2300 and opening slides it back to 1700. MenuWindows
        // closes to x −300 and opens to 100. The ±1 ranges allow for float error after the
        // 3-second animations.
        Session();
        Run("click Chiudi menu", "wait 3");
        Assert.InRange(Obj("PannelloMenu").transform.position.x, 2299f, 2301f);
        Run("click Apri menu", "wait 3");
        Assert.InRange(Obj("PannelloMenu").transform.position.x, 1699f, 1701f);
        Run("click Chiudi", "wait 3");
        Assert.InRange(Obj("MenuWindows").transform.position.x, -301f, -299f);
        Run("click Menu", "wait 3", "hover Menu", "press", "release", "wait 3"); // a press on a PO object keeps it open
        Assert.InRange(Obj("MenuWindows").transform.position.x, 99f, 101f);
        // A press and release over Screenshot, an object outside the menu, is expected to close
        // MenuWindows again.
        Run("hover Screenshot", "press", "release", "wait 3");
        Assert.InRange(Obj("MenuWindows").transform.position.x, -301f, -299f);
    }

    [Fact]
    public void Links()
    {
        Session();
        Run("click Domande", "click Sito");
        Assert.Contains("[open] https://www.dorlero.example/ar-live-remote-assistance/", Out);
        // The trailing newline makes this check match the bare site address and not the longer
        // link checked above.
        Assert.Contains("[open] https://www.dorlero.example/\n", Out);
    }

    [Fact]
    public void EndSession()
    {
        Session();
        // Fine sessione is expected to send END, report room R1 with sessione=0, leave the call,
        // open the report panel whose summary names the room, and return to Login without the
        // Server object.
        Run("click Timer", "wait 1", "click Fine sessione");
        Assert.Contains("[call] -> END", Out);
        Assert.Contains("&stanza=R1&codice=7&sessione=0", Out);
        Assert.Contains("[call] left R1", Out);
        Assert.NotNull(Obj("PannelloRapportino"));
        Assert.Contains("Stanza: R1\n", Label("Riepilogo"));
        Assert.NotNull(Obj("Login"));
        Assert.Null(Obj("Server"));
    }

    [Fact]
    public void Participants()
    {
        Session();
        Assert.Equal(DateTime.Now.ToShortDateString(), Label("Data"));
        // A join alone creates a video panel tagged PanelOtherUser. The CIAO message, with fields
        // name:id:role, adds the Partecipanti entry that shows the role, and Persone then counts
        // 2, the local user included.
        Run("join U1", "send U1 CIAO:Mario:U1:Tecnico");
        Assert.Equal("2", Label("Persone"));
        Assert.Equal("PanelOtherUser", Obj("ContenitoreVideo/U1").tag);
        Assert.Equal("Tecnico", Obj("Partecipanti/U1/NomeP").GetComponent<TMP_Text>().text);
        // ADDIO removes the Partecipanti entry and leave-call removes the video panel. After 160
        // seconds at timescale 50 the session is expected to end and return to Login.
        Run("send U1 ADDIO:Mario:U1");
        Assert.Null(Obj("Partecipanti/U1"));
        Run("leave-call U1");
        Assert.Null(Obj("ContenitoreVideo/U1"));
        Run("timescale 50", "wait 160");
        Assert.Contains("[call] -> END", Out);
        Assert.NotNull(Obj("Login"));
        // Names greeted in another order than the joins, one user not greeted yet: a leave removes that user alone.
        Run("timescale 1", "scene 1", "join U2", "join U3", "join U4", "send U4 CIAO:Anna:U4:Tecnico", "send U2 CIAO:Luca:U2:Tecnico", "leave-call U2", "wait 0.5");
        Assert.Null(Obj("Partecipanti/U2"));
        Assert.NotNull(Obj("Partecipanti/U4"));
        Assert.NotNull(Obj("ContenitoreVideo/U4"));
    }

    [Fact]
    public void ParticipantOptions()
    {
        Session();
        // Each option is expected to send SINGLE: addressed by the name the user greeted with,
        // followed by MUTE, CLV-t, END or RC.
        Run("join U1", "send U1 CIAO:Mario:U1:Tecnico", "click Opzioni");
        Assert.NotNull(Obj("Partecipanti/U1/Opzioni/Muto"));
        Run("click Muto", "click Video", "click Esci", "click Ruota video", "click Focus utente");
        foreach (string message in new[] { "MUTE", "CLV-t", "END", "RC" }) Assert.Contains("[call] -> SINGLE:Mario/" + message, Out);
        Assert.Contains("[call] -> C:U1", Out);
        // Focus utente is expected to send C:U1, colour the entry orange (1, 0.531, 0) and make U1
        // ScrollerBeha's central panel.
        Assert.Equal(new Color(1, 0.531f, 0, 1), Obj("Partecipanti/U1").GetComponent<TMP_Text>().color);
        Assert.Equal("U1", Find<ScrollerBeha>().nomePannelloCentrale);
    }

    [Fact]
    public void AtMostFiveParticipants()
    {
        Session();
        // After six joins, only the sixth user is expected to be told END, so five remote users is
        // the limit.
        for (int i = 1; i <= 6; i++) Run("join U" + i);
        Run("wait 3");
        Assert.Contains("[call] -> SINGLE:U6/END", Out);
        Assert.DoesNotContain("SINGLE:U5/END", Out);
    }

    [Fact]
    public void Heartbeat()
    {
        Session();
        Run("join U1", "send U1 CIAO:Mario:U1:Tecnico", "timescale 20", "wait 12");
        Assert.Contains("/assistance/index2.php?token=", Out);
        // The heartbeat is expected to send device as the licence and the name joined by '~', with
        // sessione=1 while another user is present.
        Assert.Contains("&utente=pelreto&device=MAC42~Mario&stanza=R1&codice=7&sessione=1", Out);
    }

    [Fact]
    public void Chat()
    {
        Session();
        // A sent message goes out as MEX:ALL&NAME=…&M=…, shows as the first bubble and clears the
        // input.
        Run("type TestoChat ciao a tutti", "click Invia");
        Assert.Contains("[call] -> MEX:ALL&NAME=Tecnico&M=ciao a tutti", Out);
        Assert.Equal("ciao a tutti", Obj("Messaggi/Fumetto(Clone)/Testo").GetComponent<TMP_Text>().text);
        Assert.Equal("", Find<Messaging>().inserimentoMex.text);
        // A received message is expected to become the second child of Messaggi, show its sender's
        // name and play the Messaging sound.
        Run("send U1 MEX:ALL&NAME=Mario&M=salve");
        Transform remote = Obj("Messaggi").transform.GetChild(1);
        Assert.Equal("salve", remote.Find("Testo").GetComponent<TMP_Text>().text);
        Assert.Equal("Mario", remote.Find("Nome").GetComponent<TMP_Text>().text);
        Assert.True(Find<Messaging>().GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void PointerSentAndReceived()
    {
        Session();
        // A pointer message carries a position in Vector3's "(x, y, z)" text and a scale after the
        // last colon. With the tool on, the screen centre is sent as (0,0,0); turning the tool off
        // sends (0,−4,0).
        Run("click Pointer", "mouse 960 540", "wait 1");
        Assert.Contains("[call] -> Pointer:(0.00, 0.00, 0.00):1", Out);
        Run("click Pointer");
        Assert.Contains("[call] -> Pointer:(0.00, -4.00, 0.00):1", Out);
        Run("send U1 Pointer:(1.00, 2.00, 3.00):0.5");
        Assert.Equal(new Vector3(1, 2, 3), Obj("PointerSfera").transform.position);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), Obj("PointerSfera").transform.localScale);
        // Under en-US, a received scale written as 0,25 is still expected to be read as 0.25, so
        // the comma must be accepted as well as the dot.
        CultureInfo.CurrentCulture = new CultureInfo("en-US"); // a device whose decimal separator is a dot
        Run("send U1 Pointer:(1.50, 2.00, 3.00):0,25");
        Assert.Equal(new Vector3(1.5f, 2, 3), Obj("PointerSfera").transform.position);
        Assert.Equal(new Vector3(0.25f, 0.25f, 0.25f), Obj("PointerSfera").transform.localScale);
        Run("type DimensionePointer 2");
        // Typing 2 into DimensionePointer sets a uniform scale of 2 on the pointer sphere.
        Assert.Equal(new Vector3(2, 2, 2), Obj("PointerSfera").transform.localScale);
    }

    [Fact]
    public void Drawing()
    {
        Session();
        Run("click Disegna", "mouse 900 500", "press");
        // x runs from 900 to 1100 in steps of 20 and y = x − 400, so eleven points go from
        // (900,500) to (1100,700), enough for a line of more than one point.
        for (int x = 900; x <= 1100; x += 20) Run("mouse " + x + " " + (x - 400));
        Run("release");
        Assert.Contains("[call] -> DIS:", Out);
        Assert.True(Obj("Linea(Clone)").GetComponent<LineRenderer>().positionCount > 1);
        Run("send U1 DIS:1:(0.00, 0.00, 0.00)&(1.00, 1.00, 0.00)&");
        // The drawn line and the received DIS: line make two DrawerDatiRicevuti, and both are
        // expected gone after the wait at timescale 10.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<DrawerDatiRicevuti>().Length);
        Run("timescale 10", "wait 6");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<DrawerDatiRicevuti>());
        // Over a panel the lines stay, under it.
        Run("timescale 1", "call GameManager.SendUrlImage https://dorlero.example/files/pastorizzatore_fronte.png", "wait 1",
            "send U1 DIS:1:(0.00, 0.00, 0.00)&(1.00, 1.00, 0.00)&", "click Disegna", "mouse 900 500", "press", "mouse 1000 600", "release",
            "timescale 10", "wait 6");
        // The received line and the drawn line must both end up as children of Pannello1 and
        // outlast the same wait.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<DrawerDatiRicevuti>().Count(line => line.transform.parent == Obj("Pannello1").transform));
    }

    [Fact]
    public void PanelOptions()
    {
        Session();
        Run("call GameManager.SendUrlImage https://dorlero.example/files/pastorizzatore_fronte.png",
            "call PannelloOpzioni.ApriPannello Pannello1", "wait 1", "click Orientamento");
        // Orientamento is expected to send LP:Pannello1:p and set the scale to (0.9, 1.6, 1).
        Assert.Contains("[call] -> LP:Pannello1:p", Out);
        Assert.Equal(new Vector3(0.9f, 1.6f, 1), Obj("Pannello1").transform.localScale);
        Run("click Ingrandisci");
        // Ingrandisci multiplies each axis by 1.1: 0.9→0.99, 1.6→1.76 and 1→1.10. It sends the new
        // scale with RP:…:+.
        Assert.Contains("[call] -> RP:Pannello1:(0.99, 1.76, 1.10):+", Out);
        Assert.Equal(new Vector3(0.99f, 1.76f, 1.1f), Obj("Pannello1").transform.localScale);
        Run("send U1 DIS:1:(0.00, 0.00, 0.00)&(1.00, 1.00, 0.00)&");
        Assert.Equal(Obj("Pannello1").transform, UnityEngine.Object.FindObjectOfType<DrawerDatiRicevuti>().transform.parent);
        // Pulisci is expected to send ClearP and remove the lines parented to the panel, and
        // Elimina to send DELP and delete the panel.
        Run("click Pulisci");
        Assert.Contains("[call] -> ClearP:Pannello1", Out);
        Assert.Null(UnityEngine.Object.FindObjectOfType<DrawerDatiRicevuti>());
        Run("click Elimina");
        Assert.Contains("[call] -> DELP:Pannello1", Out);
        Assert.Null(Obj("Pannello1"));
        Run("join U1", "call PannelloOpzioni.ApriPannelloPlayer U1", "wait 1", "click Focus"); // a remote user's video panel
        Assert.Contains("[call] -> C:U1", Out);
        Assert.Equal(new Vector3(300, 500, 0), Obj("PannelloOpzioni").transform.position); // opened
        Run("press", "release"); // elsewhere
        Assert.Equal(new Vector3(300, 300, 0), Obj("PannelloOpzioni").transform.position);
        // A player's panel options are expected to have no Elimina button.
        Assert.Null(Obj("PannelloOpzioni/Elimina"));
    }

    [Fact]
    public void MovePanels()
    {
        Session();
        Run("click Opzioni pannelli");
        // Sposta chat is offered and Sposta checklist is not. Moving the chat is expected to send
        // MP: with its position, bring it to z −7 and remove its entry.
        Assert.NotNull(Obj("Sposta chat"));
        Assert.Null(Obj("Sposta checklist"));
        Run("click Sposta chat");
        Assert.Contains("[call] -> MP:PannelloChat&(", Out);
        Assert.Equal(-7f, Obj("PannelloChat").transform.position.z);
        Assert.Null(Obj("Sposta chat"));
    }

    [Fact]
    public void VR()
    {
        Session();
        Run("click VR", "click VR");
        // Two clicks on VR are expected to send VRON and then VROFF.
        Assert.Contains("[call] -> VRON", Out);
        Assert.Contains("[call] -> VROFF", Out);
    }

    [Fact]
    public void Recording()
    {
        Session();
        Run("click Rec", "wait 1");
        // The command is run directly and the engine stepped once, so the notice can be read while
        // it still says Processing…. After 2 seconds it names the dated Desktop/VideoRecordERA
        // folder, and Rec is interactable again.
        Commands.Run("click Stop rec");
        EngineHost.Step();
        TextMesh notice = Obj("NotificaScreenshot").GetComponent<TextMesh>();
        Assert.Equal("Processing...", notice.text);
        Run("wait 2");
        Assert.Equal("Video saved at " + Path.Combine(home, "Desktop/VideoRecordERA", DateTime.Now.ToString("dd-MM-yyyy")) + "/", notice.text);
        Assert.True(Obj("Rec").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ViewHelpers()
    {
        Session();
        Assert.Equal(Camera.main.ViewportToWorldPoint(new Vector3(0.19f, 0.45f, 0.4f)), Obj("NotificaScreenshot").transform.position);
        Run("type Zoom -40");
        // Typing −40 into Zoom is expected to give a field of view of 40.
        Assert.Equal(40, Camera.main.fieldOfView);
        Camera.main.transform.rotation = Quaternion.Euler(0, 30, 0);
        Run("click Ricentra", "wait 1.5", "click Ruota", "type Scrollbar 0,3");
        // After the 30° turn set above, Ricentra is expected to bring the camera rotation back to
        // identity.
        Assert.Equal(Quaternion.identity, Camera.main.transform.rotation);
        Assert.Equal("Ruota1", Obj("Ruota").GetComponent<Image>().sprite.name);
        Assert.Equal(0.3f, Obj("ScrollbarUtenti").GetComponent<Scrollbar>().value);
        Run("send U1 Pointer:(100.00, 0.00, 0.00):1", "wait 0.1");
        Assert.True(Obj("Freccia").GetComponent<Image>().enabled);
        // A pointer received at x 100, far to the right, is expected to show the Freccia arrow
        // turned about 270° around z.
        Assert.InRange(Obj("Freccia").transform.localEulerAngles.z, 260f, 280f); // turned to the right
        Assert.Equal(Vector3.zero, Obj("Content").transform.localPosition);
        Assert.Equal("Release: 1.0", Label("Release"));
        Assert.Equal("MAC42", Label("Licenza"));
        Assert.Contains("[log] " + Application.dataPath, Out);
        Run("click Aiuto", "hover Screenshot");
        Assert.Equal("Screenshot", Label("TestoAiuto"));
        Run("leave Screenshot");
        Assert.Equal("", Label("TestoAiuto"));
        // With ClientBeha.abilitato false, the wait at timescale 10 is expected to end the session
        // on Login.
        Find<ClientBeha>().abilitato = false;
        Run("timescale 10", "wait 8");
        Assert.NotNull(Obj("Login"));
    }
}
