// Engine stand-in: UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems as the
// game uses them. Buttons keep scene-wired (persistent) listeners, which Instantiate points
// at the copies, and runtime listeners, which it drops. GraphicRaycaster.Raycast returns
// the raycast-target graphics under a screen point, topmost (latest in the hierarchy) first.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityStandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>A listener wired in the scene: a method of a target object, by name.</summary>
        internal sealed class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
        }

        internal readonly List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>Wires a listener as the scene editor would (kept by Instantiate).</summary>
        public void AddPersistentListener(Object target, string method, object argument = null) =>
            persistent.Add(new PersistentCall { target = target, method = method, argument = argument });

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in persistent)
                copy.persistent.Add(new PersistentCall { target = remap(p.target), method = p.method, argument = p.argument });
            return copy;
        }

        protected void InvokePersistent(object dynamicArgument)
        {
            foreach (var p in persistent.ToArray())
            {
                if (!p.target) continue;
                object arg = p.argument ?? dynamicArgument;
                var m = p.target.GetType().GetMethods().FirstOrDefault(x => x.Name == p.method && x.GetParameters().Length == (arg == null ? 0 : 1))
                    ?? p.target.GetType().GetMethods().First(x => x.Name == p.method);
                m.Invoke(p.target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        /// <summary>Scene-wired listeners first, then the ones added at run time.</summary>
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var l in listeners.ToArray()) l();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        /// <summary>
        /// This stub's one-argument event has no RemoveListener, which Unity's UnityEvent&lt;T0&gt;
        /// provides, and neither event here offers RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg)
        {
            InvokePersistent(arg);
            foreach (var l in listeners.ToArray()) l(arg);
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float max = 1, current;

        /// <summary>
        /// In this stub the lower bound is fixed at 0, unlike Unity's Slider, which has a settable
        /// minValue and can round to whole numbers.
        /// </summary>
        public float maxValue { get => max; set { max = value; current = Mathf.Clamp(current, 0, max); } }

        /// <summary>Clamped to [0, maxValue].</summary>
        public float value { get => current; set => current = Mathf.Clamp(value, 0, max); }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class GraphicRaycaster : Behaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var cam = Camera.main;
            // Here no main camera means no hits, whereas Unity's GraphicRaycaster also finds
            // graphics on overlay canvases that use no camera.
            if (!cam) return;
            var world = cam.ScreenToWorldPoint(eventData.position);
            var hits = Engine.RaycastTargets(gameObject, world).Select(g => new RaycastResult { gameObject = g.gameObject });
            resultAppendList.AddRange(hits);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        static EventSystem current_;

        public static EventSystem current
        {
            get => current_ ? current_ : (current_ = Object.FindObjectOfType<EventSystem>());
            set => current_ = value;
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
