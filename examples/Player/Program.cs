// The host's part: starts the game at SplashScene with PlayerPrefs kept in a file (so that a second
// run is the same device), then takes one command a line from standard input:
//   wait S · tap · press NAME · click PATH · gui X Y · scene NAME · show
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Engine.SceneBuilder = Scenes.Build;
        Engine.Start("SplashScene", args.Length > 0 ? args[0] : "player.prefs");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2);
            if (words[0].Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            var arg = words.Length > 1 ? words[1] : "";
            GameObject target = null;
            switch (words[0])
            {
                case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); continue;
                case "show": Console.Write(Engine.Show()); continue;
                case "tap": Engine.Tap(); break;
                case "scene": Application.LoadLevel(arg); break;
                case "gui":
                    var xy = arg.Split(' ');
                    Engine.Click(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                    break;
                case "press":
                case "click":
                    target = GameObject.Find(arg);
                    if (target == null) { Console.WriteLine("no active object " + arg); continue; }
                    if (words[0] == "press") Engine.Touch(target);
                    else if (target.GetComponent<Button>() == null) { Console.WriteLine(arg + " is no UI button"); continue; }
                    else target.GetComponent<Button>().onClick.Invoke();
                    break;
                default: Console.WriteLine("commands: wait S, tap, press NAME, click PATH, gui X Y, scene NAME, show"); continue;
            }
            Engine.Run(Engine.FrameSeconds);
        }
    }
}
