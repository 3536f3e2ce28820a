using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The servers every test talks to: the CMS stand-in in-process and Debian's pyftpdlib as the FTP server.
public sealed class Servers : IDisposable
{
    public static readonly string Root = Directory.CreateTempSubdirectory("backoffice-tests").FullName;
    public readonly int CmsPort = FreePort(), FtpPort = FreePort();
    readonly IDisposable cms;
    readonly Process ftp;

    public Servers()
    {
        Environment.SetEnvironmentVariable("FTP_ROOT", Path.Combine(Root, "ftp"));
        Directory.CreateDirectory(Path.Combine(Root, "ftp/opt/bitnami/apps/wordpress/htdocs/modelli/assistance"));
        cms = CmsServer.Server.Start(CmsPort);
        ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3",
            $"-m pyftpdlib -i 127.0.0.1 -p {FtpPort} -w -d {Root}/ftp -u FTP_USER -P FTP_PASSWORD") { RedirectStandardError = true });
        ftp.ErrorDataReceived += (_, _) => { };
        ftp.BeginErrorReadLine();
        for (int i = 0; i < 100 && !Listening(FtpPort); i++) Thread.Sleep(100);
    }

    // A port nobody listens on (until a server is started on it).
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static bool Listening(int port)
    {
        try { using var client = new TcpClient("127.0.0.1", port); return true; }
        catch (SocketException) { return false; }
    }

    public void Dispose()
    {
        cms.Dispose();
        ftp.Kill();
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<Servers> { }

// Each test starts the program afresh: the example's scenes, a clean data folder, the console captured.
[Collection("app")]
public abstract class AppTest : IDisposable
{
    protected readonly Servers servers;
    protected readonly string home;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected AppTest(Servers servers)
    {
        this.servers = servers;
        home = Directory.CreateTempSubdirectory("home").FullName;
        Environment.SetEnvironmentVariable("HOME", home);
        Directory.CreateDirectory(Path.Combine(home, "Documents"));
        Directory.CreateDirectory(Path.Combine(home, "Desktop"));
        Environment.SetEnvironmentVariable("UNITY_DATA", Path.Combine(home, "data"));
        Environment.SetEnvironmentVariable("UNITY_SCREEN", null);
        Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", "http://127.0.0.1:" + servers.CmsPort);
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("it-IT");
        Console.SetOut(output);
        Fresh();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
    }

    // Ends what the last test left: every object destroyed (the kept report too), time and input as at the start.
    static void Fresh()
    {
        EngineHost.Step(); // a scene load still pending happens first
        foreach (GameObject root in EngineHost.AllObjects.Where(go => go.transform.parent == null)) UnityEngine.Object.Destroy(root);
        Time.timeScale = 1;
        Input.mousePosition = Vector3.zero;
        Input.SetMouseButton(0, false);
        UnityEngine.EventSystems.EventSystem.current.hovered = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject = null;
        EngineHost.RunFrames(2);
    }

    protected string Out => output.ToString();

    // What the show command prints now.
    protected string Shown()
    {
        int from = output.GetStringBuilder().Length;
        Run("show");
        return Out.Substring(from);
    }

    // Frames until the condition holds (work that is not a web request, such as an FTP transfer).
    protected static void RunUntil(Func<bool> condition, double seconds = 20)
    {
        var watch = Stopwatch.StartNew();
        while (!condition() && watch.Elapsed.TotalSeconds < seconds) EngineHost.Step();
        Assert.True(condition());
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) Commands.Execute(command);
    }

    // PlayerPrefs as a licensed install has them, then the session scene.
    protected void Session()
    {
        Licensed();
        Run("scene 0", "scene 1", "wait 2"); // from the home scene, as the program starts; MeetingT lists every machine after 1.5 s
    }

    protected void Licensed()
    {
        Run("pref NOME_CL pelreto", "pref urlPortale plantportal", "pref CMS TRUE", "pref MAC_ID MAC42",
            "pref MioNome Tecnico", "pref Room R1", "pref RoomCod 7");
    }

    protected static GameObject Obj(string name) => GameObject.Find(name);

    // The active button that shows this label.
    protected static UnityEngine.UI.Button ButtonOf(string label) => EngineHost.AllObjects
        .Where(go => go.activeInHierarchy && go.GetComponent<UnityEngine.UI.Button>() != null)
        .First(go => go.GetComponentInChildren<TMPro.TMP_Text>()?.text.Trim() == label).GetComponent<UnityEngine.UI.Button>();

    // The FTP_Uploader of the scene pointed at the test's FTP server.
    protected void LocalFtp()
    {
        typeof(FTP_Uploader).GetField("url", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(Find<FTP_Uploader>(), "ftp://127.0.0.1:" + servers.FtpPort);
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public void Dispose()
    {
        Fresh();
        Console.SetOut(console);
    }
}
