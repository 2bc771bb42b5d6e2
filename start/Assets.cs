// The game's resources, as the engine would load them from the project's assets: the prefabs,
// built in code, and blank placeholder art and sounds named after their paths.
using System;
using System.Linq;
using StandIn;
using UnityEngine;

public static class Assets {
  // Road tiles are 5.12 square, with a lane 3 wide down their middle.
  private const float Half = 2.56f, Lane = 1.5f;

  public static void Register() {
    Engine.Layers.AddRange(new[] { "Road", "Finish", "CameraStop", "TouchToilet", "WaterSplash" });
    foreach (var vehicle in Enum.GetNames(typeof(PoopDriverConfigs.Vehicle))) Engine.RegisterAsset("poop_sprites/" + vehicle, Sprite("poop_sprites/" + vehicle, 1));
    foreach (var path in new[] { PoopDriverConfigs.deathAnimationPath, PoopDriverConfigs.splashAnimationPath }) {
      for (int i = 0; i < 6; i++) Engine.RegisterAsset(path, Sprite(path + "_" + i, 1));
    }
    foreach (var clip in Enum.GetNames(typeof(AudioManager.SfxClip)).Concat(Enum.GetNames(typeof(AudioManager.MusicClip)))) {
      Engine.RegisterAsset("Audio/" + clip, new AudioClip { name = clip });
    }

    Engine.RegisterPrefab("prefabs/player", Player);
    Engine.RegisterPrefab("prefabs/starting_piece", () => Piece("starting_piece", Box(Lane, Half), new[] { V(-Lane, -Half), V(-Lane, 2), V(Lane, 2), V(Lane, -Half) }));
    Engine.RegisterPrefab("prefabs/road_vertical", () => Vertical("road_vertical"));
    Engine.RegisterPrefab("prefabs/road_horizontal", () => Piece("road_horizontal", Box(Half, Lane), new[] { V(-Half, Lane), V(Half, Lane) }, new[] { V(-Half, -Lane), V(Half, -Lane) }));
    // A curve's walls are arcs about the tile corner it turns round.
    Engine.RegisterPrefab("prefabs/road_down_to_left", () => Curve("road_down_to_left", -Half, Half, -90));
    Engine.RegisterPrefab("prefabs/road_down_to_right", () => Curve("road_down_to_right", Half, Half, 180));
    Engine.RegisterPrefab("prefabs/road_left_to_down", () => Curve("road_left_to_down", Half, -Half, 90));
    Engine.RegisterPrefab("prefabs/road_right_to_down", () => Curve("road_right_to_down", -Half, -Half, 0));
    Engine.RegisterPrefab("prefabs/ending_piece", EndingPiece);
    Engine.RegisterPrefab("prefabs/coin", Coin);
    Engine.RegisterPrefab("prefabs/toilet", Toilet);
  }

  public static Sprite Sprite(string name, float size) => new Sprite { name = name, size = V(size, size) };

  private static Vector2 V(float x, float y) => new Vector2(x, y);

  private static GameObject Child(GameObject parent, string name, string layer = "Default") {
    var child = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
    child.transform.parent = parent.transform;
    return child;
  }

  private static void Line(GameObject target, params Vector2[] points) {
    var edge = target.AddComponent<EdgeCollider2D>();
    edge.isTrigger = true;
    edge.points = points;
  }

  private static Vector2[] Box(float halfWidth, float halfHeight) =>
    new[] { V(-halfWidth, -halfHeight), V(halfWidth, -halfHeight), V(halfWidth, halfHeight), V(-halfWidth, halfHeight) };

  private static Vector2[] Arc(float centerX, float centerY, float radius, float fromDegrees) =>
    Enumerable.Range(0, 9).Select(i => (fromDegrees + 90 * i / 8f) * Math.PI / 180)
      .Select(a => V(centerX + radius * (float)Math.Cos(a), centerY + radius * (float)Math.Sin(a))).ToArray();

  // Walls are trigger lines on the piece, in the order SpawnCoin reads them; the lane is its polygon.
  private static GameObject Piece(string name, Vector2[] lane, params Vector2[][] walls) {
    var piece = new GameObject(name) { layer = LayerMask.NameToLayer("Road") };
    piece.AddComponent<SpriteRenderer>().sprite = Sprite("prefabs/" + name, 2 * Half);
    foreach (var wall in walls) Line(piece, wall);
    piece.AddComponent<PolygonCollider2D>().points = lane;
    return piece;
  }

  private static GameObject Vertical(string name) =>
    Piece(name, Box(Lane, Half), new[] { V(Lane, Half), V(Lane, -Half) }, new[] { V(-Lane, Half), V(-Lane, -Half) });

  private static GameObject Curve(string name, float cornerX, float cornerY, float fromDegrees) {
    Vector2[] inner = Arc(cornerX, cornerY, Half - Lane, fromDegrees), outer = Arc(cornerX, cornerY, Half + Lane, fromDegrees);
    return Piece(name, inner.Concat(outer.Reverse()).ToArray(), inner, outer);
  }

  // Open at the bottom, with the finish line across the lane and the camera stop below it.
  private static GameObject EndingPiece() {
    var piece = Vertical("ending_piece");
    Line(Child(piece, "Finish", "Finish"), V(-Lane, 1), V(Lane, 1));
    Line(Child(piece, "CameraStop", "CameraStop"), V(-Lane, -1), V(Lane, -1));
    return piece;
  }

  private static GameObject Player() {
    var player = new GameObject("player") { tag = "Player" };
    player.AddComponent<Rigidbody2D>().isKinematic = true;
    player.AddComponent<SpriteRenderer>();
    player.AddComponent<PolygonCollider2D>();
    Child(player, "AnimationRenderer").AddComponent<SpriteRenderer>().enabled = false;
    Child(player, "Bubbles").AddComponent<ParticleSystem>();
    player.AddComponent<Player>();
    return player;
  }

  private static GameObject Coin() {
    var coin = new GameObject("coin") { tag = "Coin" };
    coin.AddComponent<SpriteRenderer>().sprite = Sprite("prefabs/coin", 0.6f);
    coin.AddComponent<PolygonCollider2D>().isTrigger = true;
    coin.AddComponent<Coin>();
    return coin;
  }

  // The rim and, below it, the bowl are lines wide enough to meet a player falling from anywhere
  // across the lane.
  private static GameObject Toilet() {
    var toilet = new GameObject("toilet") { tag = "Toilet" };
    toilet.AddComponent<SpriteRenderer>().sprite = Sprite("prefabs/toilet", 4);
    Child(toilet, "AnimationRenderer").AddComponent<SpriteRenderer>().enabled = false;
    Line(Child(toilet, "Rim", "TouchToilet"), V(-4, 1.5f), V(4, 1.5f));
    Line(Child(toilet, "Bowl", "WaterSplash"), V(-4, 0), V(4, 0));
    toilet.AddComponent<Toilet>();
    return toilet;
  }
}
