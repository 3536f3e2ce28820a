/*
 * Runs the home scene (scene 0) and checks the licence check, the news, the customer logo, the
 * module buttons, the intervention list and the report sent after a session. Tests set state with
 * Licensed() or pref commands, drive scenes and clicks through Run, and match the CMS request
 * lines in Out with regular expressions, where \d+ stands for the token that varies from run to
 * run. The report test covers the whole path: pick an intervention, start the timer, end the
 * session, fill the report and save. It then checks the URL encoding of the saved fields and the
 * status update.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The home scene (licence, news, logo, modules, interventions, report), on the CMS stand-in's data.
public class HomeTests : AppTest
{
    public HomeTests(Servers servers) : base(servers) { }

    [Fact]
    public void LicenceRefused()
    {
        // A Free login is expected to be refused with Licenza non valida and to store no NOME_CL
        // preference.
        Run("scene 0", "click Licenza Free");
        Assert.Equal("Licenza non valida", Obj("Errore").GetComponent<Text>().text);
        Assert.False(PlayerPrefs.HasKey("NOME_CL"));
        Assert.Matches(@"\[cms\] GET /era/check_licenze\.php\?token=\d+&cliente=Free&password=032020&utente=UtenteFree", Out);
    }

    [Fact]
    public void NewsRefused()
    {
        // The request asks for news with notizie=1. The news text is expected to stay empty and
        // the second entry of Notizie.ogg to stay inactive.
        Licensed();
        Run("scene 0");
        Assert.Matches(@"\[cms\] GET /era/check_licenze\.php\?token=\d+&cliente=pelreto&password=&licenza=MAC42&notizie=1", Out);
        Assert.Equal("", Obj("TestoNotizie").GetComponent<Text>().text);
        Assert.False(Find<Notizie>().ogg[1].activeSelf);
    }

    [Fact]
    public void Logo()
    {
        Licensed();
        Run("scene 0");
        Assert.Contains("[cms] GET /loghi/pelr.png", Out);
        Assert.Equal(16, Obj("LogoCliente").GetComponent<Image>().sprite.texture.width); // pelr.png, not a default sprite
        Assert.Equal("LogoApp", Obj("LogoApp").GetComponent<Image>().sprite.name);
        // With another NOME_CL, the default LogoPredefinito sprite is expected instead of a
        // downloaded logo.
        Run("pref NOME_CL Oleificio", "scene 0");
        Assert.Equal("LogoPredefinito", Obj("LogoCliente").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void Modules()
    {
        Licensed();
        Run("scene 0");
        Assert.False(ButtonOf("Manutenzione").interactable);
        Assert.False(ButtonOf("Formazione").interactable);
        Assert.True(ButtonOf("Assistenza").interactable);
        Assert.True(ButtonOf("Catalogo").interactable);
        Assert.Null(Obj("ControlloModuli"));
        // Moduli stores each module as a name-flag pair ended by ':'. A flag of 1 goes with an
        // interactable button and 0 with a disabled one, as the four asserts above show.
        Assert.Equal("Assistenza-1:Catalogo-1:Manutenzione-0:Formazione-0:", PlayerPrefs.GetString("Moduli"));
    }

    [Fact]
    public void Interventions()
    {
        Licensed();
        Run("scene 0", "wait 1"); // the rows are built one a frame
        Assert.Equal(new[] { "101", "102", "103", "104", "105" }, Obj("id").GetComponent<Dropdown>().options.Select(o => o.text));
        Assert.Equal(6, Obj("RigaFiltri").transform.childCount);
        Assert.Contains("Oleificio Bianchi", Obj("Client").GetComponent<Dropdown>().options.Select(o => o.text));
        Assert.DoesNotContain("Frantoio Verdi", Obj("Client").GetComponent<Dropdown>().options.Select(o => o.text)); // another company's
        // One row per intervention is expected, five in all, matching ids 101–105 in the id
        // filter.
        Assert.Equal(5, Obj("ElencoInterventi").transform.childCount);
        Run("click 103");
        Assert.Matches(@"\[cms\] GET /interventi\.php\?token=\d+&id_intervention=103&in_management=InGestione&cod_azienda=pelreto&agg=1", Out);
        // Clicking a row is expected to request interventi.php with in_management=InGestione,
        // store the id in ID_INTERVENTO and open the session scene, where BackOfficeUI is found.
        Assert.Equal(103, PlayerPrefs.GetInt("ID_INTERVENTO"));
        Assert.NotNull(Find<BackOfficeUI>());
    }

    [Fact]
    public void ReportOfTheInterventionTaken()
    {
        Licensed();
        Run("scene 0", "wait 1", "click 105", "call BackOfficeUI.TimerStart", "wait 1", "call BackOfficeUI.EndSession", "wait 1");
        string report = Shown();
        Assert.Contains("Testo \"+39 0521 111222\"", report);
        Assert.Contains("Lista [Risolto, Da ricontrollare, Non risolto, ] #0", report);
        Run("click openAll", "click PS210", "type Lista 2", "type Note tutto ok & pulito", "type Stato 1");
        // Out's length before Salva marks where the save's output starts, so only that part is
        // checked.
        int from = Out.Length;
        Run("click Salva", "wait 0.5");
        string saved = Out.Substring(from);
        Assert.Matches(@"\[cms\] GET /cms/ins_rapportini\.php\?token=\d+&client=Caseificio%20Rossi&customer_contact=Mario%20Rossi&", saved);
        // Spaces become %20, '+' becomes %2B and the note's '&' becomes %26, so a field cannot
        // break the query. Lista 2 is expected to send esito=Non risolto, the third option of the
        // list checked above.
        Assert.Contains("&phone=%2B39%200521%20111222&tecnic=Tecnico&matricola=PS210&guasto=0&esito=Non%20risolto&ricambi=Nessuno", saved);
        Assert.Contains("&note=tutto%20ok%20%26%20pulito&company_code=pelreto&id_client=1&id_intervention=105", saved);
        Assert.Contains("notizie=1", saved); // the home scene again
        Assert.Null(Obj("PannelloRapportino"));
        // The status changed, the intervention's urgency kept.
        Assert.Contains("&id_intervention=105&in_management=Chiuso&urgency=MoltoUrgente&cod_azienda=pelreto&agg=1", saved);
    }
}
