// Stand-in for the engine's UnityEngine.EventSystems: pointer event data, the pointer/drag handler interfaces, and a host input helper.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    // Stand-in API: the host delivers one touch pointer's events to the handlers of one object, as the
    // engine's input module does once its raycast has found that object. kind is "down", "drag" or "up".
    // A touch enters the object on down and exits it after up;
    // the first drag after a down begins the drag; an up ends a drag.
    // Returns the number of handler calls made.
    public static class PointerInput
    {
        static bool dragging;

        static PointerInput()
        {
            Engine.Resetting += () => { dragging = false; };
        }

        public static int Send(GameObject target, string kind, Vector2 position)
        {
            if (kind == "down")
            {
                dragging = false;
            }
            var data = new PointerEventData(null);
            data.position = position;

            int calls = 0;
            switch (kind)
            {
                case "down":
                    calls += Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
                    calls += Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
                    break;
                case "drag":
                    if (!dragging)
                    {
                        dragging = true;
                        calls += Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
                    }
                    calls += Execute<IDragHandler>(target, h => h.OnDrag(data));
                    break;
                case "up":
                    if (dragging)
                        calls += Execute<IEndDragHandler>(target, h => h.OnEndDrag(data));
                    calls += Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
                    calls += Execute<IPointerExitHandler>(target, h => h.OnPointerExit(data));
                    dragging = false;
                    break;
                default:
                    Debug.LogError("PointerInput: unknown pointer event kind " + kind);
                    break;
            }
            return calls;
        }

        // Like the engine's ExecuteEvents.Execute: every handler of that type on the object, skipping
        // behaviours that are not active and enabled.
        static int Execute<T>(GameObject target, System.Action<T> call) where T : IEventSystemHandler
        {
            int calls = 0;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled)
                    continue;
                call(handler);
                calls++;
            }
            return calls;
        }
    }
}
