/*
 * Runs the plug-in in a GameHost from a script of one command a line: Main picks headless mode and
 * the script source, strips remarks and hands each line's words to Run, which dispatches on the
 * first word. A bad number, an unknown name or a missing word skips only that line with a message.
 * At the end Main unloads the plug-in, waits one frame and prints the final show.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace PlantBiomeHeeler.Example;

/// <summary>
/// Starts the plug-in in the game stand-in and runs commands, one a line, from the named file or
/// standard input, printing what the player would see. A `-nographics` argument starts it headless,
/// as a dedicated server.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // The flag may sit anywhere among the arguments; the first argument other than it names
        // the script, later ones are ignored, and with none standard input is read.
        bool headless = args.Contains("-nographics");
        string commandFile = args.FirstOrDefault(arg => arg != "-nographics");
        TextReader commands = commandFile == null ? Console.In : File.OpenText(commandFile);

        using var host = new GameHost(Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config"), headless);
        string line;
        while ((line = commands.ReadLine()) != null)
        {
            // Text after a '#' is a remark, so 'wait 1 # settle' runs as 'wait 1' and a line
            // holding only a remark is skipped.
            string command = line.Split('#')[0].Trim();
            if (command.Length == 0)
            {
                continue;
            }

            Console.WriteLine($"> {command}");
            // FormatException comes from number words, ArgumentException from unknown biome or key
            // names and IndexOutOfRangeException from missing words; any other exception ends the
            // run.
            try
            {
                Run(host, command.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception exception) when (exception is FormatException or ArgumentException or IndexOutOfRangeException)
            {
                Console.WriteLine($"skipped: {exception.Message}");
            }
        }

        Console.WriteLine("> (the game closes)");
        host.UnloadPlugin();
        // One more frame, so that the closing show holds what is drawn once the plug-in is gone.
        host.Wait(GameHost.FrameSeconds);
        Console.Write(host.Show());
        return 0;
    }

    private static void Run(GameHost host, string[] words)
    {
        // Invariant culture makes '0.5' parse the same on every system locale.
        float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);

        switch (words[0])
        {
            case "biome":
                host.PaintBiome(Enum.Parse<Heightmap.Biome>(words[1], true), Number(2), Number(3), Number(4), Number(5));
                break;
            case "height":
                host.SetGroundHeight(Number(1), Number(2), Number(3), Number(4), Number(5));
                break;
            case "player":
                host.MovePlayer(Number(1), Number(2));
                break;
            // A bare 'ghost' throws in this guard and is skipped; any second word other than 'off'
            // must be a number.
            case "ghost" when words[1] == "off":
                host.HideGhost();
                break;
            case "ghost":
                host.ShowGhost(Number(1), Number(2));
                break;
            case "look":
                host.Look(new Vector3(Number(1), Number(2), Number(3)), new Vector3(Number(4), Number(5), Number(6)));
                break;
            case "key":
                host.PressKey(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "wait":
                host.Wait(Number(1));
                break;
            // With any other word count, 'set' falls to the default branch and is reported as an
            // unknown command.
            case "set" when words.Length == 4:
                Console.WriteLine(host.SetConfigValue(words[1], words[2], words[3]) ? "set" : "skipped: no such setting");
                break;
            case "show":
                Console.Write(host.Show());
                break;
            default:
                Console.WriteLine($"skipped: unknown command '{words[0]}'");
                break;
        }
    }
}
