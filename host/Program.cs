using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does the Unity player's part. It registers the scenes, loads the first one and runs
/// the command script (a file named on the command line, or standard input).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.RegisterAll();
        EngineHost.LoadScene(Scenes.First);
        TextReader input = (0 < args.Length) ? new StreamReader(args[0]) : Console.In;
        Commands commands = new Commands(Console.Out);
        string line;
        while (!EngineHost.QuitRequested && null != (line = input.ReadLine()))
        {
            if (!commands.Execute(line))
            {
                return 1;
            }
        }
        return 0;
    }
}
