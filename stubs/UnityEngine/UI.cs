// Stand-in for the Unity engine's UI, event system and UnityEvent (plain, for running the game's scripts outside Unity).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem active;

        public static EventSystem current
        {
            // With no EventSystem, this stub makes one on first use, while Unity's current gives
            // null then.
            get { return (object)active != null ? active : (active = new EventSystem()); }
            set { active = value; }
        }

        void Awake()
        {
            active = this;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            // Always false in this stub, whatever the pointer does. Unity reports whether the
            // pointer is over a UI object.
            return false;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem = null)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;

        public PointerEventData(EventSystem eventSystem = null) : base(eventSystem)
        {
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();

        public VertexHelper(List<UIVertex> triangles)
        {
            vertices.AddRange(triangles);
        }

        public void Clear() { vertices.Clear(); }
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(vertices); }
        public void AddUIVertexTriangleStream(List<UIVertex> verts) { vertices.AddRange(verts); }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);

        public bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance = new Vector2(1f, -1f);

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            var all = new List<UIVertex>();
            foreach (UIVertex v in verts)
            {
                UIVertex s = v;
                s.position = v.position + new Vector3(effectDistance.x, effectDistance.y, 0f);
                s.color = effectColor;
                all.Add(s);
            }
            all.AddRange(verts);
            vh.Clear();
            vh.AddUIVertexTriangleStream(all);
        }
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public int fillOrigin;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic, IScreenText
    {
        public string text = "";
        public string ScreenText { get { return text; } }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IScreenText
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public string ScreenText { get { return interactable ? "[button]" : null; } }
    }

    public class Toggle : Selectable, IScreenText
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }

        public string ScreenText { get { return on ? "[toggle on]" : "[toggle off]"; } }
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        float current;

        public float value
        {
            get { return current; }
            // The value is clamped, but this stub has no onValueChanged and no whole-number
            // rounding, while Unity's Slider raises its event when the value changes.
            set { current = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class InputField : Selectable, IScreenText
    {
        public class SubmitEvent : UnityEvent<string> { }

        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
        public string ScreenText { get { return text; } }
    }

    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 position;

        public Vector2 normalizedPosition
        {
            get { return position; }
            set
            {
                position = value;
                onValueChanged.Invoke(position);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return position.x; }
            set { normalizedPosition = new Vector2(value, position.y); }
        }
    }

    public class AspectRatioFitter : MonoBehaviour
    {
        public float aspectRatio = 1f;
    }
}
