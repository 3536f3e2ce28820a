// The start: does the host's part. Registers the scenes, runs the commands of the files named after the scene's
// number (start.sh: the PlayerPrefs of a licensed install), loads the scene asked (first argument, else 0 = home)
// once, then reads typed commands from stdin, one a line (see Commands), running the frames after each until the
// scene is idle.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

public static class Program
{
    public static void Main(string[] args)
    {
        // An Italian device's locale, as the program's users have (a pointer's size goes out as 0,5).
        CultureInfo italian = CultureInfo.GetCultureInfo("it-IT");
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = italian;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = italian;

        Scenes.Register();
        foreach (string command in args.Skip(1).SelectMany(File.ReadLines)) Commands.Run(command);
        Commands.Execute("scene " + (args.Length > 0 ? args[0] : "0"));

        string line;
        while (!Commands.Finished && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            Commands.Execute(line);
        }
    }
}
