// Stand-in for the game engine's 2D physics (UnityEngine): bodies that fall under gravity, and
// colliders whose overlaps StandIn.Engine turns into OnTriggerEnter2D messages each fixed step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class Rigidbody2D : Component {
    public bool isKinematic;
    public float gravityScale = 1;
    public Vector2 velocity;
  }

  public abstract class Collider2D : Behaviour {
    public bool isTrigger;
    public Vector2[] points;
    internal abstract bool closed { get; }

    internal List<Vector2> WorldPoints() => points.Select(p => (Vector2)transform.TransformPoint(p)).ToList();

    public Bounds bounds {
      get {
        var world = WorldPoints();
        return new Bounds {
          min = new Vector2(world.Min(p => p.x), world.Min(p => p.y)),
          max = new Vector2(world.Max(p => p.x), world.Max(p => p.y))
        };
      }
    }

    internal bool Overlaps(Collider2D other) {
      List<Vector2> a = WorldPoints(), b = other.WorldPoints();
      for (int i = 0; i + 1 < a.Count + (closed ? 1 : 0); i++) {
        for (int j = 0; j + 1 < b.Count + (other.closed ? 1 : 0); j++) {
          if (Crosses(a[i], a[(i + 1) % a.Count], b[j], b[(j + 1) % b.Count])) return true;
        }
      }
      return closed && Inside(a, b[0]) || other.closed && Inside(b, a[0]);
    }

    private static float Side(Vector2 a, Vector2 b, Vector2 p) => (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);

    private static bool Crosses(Vector2 a, Vector2 b, Vector2 c, Vector2 d) =>
      Side(a, b, c) * Side(a, b, d) <= 0 && Side(c, d, a) * Side(c, d, b) <= 0 &&
      System.Math.Max(a.x, b.x) >= System.Math.Min(c.x, d.x) && System.Math.Max(c.x, d.x) >= System.Math.Min(a.x, b.x) &&
      System.Math.Max(a.y, b.y) >= System.Math.Min(c.y, d.y) && System.Math.Max(c.y, d.y) >= System.Math.Min(a.y, b.y);

    internal static bool Inside(List<Vector2> polygon, Vector2 p) {
      bool inside = false;
      for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++) {
        if ((polygon[i].y > p.y) != (polygon[j].y > p.y) &&
            p.x < (polygon[j].x - polygon[i].x) * (p.y - polygon[i].y) / (polygon[j].y - polygon[i].y) + polygon[i].x) {
          inside = !inside;
        }
      }
      return inside;
    }
  }

  // A polyline.
  public class EdgeCollider2D : Collider2D {
    internal override bool closed => false;
    public EdgeCollider2D() { points = new[] { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) }; }
  }

  public class PolygonCollider2D : Collider2D {
    internal override bool closed => true;

    // Added to an object whose sprite is set, it takes the sprite's rectangle.
    internal override void OnAttached() {
      // With no sprite it takes a 1 by 1 square; Unity traces the sprite's physics shape rather
      // than its rectangle.
      Vector2 half = (GetComponent<SpriteRenderer>()?.sprite?.size ?? Vector2.one) * 0.5f;
      points = new[] { new Vector2(-half.x, -half.y), new Vector2(half.x, -half.y), new Vector2(half.x, half.y), new Vector2(-half.x, half.y) };
    }

    public bool OverlapPoint(Vector2 point) => Inside(WorldPoints(), point);
  }
}
