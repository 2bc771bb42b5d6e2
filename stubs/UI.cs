// Stand-in for the game engine's UI (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events) and TextMeshPro (TMPro): the elements hold their state for the text screen,
// and the host presses buttons.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine {
  public class CanvasGroup : Behaviour {
    public float alpha = 1;
  }
}

namespace UnityEngine.Events {
  public delegate void UnityAction();

  public class UnityEvent {
    private readonly List<UnityAction> _listeners = new List<UnityAction>();
    public void AddListener(UnityAction call) => _listeners.Add(call);
    public void Invoke() => _listeners.ForEach(l => l());
  }
}

namespace UnityEngine.UI {
  public class Image : MonoBehaviour { }

  public class Button : MonoBehaviour {
    public bool interactable = true;
    public UnityEvent onClick = new UnityEvent();
  }

  public class Slider : MonoBehaviour {
    private float _value;
    public float minValue;
    public float maxValue = 1;
    public float value { get => _value; set => _value = Math.Clamp(value, minValue, maxValue); }
  }
}

namespace UnityEngine.EventSystems {
  public class EventSystem {
    /// <summary>
    /// Always one fixed instance in this stub, whereas in Unity it is null until an EventSystem
    /// component in the scene is enabled.
    /// </summary>
    public static EventSystem current { get; } = new EventSystem();
    public GameObject currentSelectedGameObject { get; internal set; }
  }

  public class PointerEventData {
    public Vector2 position;
  }

  public interface IBeginDragHandler {
    void OnBeginDrag(PointerEventData eventData);
  }

  public interface IDragHandler {
    void OnDrag(PointerEventData eventData);
  }

  public interface IEndDragHandler {
    void OnEndDrag(PointerEventData eventData);
  }
}

namespace TMPro {
  public class TextMeshProUGUI : UnityEngine.MonoBehaviour {
    public string text = "";
    public UnityEngine.RectTransform rectTransform => (UnityEngine.RectTransform)transform;
  }
}
