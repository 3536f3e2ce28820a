// The typed commands of the start, one a line: what the user does in the scenes (and what the remote users do).
// Tests drive the same commands. Run does the command alone; Execute also runs the frames that follow it.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using SFB;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VideoCallService;
using Object = UnityEngine.Object;

public static class Commands
{
    // True after `quit`.
    public static bool Finished { get; private set; }

    // A command, then frames until the scene is idle, and one more so that components made in the last frame start
    // before the next command.
    public static void Execute(string line)
    {
        Run(line);
        EngineHost.RunUntilIdle();
        EngineHost.Step();
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string Rest(int from) => string.Join(" ", words.Skip(from));
        try
        {
            switch (words[0])
            {
                case "scene":
                    if (int.TryParse(words[1], out int index)) SceneManager.LoadScene(index);
                    else SceneManager.LoadScene(Rest(1));
                    break;
                case "pref": PlayerPrefs.SetString(words[1], Rest(2)); break;
                case "prefint": PlayerPrefs.SetInt(words[1], int.Parse(words[2])); break;
                case "call": Call(words[1], words.Skip(2).ToArray()); break;
                case "click": Click(Rest(1)); break;
                case "type": TypeInto(words[1], Rest(2)); break;
                case "hover": EventSystem.Enter(Target(Rest(1))); break;
                case "leave": EventSystem.Exit(Target(Rest(1))); break;
                case "mouse": Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0); break;
                case "press": Input.SetMouseButton(0, true); break;
                case "release": Input.SetMouseButton(0, false); break;
                case "file": StandaloneFileBrowser.Queue(words.Skip(1).ToArray()); break;
                case "join": VideoCall.RemoteJoin(words[1]); break;
                case "leave-call": VideoCall.RemoteLeave(words[1]); break;
                case "send": VideoCall.RemoteSend(words[1], Rest(2)); break;
                case "wait": EngineHost.RunSeconds(Number(words[1])); break;
                case "timescale": Time.timeScale = Number(words[1]); break;
                case "show": Show(); break;
                case "quit":
                    EngineHost.Quit();
                    Finished = true;
                    break;
                default: Console.WriteLine("[cmd] unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("[cmd] cannot run '" + line + "': " + e.Message);
        }
        catch (Exception e) // thrown by a handler the command reached (a pointer handler, an event of the call): logged as Unity does
        {
            Debug.LogException(e);
        }
    }

    // call Type.Method args: the first live component of that type (active ones first), as a UI button calls it.
    static void Call(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot);
        Component component = EngineHost.AllObjects.OrderBy(go => !go.activeInHierarchy)
            .SelectMany(go => go.GetComponents<Component>())
            .FirstOrDefault(c => c.GetType().Name == typeName || c.GetType().FullName == typeName);
        if (component == null)
        {
            Console.WriteLine("[cmd] no " + typeName + " in the scene");
            return;
        }
        object result = Invoke(component, target.Substring(dot + 1), args);
        if (result != null && !(result is IEnumerator)) Console.WriteLine("[cmd] " + target + " = " + result);
    }

    // Calls target's public method with the words converted to its parameter types (see Fits); an IEnumerator it
    // returns runs as a coroutine of target. Exceptions are logged as Unity does.
    public static object Invoke(Object target, string method, string[] args)
    {
        MethodInfo info = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(m => m.Name == method && Fits(m.GetParameters(), args.Length))
            .OrderBy(m => m.GetParameters().Length == args.Length ? 0 : 1)
            .FirstOrDefault();
        if (info == null)
        {
            Console.WriteLine("[cmd] no method " + target.GetType().Name + "." + method + " taking " + args.Length + " arguments");
            return null;
        }
        ParameterInfo[] parameters = info.GetParameters();
        var values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
            values[i] = Convert(i == parameters.Length - 1 ? string.Join(" ", args.Skip(i)) : args[i], parameters[i].ParameterType);
        try
        {
            object result = info.Invoke(target, values);
            if (result is IEnumerator routine && target is MonoBehaviour behaviour) behaviour.StartCoroutine(routine);
            return result;
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException ?? e);
            return null;
        }
    }

    // As many words as parameters; or more, the last parameter taking the rest; or none for a last string (empty).
    static bool Fits(ParameterInfo[] parameters, int words) =>
        parameters.Length == words || parameters.Length > 0 && parameters.Length < words
        || parameters.Length == words + 1 && parameters[words].ParameterType == typeof(string);

    static object Convert(string text, Type type)
    {
        if (type == typeof(string)) return text;
        if (type == typeof(float)) return Number(text);
        if (type == typeof(GameObject)) return Find(text);
        if (typeof(Component).IsAssignableFrom(type)) return Find(text)?.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
        if (type.IsEnum) return Enum.Parse(type, text, true);
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    // Typed with a dot or a comma.
    static float Number(string text) => float.Parse(text.Replace(',', '.'), CultureInfo.InvariantCulture);

    // An object by name: an active one first, else an inactive one.
    static GameObject Find(string name) =>
        GameObject.Find(name) ?? EngineHost.AllObjects.FirstOrDefault(go => go.name == name);

    // What a button shows: its own or a direct child's TextMeshPro or Text (without the CMS names' line break).
    static string Label(GameObject go) => Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject)
        .Where(child => child.activeSelf).Prepend(go).Select(OwnText).FirstOrDefault(text => text != null)?.Trim();

    static string OwnText(GameObject go) => go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>()?.text;

    // A button by its name or text, else by a path of object names ("PagingConsole/>").
    static GameObject FindButton(string text) => EngineHost.AllObjects
        .FirstOrDefault(go => go.activeInHierarchy && go.GetComponent<Button>() != null && (go.name == text || Label(go) == text))
        ?? (text.Contains('/') && GameObject.Find(text) is GameObject go && go.GetComponent<Button>() != null ? go : null);

    // What the pointer goes over: a button by its text or name, else any object by name.
    static GameObject Target(string text) => FindButton(text) ?? Find(text) ?? throw new ArgumentException("no object '" + text + "'");

    static void Click(string text)
    {
        GameObject go = FindButton(text);
        if (go == null) Console.WriteLine("[cmd] no active button '" + text + "'");
        else if (!go.GetComponent<Button>().interactable) Console.WriteLine("[cmd] button '" + text + "' is not interactable");
        else go.GetComponent<Button>().Click();
    }

    // Types into an input field, or sets a slider, scrollbar or dropdown (option index).
    static void TypeInto(string name, string text)
    {
        GameObject go = Find(name) ?? throw new ArgumentException("no object '" + name + "'");
        if (go.GetComponent<InputField>() is InputField field) field.text = text;
        else if (go.GetComponent<TMP_InputField>() is TMP_InputField tmpField) tmpField.text = text;
        else if (go.GetComponent<Slider>() is Slider slider) slider.value = Number(text);
        else if (go.GetComponent<Scrollbar>() is Scrollbar scrollbar) scrollbar.value = Number(text);
        else if (go.GetComponent<Dropdown>() is Dropdown dropdown) dropdown.value = int.Parse(text);
        else Console.WriteLine("[cmd] nothing to type into on " + name);
    }

    // Every active object, indented as a tree, with the texts it shows.
    static void Show()
    {
        foreach (GameObject root in EngineHost.AllObjects.Where(go => go.transform.parent == null && go.activeSelf)) Show(root.transform, "");
        foreach (string label in GUI.labels) Console.WriteLine("[gui] " + label); // what OnGUI drew this frame
    }

    static void Show(Transform t, string indent)
    {
        var line = new StringBuilder(indent + t.name);
        foreach (Component c in t.GetComponents<Component>())
        {
            string text = c switch
            {
                Text x => x.text,
                TMP_Text x => x.text,
                InputField x => x.text,
                TMP_InputField x => x.text,
                TextMesh x => x.text,
                _ => null
            };
            if (text != null) line.Append(" \"" + text.Trim().Replace("\r", "").Replace("\n", " / ") + "\"");
            if (c is Button button && !button.interactable) line.Append(" (not interactable)");
            if (c is Dropdown dropdown) line.Append(" [" + string.Join(", ", dropdown.options.Select(o => o.text.Trim())) + "] #" + dropdown.value);
            if (c is Graphic graphic && !graphic.enabled) line.Append(" (hidden)");
            Texture image = c is RawImage raw ? raw.texture : c is MeshRenderer mesh ? mesh.material.mainTexture : null;
            if (image != null) line.Append(" [image " + image.width + "x" + image.height + "]");
            if (c is UnityEngine.Video.VideoPlayer video && video.isPlaying) line.Append(" [video " + video.url + "]");
            if (c is Camera camera) line.Append(" [fov " + camera.fieldOfView + "]");
        }
        // Where a scene root stands (the 3D objects: camera, pointer, panels, lines).
        if (t.parent == null) line.Append(" at " + t.position + (t.localScale != Vector3.one ? " scale " + t.localScale : ""));
        // A button's label child is shown on the button's line.
        Transform label = t.GetComponent<Button>() != null ? t.Find("Text") : null;
        if (label != null && label.childCount == 0) line.Append(" \"" + Label(label.gameObject) + "\"");
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf && t.GetChild(i) != label) Show(t.GetChild(i), indent + "  ");
    }
}
