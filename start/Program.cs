// The engine's own part for the game: it registers the scenes and resources, passes typed commands
// on as a player's input and prints the screen as text after each.
using System;
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;

public static class Program {
  public static void Main(string[] args) {
    int urlIndex = Array.IndexOf(args, "--internet-check-url");
    Launch(urlIndex >= 0 && urlIndex + 1 < args.Length ? args[urlIndex + 1] : "http://127.0.0.1:8000/");
    Engine.LoadScene("home");
    Console.Write(Engine.Screen());
    while (!Engine.HasQuit) {
      Console.Write(Command(Console.ReadLine() ?? "quit"));
    }
  }

  // A fresh engine with the project's scenes and resources; progress stays in dataPath.
  public static void Launch(string internetCheckUrl, string dataPath = null) {
    Engine.Reset(dataPath);
    PoopDriverConfigs.internetCheckUrl = internetCheckUrl;
    Assets.Register();
    Scenes.Register();
  }

  // Runs one typed command and returns the screen; an unknown command, or a button that is not
  // there, returns one line saying so and changes nothing.
  public static string Command(string line) {
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float seconds = float.TryParse(words.LastOrDefault(), NumberStyles.Float, CultureInfo.InvariantCulture, out var s) && s >= 0 ? s : -1;
    switch (words.FirstOrDefault()) {
      case "click" when words.Length == 2:
        if (!Engine.Click(words[1])) return $"no button {words[1]}\n";
        Engine.Step();
        break;
      case "hold" when words.Length == 3 && (words[1] == "left" || words[1] == "right") && seconds >= 0:
        Engine.SetMouse(true, Screen.width * (words[1] == "left" ? 0.25f : 0.75f), Screen.height * 0.5f);
        Engine.Run(seconds);
        Engine.SetMouse(false, 0, 0);
        break;
      case "wait" when words.Length == 2 && seconds >= 0:
        Engine.Run(seconds);
        break;
      case "quit" when words.Length == 1:
        Application.Quit();
        return "quit\n";
      default:
        return $"unknown command: {line}\n";
    }
    return Engine.Screen();
  }
}
