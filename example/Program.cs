// The host's start: builds the scenes, loads "menu" and reads commands from standard input until
// `quit` or the end of input. The optional argument is the PlayerPrefs file.
using System;
using System.IO;
using UnityEngine;

Host.Start(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "fishing-playerprefs.txt"));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    string shown = Host.Execute(line.Trim());
    if (shown != "")
        Console.WriteLine(shown.TrimEnd());
}
Engine.Quit();
