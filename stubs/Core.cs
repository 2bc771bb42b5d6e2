// Stand-in for the game engine's core (UnityEngine): objects, components, transforms, coroutine
// yields and attributes. StandIn.Engine runs their life cycle frame by frame, with no window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine {
  public class Object {
    private static int _lastId;
    internal readonly int _id = ++_lastId;
    internal bool _destroyed;
    private string _name;
    public virtual string name { get => _name; set => _name = value; }

    // A destroyed object compares equal to null, as in the engine.
    public static bool operator ==(Object a, Object b) {
      bool aNull = a is null || a._destroyed, bNull = b is null || b._destroyed;
      return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => _id;

    public static void Destroy(Object obj) => Engine.Destroy(obj);
    public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Instantiate((GameObject)(Object)original);
    public static T FindObjectOfType<T>() where T : Object =>
      Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).FirstOrDefault();
    public static void DontDestroyOnLoad(Object target) =>
      Engine.Root(target as GameObject ?? ((Component)target).gameObject)._keep = true;
  }

  public sealed class GameObject : Object {
    internal readonly List<Component> _components = new List<Component>();
    internal readonly Func<GameObject> _prefab;
    internal bool _activeSelf = true, _keep;
    public int layer;
    public string tag = "Untagged";
    public Transform transform { get; }

    public GameObject() : this("New Game Object") { }

    public GameObject(string name, params Type[] components) {
      this.name = name;
      transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
      Attach(transform);
      Engine.Objects.Add(this);
      foreach (var type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
    }

    // A prefab: an asset that Instantiate builds afresh; it is not in the scene.
    internal GameObject(string name, Func<GameObject> build) {
      this.name = name;
      _prefab = build;
    }

    public GameObject gameObject => this;
    public bool activeInHierarchy => !_destroyed && _activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) {
      if (_activeSelf == value) return;
      _activeSelf = value;
      Engine.Refresh(this);
    }

    private void Attach(Component component) {
      component.gameObject = this;
      _components.Add(component);
      component.OnAttached();
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type) {
      var component = (Component)Activator.CreateInstance(type);
      Attach(component);
      if (component is MonoBehaviour behaviour) Engine.Added(behaviour);
      return component;
    }

    public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => _components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() =>
      Engine.Tree(this).Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();
    public bool CompareTag(string value) => tag == value;

    public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    internal virtual void OnAttached() { }
  }

  public class Behaviour : Component {
    private bool _enabled = true;
    public bool enabled {
      get => _enabled;
      set {
        if (_enabled == value) return;
        _enabled = value;
        Engine.Refresh(gameObject);
      }
    }
  }

  public class MonoBehaviour : Behaviour {
    internal bool _awoken, _started, _live;
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(routine);
  }

  public class Transform : Component {
    internal readonly List<Transform> _children = new List<Transform>();
    private Transform _parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    // Setting the parent keeps the world position and rotation.
    public Transform parent {
      get => _parent;
      set {
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        _parent?._children.Remove(this);
        _parent = value;
        value?._children.Add(this);
        position = worldPosition;
        rotation = worldRotation;
        Engine.Refresh(gameObject);
      }
    }

    public Vector3 position {
      get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
      set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
    }

    public Quaternion rotation {
      get => _parent is null ? localRotation : _parent.rotation * localRotation;
      set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }

    internal Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
    internal Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

    private Vector3 InverseTransformPoint(Vector3 point) {
      Vector3 local = Quaternion.Inverse(rotation) * (point - position), scale = lossyScale;
      return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
    }

    private static float Divide(float a, float b) => b == 0 ? 0 : a / b;

    public void Translate(Vector3 translation) => position += rotation * translation;
    public int childCount => _children.Count;
    public Transform GetChild(int index) => _children[index];
    public int GetSiblingIndex() => _parent is null ? 0 : _parent._children.IndexOf(this);

    // Finds a child by name, or by a path of names, inactive ones included.
    public Transform Find(string path) {
      Transform found = this;
      foreach (var part in path.Split('/')) {
        found = found._children.FirstOrDefault(c => c.name == part);
        if (found is null) return null;
      }
      return found;
    }
  }

  public class RectTransform : Transform {
    public Vector2 sizeDelta;
  }

  public class YieldInstruction { }

  public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object waitFor;
    internal double resumeAt;
    internal int frame;
    internal bool stopped;
  }

  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  public sealed class WaitForFixedUpdate : YieldInstruction { }
  public sealed class WaitForEndOfFrame : YieldInstruction { }
  public class AsyncOperation : YieldInstruction { }

  [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
  [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
  [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
}
