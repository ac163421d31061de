// The start of the game (the Unity player's part): loads the scene, runs its first frame, then
// reads typed commands from standard input, one a line, until quit or the end of the input.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--debug")
            {
                GameScene.DebugMode = true;
            }
            else if (args[i] == "--seed" && i + 1 < args.Length)
            {
                GameScene.Seed = int.Parse(args[++i]);
            }
            else if (args[i] == "--language" && i + 1 < args.Length)
            {
                // The phone's language, which the game reads at start.
                Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i], true);
            }
        }

        GameScene.Load();
        Host.RunFrame();
        Console.WriteLine("Ready. Commands: " + GameHost.Commands);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output;
            try
            {
                output = GameHost.Execute(line);
            }
            catch (Exception e)
            {
                // As the player's console does, an exception is reported and the game goes on.
                output = "Exception: " + e;
            }
            if (output == null)
            {
                break;
            }
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
            // The end screen's quit button ends the program too.
            if (Application.HasQuit)
            {
                break;
            }
        }
        return 0;
    }
}
