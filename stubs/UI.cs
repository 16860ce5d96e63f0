// Stand-in for the game engine (UnityEngine): events, UI widgets, the event system and the text
// components. Not the engine; a plain replacement so the game's scripts run here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners called in the order they were added.</summary>
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        internal UnityEventBase Copy()
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            // The copy keeps every listener, including those added with AddListener; in Unity,
            // Instantiate carries over only the listeners set up in the Inspector, not those added
            // at run time.
            copy.calls = new List<Delegate>(calls);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored here; Unity's BaseEventData keeps it and uses it
        /// for members such as selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    /// <summary>The scene's event system: the pointer is over UI when it lies in the rect of an active graphic.</summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => Engine.Running().OfType<EventSystem>().FirstOrDefault(e => e.enabled);

        public bool IsPointerOverGameObject() => IsOver(Input.mousePosition);

        public bool IsPointerOverGameObject(int pointerId) =>
            Input.touches.Any(t => t.fingerId == pointerId) && IsOver(Input.touches.First(t => t.fingerId == pointerId).position);

        private static bool IsOver(Vector2 point) =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<UI.Graphic>())
                .Any(g => g.enabled && g.raycastTarget && g.Contains(point));
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;

        internal bool Contains(Vector2 screenPoint)
        {
            Vector3 scale = rectTransform.lossyScale;
            Vector2 size = rectTransform.sizeDelta, centre = rectTransform.position;
            return Mathf.Abs(screenPoint.x - centre.x) <= Mathf.Abs(size.x * scale.x) / 2 && Mathf.Abs(screenPoint.y - centre.y) <= Mathf.Abs(size.y * scale.y) / 2;
        }
    }

    public class Image : Graphic
    {
        private float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>The value stays within minValue..maxValue; a change raises onValueChanged.</summary>
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        private float current, min, max = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get => min; set { min = value; this.value = current; } }
        public float maxValue { get => max; set { max = value; this.value = current; } }

        public float value
        {
            get => current;
            set
            {
                float clamped = Mathf.Clamp(value, min, max);
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        private bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// Empty here; Unity's AsyncOperation reports isDone and progress and raises completed, and no
    /// caller can use any of these with this stub.
    /// </summary>
    public class AsyncOperation { }

    /// <summary>Loading a scene destroys the running objects and raises sceneLoaded, on which the host builds it.</summary>
    public static class SceneManager
    {
        private static string active = "";
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName) => Engine.Defer(() =>
        {
            Unload();
            active = sceneName;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        });

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.Defer(() => { if (sceneName == active) Unload(); });
            return op;
        }

        private static void Unload()
        {
            foreach (var go in Engine.objects.Where(o => !Host.InPrefab(o)).ToArray()) Engine.DestroyNow(go);
        }

        internal static void Reset()
        {
            active = "";
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>Named by a using line only; nothing in it is called.</summary>
    public class LocalUser { }
}

namespace DG.Tweening
{
    /// <summary>Named by using lines only; nothing in it is called.</summary>
    public static class DOTween { }
}

namespace Mono.Security.Cryptography
{
    /// <summary>Named by a using static line only; nothing in it is called.</summary>
    public static class ModeWrapper { }
}
