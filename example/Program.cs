using System;
using UnityEngine;

// Does the engine's part and no more: starts the player loop (which calls the game's start) and runs frames.
// Usage: dotnet run --project example [frames] [platform, e.g. Android; the machine's by default]
public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
        typeof(DataManager).ToString(); // loads the game's assembly, as Unity loads the scripts
        if (args.Length > 1)
            Application.platform = Enum.Parse<RuntimePlatform>(args[1]);
        EngineHost.Boot();
        EngineHost.Run(frames);
        Console.WriteLine("ran " + frames + " frames, game time " + Time.time.ToString("0.0") + " s, " + EngineHost.Exceptions.Count + " exceptions");
        return EngineHost.Exceptions.Count == 0 ? 0 : 1;
    }
}
