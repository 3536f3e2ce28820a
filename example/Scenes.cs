// The scenes of the back office built in code, as the Unity editor would have saved them: the components of src/ on
// the objects they expect, their fields filled, the buttons' On Click calls set (PersistentCall). Prefabs are objects
// under an inactive "Prefabs" holder (assets in Unity), so their templates never run and their clones are active.
// Screen-space UI: a UI object's position is in pixels (1920x1080).
using System;
using System.Collections.Generic;
using System.Reflection;
using Evereal.VideoCapture;
using Paroxe.PdfRenderer;
using Paroxe.PdfRenderer.Examples;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

/// <summary>
/// Builds each scene from nothing when the host loads it by index or name. Every builder first
/// creates its objects through Obj/Off, then wires the fields and the buttons' On Click calls.
/// Objects are created in order, so a child's index among its siblings is the order in which it was
/// made.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Program calls this before any command, so a later "scene 1" or "scene Session" resolves.
    /// Commands.Run tries the word as an int first, then as a name, so both load the Session
    /// builder.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(0, "Home", Home);
        EngineHost.RegisterScene(1, "Session", Session);
        EngineHost.RegisterScene(2, "Samples", Samples);
    }

    // ---------------------------------------------------------------- home
    static void Home()
    {
        // An inactive root: everything parented under it has activeInHierarchy false, so templates
        // never run. It must exist before the Obj(..., prefabs) calls below.
        Transform prefabs = Off("Prefabs", null).transform;
        MainCamera();
        Transform canvas = Obj("Canvas", null, typeof(Canvas)).transform;

        // Licence: the fields and the licence request; "Licenza Free" activates the free-licence object.
        LoadSession login = Obj("Login", canvas, typeof(LoadSession)).GetComponent<LoadSession>();
        // The three fields are kept in this order, and LicenzaFree receives the same array
        // instance, not a copy.
        login.campi = new[] { Add<InputField>("Cliente", login.transform), Add<InputField>("Password", login.transform), Add<InputField>("Utente", login.transform) };
        login.errore = Txt("Errore", login.transform, "");
        // A click reaches PersistentCall.Run, which calls Commands.Invoke with no words; Invoke
        // then looks for a public instance method of that name that takes zero arguments, or a
        // single string.
        Btn("Attiva licenza", login.transform, login, "CreaLicenzaMacchina");
        // Created inactive, so its Awake/OnEnable wait for the "Licenza Free" click. That click's
        // "true" goes through Convert: bool is none of the special cases, so ChangeType("true",
        // bool) gives true and SetActive(true) runs.
        LicenzaFree free = Off("LicenzaFree", canvas, typeof(LicenzaFree)).GetComponent<LicenzaFree>();
        free.ls = login;
        free.campi = login.campi;
        Btn("Licenza Free", canvas, free.gameObject, "SetActive", "true");

        Notizie news = Obj("Notizie", canvas, typeof(Notizie)).GetComponent<Notizie>();
        // Index 0 is the active panel, and it holds the text. Index 1, the alert, starts inactive.
        news.ogg = new[] { Obj("PannelloNotizie", news.transform), Off("AllertaNotizie", news.transform) };
        news.text = Txt("TestoNotizie", news.ogg[0].transform, "");

        LoadIconStartScene logos = Obj("Loghi", canvas, typeof(LoadIconStartScene)).GetComponent<LoadIconStartScene>();
        // The two logo images and the two sprites pair up by index.
        logos.logo = new[] { Add<Image>("LogoCliente", logos.transform), Add<Image>("LogoApp", logos.transform) };
        logos.sp = new[] { Spr("LogoPredefinito"), Spr("LogoApp") };

        // Modules: the buttons are named as the portal's modules.
        ControlloModuli modules = Obj("Moduli", canvas, typeof(ControlloModuli)).GetComponent<ControlloModuli>();
        // The waiting panel is a sibling under the canvas, not a child of Moduli.
        modules.controlModuliPanel = Obj("ControlloModuli", canvas);
        Txt("Attesa", modules.controlModuliPanel.transform, "Controllo moduli...");
        // No target, so these buttons get no PersistentCall. Their name and label are both the
        // module name, so "click Catalogo" matches either.
        foreach (string module in new[] { "Assistenza", "Catalogo", "Manutenzione", "Formazione" }) Btn(module, modules.transform);

        // Booked interventions: a filter per shown column of the rows, then one element per row.
        PrenotazioneInterventi booking = Obj("Interventi", canvas, typeof(PrenotazioneInterventi)).GetComponent<PrenotazioneInterventi>();
        booking.filtri = Obj("Filtri", booking.transform, typeof(Filtri)).GetComponent<Filtri>();
        // Nine column names separated by '$'.
        booking.filtri.Sfiltri = "id$cod_azienda$id_client$Client$Date$Contact$Urgency$Status$Description";
        booking.filtri.posIniziale = Obj("RigaFiltri", booking.filtri.transform).transform;
        // The template holds both components on one object; dp points at its own Dropdown.
        // Instantiate remaps that reference, so each clone gets its own.
        GameObject filter = Obj("Filtro", prefabs, typeof(Filtro), typeof(Dropdown));
        filter.GetComponent<Filtro>().dp = filter.GetComponent<Dropdown>();
        Tmp("Testo", Obj("Etichetta", filter.transform).transform, "");
        booking.filtri.filtropref = filter;
        booking.contenitore = Obj("ElencoInterventi", booking.transform).transform;
        // The cell template holds a background (Sfondo) and a text (Testo), and becomes the
        // Intervento template's campo.
        GameObject cell = Obj("Cella", prefabs);
        Add<Image>("Sfondo", cell.transform);
        Tmp("Testo", cell.transform, "");
        booking.prefabIntervento = Obj("Intervento", prefabs, typeof(Interventi));
        booking.prefabIntervento.GetComponent<Interventi>().campo = cell;

        // Called only from Home. Its root has no parent, so it is not under this scene's Canvas.
        Report();
    }

    // The end-of-session report: a root of its own, kept across scenes (DontDestroyOnLoad in its Awake), with its
    // field prefab inside it so that the prefab outlives the scene too.
    static void Report()
    {
        // The root carries both a Canvas and the controller; quit.c is that same Canvas.
        QuitControllerBeha quit = Obj("Rapportino", null, typeof(Canvas), typeof(QuitControllerBeha)).GetComponent<QuitControllerBeha>();
        Transform root = quit.transform;
        quit.c = quit.GetComponent<Canvas>();
        quit.quitPanel = Off("PannelloRapportino", root);
        Transform panel = quit.quitPanel.transform;
        quit.tx = new[] { Txt("Riepilogo", panel, "") };
        quit.ifNote = Add<InputField>("Note", panel);
        quit.content = Obj("Campi", panel).transform;
        // Options are indexed in the order given: "type Stato 2" reaches TypeInto's Dropdown
        // branch, and int.Parse("2") selects "In attesa ricambi".
        quit.dpStatus = Choice("Stato", panel, "Prenotato", "Chiuso", "In attesa ricambi");
        quit.dpUrgency = Choice("Urgenza", panel, "Non Urgente", "Urgente", "Molto Urgente");
        Btn("Salva", panel, quit, "SalvaRapportino");
        // Invoke compares method names exactly, so this string must match the public method as
        // written.
        Btn("Chiudi senza salvare", panel, quit, "ChiudienzaSalvare");
        quit.erroreQuit = Off("ErroreRapportino", root);
        Txt("Messaggio", quit.erroreQuit.transform, "Errore di connessione");
        Btn("Riprova", quit.erroreQuit.transform, quit, "ReloadPerErrore");
        quit.loading = Off("CaricamentoRapportino", root);
        // Two AudioSources are added on the one Suoni object; the array keeps their order of
        // addition.
        quit.ass = Sounds(Obj("Suoni", root), 2);

        // A field: title (first Text), text input with "openAll" and an arrow, list, earlier values with their button.
        GameObject field = Obj("Campo", Off("Modelli", root).transform, typeof(CampoBeha));
        CampoBeha behaviour = field.GetComponent<CampoBeha>();
        Txt("Titolo", field.transform, "");
        // Index 0 (the text input) and index 1 (the dropdown) both start inactive.
        GameObject input = Off("Testo", field.transform, typeof(InputField));
        Btn("openAll", input.transform, behaviour, "OpenAll");
        Add<Image>("Freccia", input.transform);
        behaviour.tipoCampo = new[] { input, Off("Lista", field.transform, typeof(Dropdown)) };
        behaviour.dpOldParam = Off("ValoriPrecedenti", field.transform);
        // The earlier-value button has no PersistentCall, and its label is a legacy Text named
        // "Text". That is the child Commands.Show folds into the button's line.
        behaviour.bottoneOldParam = Off("ValorePrecedente", behaviour.dpOldParam.transform, typeof(Image), typeof(Button));
        Txt("Text", behaviour.bottoneOldParam.transform, "");
        quit.campo = field;
    }

    // ---------------------------------------------------------------- session
    static void Session()
    {
        // Each scene builds its own inactive Prefabs holder; Home's holder is not reused.
        Transform prefabs = Off("Prefabs", null).transform;
        GameObject camera = MainCamera();
        // The Gyroscope goes on the camera here and is fetched back with GetComponent further
        // down, for the recentre button.
        camera.AddComponent<Gyroscope>();
        Pointer pointer = camera.AddComponent<Pointer>();
        pointer.pointerInScene = Obj("PointerSfera", null, typeof(MeshRenderer));
        // The pointer sphere is a scene root that starts at (0, -4, 0).
        pointer.pointerInScene.transform.position = new Vector3(0, -4, 0);
        Transform posPannelli = Obj("PosPannelli", null).transform;
        GameObject notice = Obj("NotificaScreenshot", null, typeof(TextMesh), typeof(Animator), typeof(FixPanelPosition));
        Transform canvas = Obj("Canvas", null, typeof(Canvas)).transform;

        // GameManager, ClientBeha and MeetingT share one object; ClientBeha and MeetingT are
        // reached through GetComponent.
        GameObject managers = Obj("GameManager", null, typeof(GameManager), typeof(ClientBeha), typeof(MeetingT));
        GameManager gm = managers.GetComponent<GameManager>();
        managers.GetComponent<ClientBeha>().abilitato = true; // the operator's side: the 8-second exit is the client's
        // ComunicazioneSessioneAttiva and ControlloNumeroMassimo ride on the TestHome object and
        // are configured further down through call.GetComponent.
        TestHome call = Obj("TestHome", null, typeof(TestHome), typeof(ComunicazioneSessioneAttiva), typeof(ControlloNumeroMassimo)).GetComponent<TestHome>();
        pointer.GM = gm;

        // The catalogue menu (it slides between two positions).
        BackOfficeUI bo = Obj("PannelloMenu", canvas, typeof(BackOfficeUI), typeof(QR_Reader)).GetComponent<BackOfficeUI>();
        Transform menu = bo.transform;
        // The menu starts at the open anchor (1700, 540). The closed anchor, x 2300, lies past the
        // 1920-pixel width.
        menu.position = new Vector3(1700, 540, 0);
        bo.posizioniPannelloMenu = new[] { At("MenuAperto", canvas, 1700, 540), At("MenuChiuso", canvas, 2300, 540) };
        // The open button is under the canvas, not under the menu, so it stays where it is while
        // the menu slides.
        bo.aprimenu = Btn("Apri menu", canvas, bo, "ApriRitiraMenu", "true");
        bo.GM = gm;
        bo.TestoCalls = Tmp("TestoCalls", menu, "");
        // A null argument makes PersistentCall pass no words. "true"/"false" become bool through
        // ChangeType. For a string parameter the whole argument goes in as one word. Labels with
        // spaces work with "click", because Run rejoins the rest of the line.
        foreach (var (text, method, argument) in new[] {
            ("Catalogo", "CallPage", null), ("Home", "BackHome", null), ("Indietro", "RechargeLast", null),
            ("Tutte le macchine", "CambioFiltro", "true"), ("Clienti", "CambioFiltro", "false"),
            ("Screenshot", "Screenshot", null), ("Invia schermo", "SRT", null), ("Carica file", "LoadAndSendImageWindows", null),
            ("QR", "CheckQR", null), ("CheckList", "CheckList", null), ("Timer", "TimerStart", null),
            ("Fine sessione", "EndSession", null), ("Domande", "Questions", null),
            ("Sito", "OpenUrl", "https://www.dorlero.example/"), ("Chiudi menu", "ApriRitiraMenu", "false") })
            Btn(text, menu, bo, method, argument);
        bo.schede = Add<Image>("Schede", menu);
        bo.ricercaText = Add<InputField>("Ricerca", menu);
        // Content sits inside ScrollView, whose ResetCursor sits beside it. The vertical layout is
        // fetched back for VLG.
        bo.scrollViewContenent = (RectTransform)Obj("Content", Obj("ScrollView", menu, typeof(ResetCursor)).transform,
            typeof(VerticalLayoutGroup), typeof(ContentBOBeha)).transform;
        bo.VLG = bo.scrollViewContenent.GetComponent<VerticalLayoutGroup>();
        // An empty array.
        bo.scrollViewContenent.GetComponent<ContentBOBeha>().a = new RectTransform[0];
        // The group anchor and the first button's anchor are children of the scrolled content.
        bo.GruppiBottoni = At("Group", bo.scrollViewContenent, 1700, 540);
        bo.startButtonPos = At("StartPos", bo.scrollViewContenent, 1700, 900);
        bo.sb = Add<Scrollbar>("Scrollbar", menu);
        // FollowScroll lives on the menu scrollbar; sw[0] is that scrollbar, and sw[1] is a second
        // one directly under the canvas.
        FollowScroll follow = bo.sb.gameObject.AddComponent<FollowScroll>();
        follow.sw = new[] { bo.sb, Add<Scrollbar>("ScrollbarUtenti", canvas) };
        // The listener ignores the value and just calls SyncScrollbars.
        bo.sb.onValueChanged.AddListener(value => follow.SyncScrollbars()); // the inspector's On Value Changed call
        GameObject paging = Obj("Paging", menu);
        // "<" and ">" exist again under the console. FindButton takes the first active match, so a
        // bare "click >" reaches the console's pair only when this one is not active; otherwise
        // they are addressed by path.
        Btn("<", paging.transform, bo, "CambioPagina", "false");
        Btn(">", paging.transform, bo, "CambioPagina", "true");
        // Index 0 is the paging row, index 1 its page-count text.
        bo.multiPagining = new[] { paging, Tmp("Pagine", paging.transform, "").gameObject };
        bo.charging = Off("Caricamento", menu);
        bo.loading = Off("Loading", canvas);
        // Five AudioSources on Suoni.
        bo.suoni = Sounds(Obj("Suoni", menu), 5);
        // The viewer starts inactive; the page input and the "Invia pagina" button live inside it,
        // so they are reachable only once it is shown.
        bo.pdfView = Off("PDFViewer", canvas, typeof(PDFViewer)).GetComponent<PDFViewer>();
        bo.pagPDF = Add<InputField>("PaginaPDF", bo.pdfView.transform);
        Btn("Invia pagina", bo.pdfView.transform, bo, "InvioPDFConPagina");
        // The TextMesh of the NotificaScreenshot root; RecController gets the same instance below.
        bo.tx = notice.GetComponent<TextMesh>();
        bo.CheckListObj = Off("CheckList", canvas);
        // A scene-root uploader that holds a reference back to the menu; MeetingT receives the
        // same menu.
        bo.ftpUploader = Obj("FTP", null, typeof(FTP_Uploader)).GetComponent<FTP_Uploader>();
        bo.ftpUploader.BOUI = bo;
        managers.GetComponent<MeetingT>().BOUI = bo;

        // Help mode: the "Helper" object on shows each hovered button's name on HelperPanel.
        foreach (string name in new[] { "Screenshot", "QR", "CheckList" }) menu.Find(name).gameObject.AddComponent<HelpoPopUp>();
        Tmp("TestoAiuto", Obj("HelperPanel", canvas).transform, "");
        // Both TOP anchors sit on the top edge, y 1080.
        At("Top1", canvas, 960, 1080).tag = "TOP";
        At("Top2", canvas, 1700, 1080).tag = "TOP";
        // Tagged "Helper" and inactive. "Aiuto" shows it; "Chiudi aiuto" lives inside it, so it is
        // clickable only while it is shown.
        GameObject helper = Off("Helper", canvas, typeof(Helper));
        helper.tag = "Helper";
        Btn("Aiuto", canvas, helper, "SetActive", "true");
        Btn("Chiudi aiuto", helper.transform, helper, "SetActive", "false");

        // Control panel: clock, people, spare, date; the participants' names.
        ControlPanelBO panel = Obj("ControlPanel", canvas, typeof(ControlPanelBO), typeof(TestSceneScript)).GetComponent<ControlPanelBO>();
        panel.TSS = panel.GetComponent<TestSceneScript>();
        // The order is clock, people, spare, date; they start as "00:00:00", "1" and two empty
        // texts.
        panel.tx = new[] { Txt("Orologio", panel.transform, "00:00:00"), Txt("Persone", panel.transform, "1"), Txt("Riserva", panel.transform, ""), Txt("Data", panel.transform, "") };
        panel.ScrollContent = Obj("Partecipanti", panel.transform).transform;
        panel.posInizNomi = At("PosNomi", panel.transform, 200, 800);
        // Built under this scene's Prefabs holder.
        panel.prefabNomi = NamePrefab(prefabs);
        bo.CPBO = panel;
        // Session communication adds to the same participants list that ControlPanelBO scrolls.
        call.GetComponent<ComunicazioneSessioneAttiva>().parent = panel.ScrollContent;

        // The remote users' video panels.
        call.contenitoreVideo = Obj("ContenitoreVideo", canvas, typeof(ScrollerBeha)).transform;
        call.GetComponent<ControlloNumeroMassimo>().pannelloPersone = call.contenitoreVideo;
        call.prefabVideoUtente = Obj("VideoUtente", prefabs, typeof(Image), typeof(OpzioniCPBO));
        call.prefabVideoUtente.tag = "PanelOtherUser";
        OpzioniCPBO videoOptions = call.prefabVideoUtente.GetComponent<OpzioniCPBO>();
        // The video panel gets no option buttons, only eight sprites, named Opzioni0 to Opzioni7.
        videoOptions.pulsanti = new GameObject[0];
        videoOptions.tutteImmagini = Sprites("Opzioni", 8);
        Add<RawImage>("Video", call.prefabVideoUtente.transform);
        call.GM = gm;
        call.CPBO = panel;
        call.BOUI = bo;

        // Chat: a bubble has a background (first Image), the text (first TextMeshPro) and the name (child 2).
        Messaging chat = Obj("Chat", canvas, typeof(Messaging), typeof(AudioSource)).GetComponent<Messaging>();
        GameObject chatPanel = Obj("PannelloChat", chat.transform);
        chat.chat = Obj("Messaggi", chatPanel.transform).transform;
        chat.inserimentoMex = Add<TMP_InputField>("TestoChat", chatPanel.transform);
        chat.DPSelection = Add<TMP_Dropdown>("Destinatari", chatPanel.transform);
        Btn("Invia", chatPanel.transform, chat, "SendMessage");
        // Index 0 is the panel, 1 the open button, 2 the chat notification, which starts inactive.
        chat.obj = new[] { chatPanel, Btn("Apri chat", canvas, chatPanel, "SetActive", "true").gameObject, Off("NotificaChat", canvas) };
        chat.clips = new[] { new AudioClip { name = "Notifica" }, new AudioClip { name = "Messaggio" } };
        // The order of creation sets the children: Sfondo is child 0, Testo child 1, Nome child 2.
        chat.prefabTxt = Obj("Fumetto", prefabs);
        Add<Image>("Sfondo", chat.prefabTxt.transform);
        Tmp("Testo", chat.prefabTxt.transform, "");
        Tmp("Nome", chat.prefabTxt.transform, "");
        chat.GM = gm;

        // Drawing: "Disegna" enables TestDrawner; a press outside the UI spawns the Drawer.
        TestDrawner drawing = Obj("Disegno", null, typeof(TestDrawner)).GetComponent<TestDrawner>();
        // "set_enabled" is the public setter method behind enabled; GetMethods lists it, so Invoke
        // finds it, and "true" becomes bool.
        drawing.enabled = false;
        Btn("Disegna", canvas, drawing, "set_enabled", "true");
        // The Drawer template's TR is its own TrailRenderer, which starts disabled.
        drawing.Drawer = Obj("Drawer", prefabs, typeof(Drawer), typeof(TrailRenderer));
        drawing.Drawer.GetComponent<Drawer>().TR = drawing.Drawer.GetComponent<TrailRenderer>();
        drawing.Drawer.GetComponent<TrailRenderer>().enabled = false;

        // Panel options (buttons shown on opening) and what resets them.
        PannelloOpzioni options = Obj("PannelloOpzioni", canvas, typeof(PannelloOpzioni), typeof(Animator)).GetComponent<PannelloOpzioni>();
        options.transform.position = new Vector3(300, 300, 0);
        options.GetComponent<Animator>().endPositions["Apertura"] = new Vector3(300, 500, 0); // the opening slides it up
        var optionButtons = new List<GameObject>();
        foreach (var (text, method, argument) in new[] {
            ("Elimina", "DeletePannello", null), ("Pulisci", "PulisciLineeSingoloPannello", null),
            ("Orientamento", "LandskapePortaitPannello", null), ("Ingrandisci", "RidimensionaPannello", "true"),
            ("Riduci", "RidimensionaPannello", "false"), ("Focus", "SendRULESRole", null), ("Reset posa", "ResetPose", null) })
        {
            // Each option button starts inactive; the array keeps the order of the tuples.
            GameObject button = Btn(text, options.transform, options, method, argument).gameObject;
            button.SetActive(false);
            optionButtons.Add(button);
        }
        options.bottoniPrimariPannello = optionButtons.ToArray();
        options.GM = gm;
        options.TD = drawing;
        // A scene root that holds only the long-touch controller, pointed at the options panel.
        Obj("LongTouch", null, typeof(LongTouchController)).GetComponent<LongTouchController>().PO = options;

        RecallPanels recall = Obj("RecallPanels", canvas, typeof(RecallPanels)).GetComponent<RecallPanels>();
        Btn("Opzioni pannelli", recall.transform, recall, "PannelloOpzioniSecondario");
        // The index arguments "0" and "1" of the move buttons below line up with this order: chat,
        // then checklist.
        recall.PANNELLI = new[] { chatPanel, bo.CheckListObj };
        recall.BottoniSecondari = new[] { Btn("Sposta chat", recall.transform, recall, "SpostaPannelloDaBottone", "0").gameObject,
            Btn("Sposta checklist", recall.transform, recall, "SpostaPannelloDaBottone", "1").gameObject };
        foreach (GameObject button in recall.BottoniSecondari) button.SetActive(false);
        recall.GM = gm;

        // Windows menu: a click on UI that is not a PO object closes it.
        PannelloMenuWIN winMenu = Obj("MenuWindows", canvas, typeof(PannelloMenuWIN)).GetComponent<PannelloMenuWIN>();
        winMenu.transform.position = new Vector3(100, 540, 0);
        winMenu.posPan = new[] { At("MenuWinAperto", canvas, 100, 540), At("MenuWinChiuso", canvas, -300, 540) };
        // Setting tag on the Button component sets its GameObject's tag.
        Btn("Menu", winMenu.transform, winMenu, "ApriRitiraMenu", "true").tag = "PO";
        Btn("Chiudi", winMenu.transform, winMenu, "ApriRitiraMenu", "false").tag = "PO";

        // View helpers.
        AssistanceUserParameters vr = Btn("VR", canvas, null).gameObject.AddComponent<AssistanceUserParameters>();
        OnClick(vr.gameObject, vr, "VR", "true");
        RecController rec = Obj("Registrazione", canvas, typeof(RecController)).GetComponent<RecController>();
        rec.btRec = Btn("Rec", rec.transform, rec, "StartVid");
        Btn("Stop rec", rec.transform, rec, "StopVid");
        rec.tx = bo.tx;
        rec.MainC = camera;
        // The recorder template holds a VideoCapture and nothing else.
        rec.PrefRecorder = Obj("Recorder", prefabs, typeof(VideoCapture));
        CameraZoom zoom = Obj("Zoom", canvas, typeof(Slider), typeof(CameraZoom)).GetComponent<CameraZoom>();
        zoom.sl = zoom.GetComponent<Slider>();
        // Set before the listener below is added, so this assignment does not call SetZoom.
        zoom.sl.value = -60;
        zoom.cam = camera.GetComponent<Camera>();
        zoom.sl.onValueChanged.AddListener(value => zoom.SetZoom());
        ArrowBeha arrow = Obj("Freccia", canvas, typeof(Image), typeof(ArrowBeha)).GetComponent<ArrowBeha>();
        arrow.freccia = arrow.GetComponent<Image>();
        arrow.cam = zoom.cam;
        arrow.Target = pointer.pointerInScene.transform;
        arrow.segui = true;
        // The same Gyroscope added to the camera at the start of Session.
        Gyroscope gyro = camera.GetComponent<Gyroscope>();
        gyro.ricImage = Obj("AnimRicentra", canvas, typeof(Animator)).GetComponent<Animator>();
        Btn("Ricentra", canvas, gyro, "Ricentra");
        Button rotate = Btn("Ruota", canvas, null);
        RotateButtonBeha rotation = rotate.gameObject.AddComponent<RotateButtonBeha>();
        rotation.imm = rotate.GetComponent<Image>();
        // Four sprites, Ruota0 to Ruota3.
        rotation.immaginiBottone = Sprites("Ruota", 4);
        OnClick(rotate.gameObject, rotation, "Rotazione");
        pointer.bottonePointer = Btn("Pointer", canvas, pointer, "OnOff");
        pointer.dimSl = Add<Slider>("DimensionePointer", canvas);
        // Also set before its listener is added.
        pointer.dimSl.value = 1;
        pointer.dimSl.onValueChanged.AddListener(pointer.ChangePointerSize);
        Obj("Release", canvas, typeof(Text), typeof(ReleaseTx));
        Obj("Licenza", canvas, typeof(TextMeshProUGUI), typeof(LicText));
        OptionsBeha settings = Obj("Opzioni", canvas, typeof(OptionsBeha)).GetComponent<OptionsBeha>();
        settings.posBott = new RectTransform[0];
        GameObject preview = Obj("PannelloAnteprima", canvas, typeof(RawImage), typeof(VideoPlayer));
        preview.GetComponent<RawImage>().enabled = false;
        // Hidden, and placed at (4000, 4000), outside the 1920x1080 screen.
        preview.transform.position = new Vector3(4000, 4000, 0);

        // The desktop console (check-list requests); its connection panel lists the machines, 25 a page.
        CheckBeha console = Obj("Console", canvas, typeof(CheckBeha)).GetComponent<CheckBeha>();
        Transform consoleT = console.transform;
        Btn("Richiedi checklist", consoleT, console, "Call");
        Btn("Reset console", consoleT, console, "ResetPan");
        Btn("Accetta", consoleT, console, "Set");
        // Index 0 (start) is active; 1 (connection) and 2 (request) start inactive.
        console.gms = new[] { Obj("ConsoleInizio", consoleT), Off("ConsoleConnessione", consoleT), Off("ConsoleRichiesta", consoleT) };
        console.charging = Off("CaricamentoConsole", consoleT);
        // The two sounds go on the console object itself.
        console.suoni = Sounds(consoleT.gameObject, 2);
        Transform connection = console.gms[1].transform;
        console.scrollViewContenent = (RectTransform)Obj("ContentConsole", connection).transform;
        console.GruppiBottoni = At("GruppoConsole", console.scrollViewContenent, 900, 540);
        console.startButtonPos = At("StartConsole", console.scrollViewContenent, 900, 900);
        // Inactive, and inside the inactive connection panel.
        GameObject consolePaging = Off("PagingConsole", connection);
        Btn("<", consolePaging.transform, console, "CambioPagina", "false");
        Btn(">", consolePaging.transform, console, "CambioPagina", "true");
        console.multiPagining = new[] { consolePaging, Txt("PagineConsole", consolePaging.transform, "").gameObject };
        // This template's label is a legacy Text, while the catalogue's Bottone uses a
        // TextMeshPro. OptionsBeha gets the same template.
        console.bottone = Obj("BottoneConsole", prefabs, typeof(Image), typeof(Button));
        Txt("Text", console.bottone.transform, "");
        settings.BottonePref = console.bottone;

        // The catalogue's button prefab and the content prefabs.
        bo.bottone = Obj("Bottone", prefabs, typeof(Image), typeof(Button));
        Tmp("Text", bo.bottone.transform, "");
        // These are wired last, because each needs an object made earlier in the builder.
        gm.TH = call;
        gm.CPBO = panel;
        gm.MS = chat;
        gm.PT = pointer;
        gm.CheckListObj = bo.CheckListObj;
        gm.posPannelli = posPannelli;
        gm.prefabPannello = Obj("Pannello", prefabs, typeof(MeshRenderer), typeof(VideoPlayer), typeof(PDFDocumentRenderToTextureExample), typeof(LookAtPlayer), typeof(BoxCollider));
        gm.prefabPannello.tag = "Pannello";
        // A 1.6 by 0.9 scale gives the panel a 16:9 shape.
        gm.prefabPannello.transform.localScale = new Vector3(1.6f, 0.9f, 1);
        gm.prefabModello = Obj("Modello", prefabs, typeof(MeshRenderer), typeof(BoxCollider));
        gm.prefabModello.tag = "MODEL";
        gm.prefabLinea = Obj("Linea", prefabs, typeof(LineRenderer), typeof(DrawerDatiRicevuti), typeof(AutoDestruct));
        AutoDestruct vanish = gm.prefabLinea.GetComponent<AutoDestruct>();
        // Each line clone gets d true and timer 5 through its own copied AutoDestruct.
        vanish.d = true;
        vanish.timer = 5;
    }

    // A participant's name in the control panel: the name (root TextMeshPro), child 0 the options (toggle, then mute,
    // video, out, rotate and the focus button), child "NomeP" the role.
    static GameObject NamePrefab(Transform prefabs)
    {
        // The root TextMeshPro holds the participant's name. Opzioni becomes child 0, and NomeP
        // child 1.
        GameObject name = Obj("NomePersona", prefabs, typeof(TextMeshProUGUI));
        GameObject optionsObject = Obj("Opzioni", name.transform, typeof(Image), typeof(Button), typeof(OpzioniCPBO));
        OpzioniCPBO options = optionsObject.GetComponent<OpzioniCPBO>();
        // The options button calls OpzioniBottoni on its own OpzioniCPBO.
        OnClick(optionsObject, options, "OpzioniBottoni");
        var buttons = new List<GameObject>();
        foreach (var (text, method) in new[] { ("Muto", "Mute"), ("Video", "Video"), ("Esci", "Out"), ("Ruota video", "Rotate") })
        {
            // The four action buttons start inactive, in the order mute, video, out, rotate.
            GameObject button = Btn(text, optionsObject.transform, options, method).gameObject;
            button.SetActive(false);
            buttons.Add(button);
        }
        options.pulsanti = buttons.ToArray();
        // The focus button stays active; only its Image is kept.
        options.pulsantiFocus = Btn("Focus utente", optionsObject.transform, options, "SetCenterRoule").GetComponent<Image>();
        options.tutteImmagini = Sprites("Opzioni", 8);
        options.nomeManutentore = Tmp("NomeP", name.transform, "");
        return name;
    }

    // ---------------------------------------------------------------- asset samples
    static void Samples()
    {
        MainCamera();
        Transform canvas = Obj("Canvas", null, typeof(Canvas)).transform;

        RawImage image = Add<RawImage>("ImmagineAperta", canvas);
        // Each sample's button has no PersistentCall; the sample gets its output after it is
        // added.
        Sample<CanvasSampleOpenFileImage>("Apri immagine", canvas).output = image;
        Sample<CanvasSampleOpenFileText>("Apri testo", canvas).output = Txt("TestoAperto", canvas, "");
        Sample<CanvasSampleOpenFileTextMultiple>("Apri testi", canvas).output = Txt("TestiAperti", canvas, "");
        Text saved = Txt("Salvataggio", canvas, "");
        // Both save samples write to the same Salvataggio text.
        Sample<CanvasSampleSaveFileImage>("Salva immagine", canvas).output = saved;
        Sample<CanvasSampleSaveFileText>("Salva testo", canvas).output = saved;

        Obj("PaginaPDF", null, typeof(MeshRenderer), typeof(PDFDocumentRenderToTextureExample));
        GameObject notice = Obj("Avviso", canvas, typeof(Text));
        notice.GetComponent<Text>().text = "Dati:";
        ShowPersistentData show = notice.AddComponent<ShowPersistentData>();
        // m_Notice is non-public, so it is reached through reflection and set to the notice's own
        // Text.
        typeof(ShowPersistentData).GetField("m_Notice", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(show, notice.GetComponent<Text>());

        // These samples are scene roots with nothing to wire.
        Obj("Orario", null, typeof(DisplayTime));
        Obj("Microfoni", null, typeof(MicDevices));
        Obj("Cubo", null, typeof(MeshRenderer), typeof(RotateCube));
        Obj("FTP", null, typeof(FTP_Uploader));
    }

    // A file-browser sample on its button (it adds its own click listener).
    static T Sample<T>(string text, Transform parent) where T : Component
    {
        // No target, so no PersistentCall is added.
        Button button = Btn(text, parent, null);
        return button.gameObject.AddComponent<T>();
    }

    // ---------------------------------------------------------------- helpers
    static GameObject MainCamera()
    {
        // The MainCamera tag is what Camera.main finds; the camera starts at z -10.
        GameObject camera = Obj("Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    // An object under parent (a scene root when null) with the given components.
    static GameObject Obj(string name, Transform parent, params Type[] components) => Create(name, parent, true, components);

    // The same, inactive from the start: its Awake/OnEnable wait for its activation.
    static GameObject Off(string name, Transform parent, params Type[] components) => Create(name, parent, false, components);

    /// <summary>
    /// Deactivation comes before the components are added, so an Off object's Awake/OnEnable wait
    /// for its activation. Parenting also comes first, so an active component's Awake already sees
    /// its parent. SetParent with false keeps local values.
    /// </summary>
    static GameObject Create(string name, Transform parent, bool active, Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// Only T is added, so GetComponent&lt;T&gt; returns that one component.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    // A UI position (an anchor object).
    static RectTransform At(string name, Transform parent, float x, float y)
    {
        // The world position is set after parenting.
        Transform t = Obj(name, parent).transform;
        t.position = new Vector3(x, y, 0);
        return (RectTransform)t;
    }

    static Text Txt(string name, Transform parent, string text)
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    static TextMeshProUGUI Tmp(string name, Transform parent, string text)
    {
        // The same as Txt, but with a TextMeshProUGUI.
        TextMeshProUGUI t = Add<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    static Dropdown Choice(string name, Transform parent, params string[] options)
    {
        Dropdown dropdown = Add<Dropdown>(name, parent);
        // Options keep their order, so each one's index is its position in the arguments.
        dropdown.AddOptions(new List<string>(options));
        return dropdown;
    }

    // A button named and labelled by its text (Image + Button, a TextMeshPro child) with the inspector's On Click
    // call target.method(argument), if a target is given.
    static Button Btn(string text, Transform parent, Object target = null, string method = null, string argument = null)
    {
        // Named after its own text, so FindButton matches either by name or by its TextMeshPro
        // child "Text".
        GameObject go = Obj(text, parent, typeof(Image), typeof(Button));
        Tmp("Text", go.transform, text);
        // Buttons without a target (module buttons, samples, VR, Ruota) get no PersistentCall
        // here.
        if (target != null) OnClick(go, target, method, argument);
        return go.GetComponent<Button>();
    }

    static void OnClick(GameObject button, Object target, string method, string argument = null)
    {
        // PersistentCall's Awake adds the listener. It reads target, method and argument only when
        // clicked, so setting them after AddComponent is in time. Under an inactive parent, the
        // listener waits for activation.
        PersistentCall call = button.AddComponent<PersistentCall>();
        call.target = target;
        call.method = method;
        call.argument = argument;
    }

    static Sprite Spr(string name)
    {
        // A blank 8x8 texture whose rect covers the whole texture, with the pivot at its corner.
        Sprite sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        // Names get the index appended: Sprites("Opzioni", 8) gives Opzioni0 to Opzioni7.
        for (int i = 0; i < count; i++) sprites[i] = Spr(name + i);
        return sprites;
    }

    static AudioSource[] Sounds(GameObject go, int count)
    {
        var sources = new AudioSource[count];
        // Every source goes on the same object; the array keeps their order.
        for (int i = 0; i < count; i++) sources[i] = go.AddComponent<AudioSource>();
        return sources;
    }
}
