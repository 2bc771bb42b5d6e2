using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a phone of its own: a fresh engine and data folder, launched as start/ launches it.
public abstract class GameTest : IDisposable {
  private readonly string _dataPath = Directory.CreateTempSubdirectory().FullName;
  protected LoopbackPage Page;

  // A fresh process: the engine, the game's statics and the scenes and resources start/ registers.
  protected void Launch(bool online = false, int seed = 1) {
    if (online) Page ??= new LoopbackPage();
    PoopDriverConfigs.onAppLoaded = true;
    Program.Launch(online ? Page.Url : LoopbackPage.Closed(), _dataPath);
    UnityEngine.Random.InitState(seed);
  }

  protected static string Open(string scene) {
    Engine.LoadScene(scene);
    return Do("wait 0.1");
  }

  protected static string Do(string command) => Program.Command(command);

  protected static Transform Player => GameObject.FindGameObjectWithTag("Player").transform;
  protected static GameManager Manager => UnityEngine.Object.FindObjectOfType<GameManager>();
  protected static bool Printed(string text) => Engine.Printed.Any(line => line.Contains(text));

  // Holds right until the player hits a wall and the death animation has played.
  protected static string Crash() {
    Do("hold right 1.5");
    return Do("wait 0.3");
  }

  // Puts the player just above the finish line, then lets it fall into the toilet.
  protected static string Win() {
    Player.position = GameObject.Find("ending_piece(Clone)").transform.position + new Vector3(0, 2, 0);
    return Do("wait 4");
  }

  public void Dispose() {
    Page?.Dispose();
    Engine.Reset();
    Directory.Delete(_dataPath, true);
  }
}

// A page served on loopback for the internet check; it counts the requests.
public sealed class LoopbackPage : IDisposable {
  private readonly HttpListener _listener = new HttpListener();
  public readonly string Url = $"http://127.0.0.1:{FreePort()}/";
  public int Requests, Status = 200;

  public LoopbackPage() {
    _listener.Prefixes.Add(Url);
    _listener.Start();
    Task.Run(async () => {
      while (true) {
        var context = await _listener.GetContextAsync();
        Requests++;
        context.Response.StatusCode = Status;
        context.Response.Close();
      }
    });
  }

  // A loopback address that nothing listens on.
  public static string Closed() => $"http://127.0.0.1:{FreePort()}/";

  private static int FreePort() {
    var probe = new TcpListener(IPAddress.Loopback, 0);
    probe.Start();
    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
    probe.Stop();
    return port;
  }

  public void Dispose() => _listener.Close();
}
