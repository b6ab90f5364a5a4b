// Starts the game on the engine stand-in and feeds it the commands of a file (or of standard input).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        TextReader reader = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Host host = new Host();
        host.Start();
        string line;
        while (!Engine.QuitRequested && (line = reader.ReadLine()) != null)
        {
            Engine.Print("> " + line);
            if (!host.Run(line))
            {
                Engine.Print("[host] unknown command: " + line);
            }
        }
        return 0;
    }
}
