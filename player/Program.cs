// The start: builds the game's base scene (BaseScene) and runs frames, as the Unity player does. With a number argument it
// runs that many frames; without, it runs until the world map has opened and 30 frames more (at most 3000 frames).
// Exits 0 once the world map was reached, else 1.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 3000;
        int after = args.Length > 0 ? int.MaxValue : 30;
        BaseScene.Create();
        Console.WriteLine("Save folder: " + Application.persistentDataPath + "; game server stand-in: " + BaseScene.Server.BaseUrl);
        for (int i = 0; i < frames && after > 0; i++)
        {
            BaseScene.Step();
            if (BaseScene.ReachedWorldMap)
            {
                after--;
            }
        }
        Host.Quit();
        BaseScene.Server.Stop();
        Console.WriteLine(BaseScene.ReachedWorldMap ? "The world map was reached." : "The world map was not reached.");
        return BaseScene.ReachedWorldMap ? 0 : 1;
    }
}
