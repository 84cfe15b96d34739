// Stand-in for UnityEngine.EventSystems: the current event system, pointer handlers, and pointer down/up/click delivered to a named object's handlers (there is no raycasting).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public GameObject pointerPress;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
    }

    public class Physics2DRaycaster : MonoBehaviour
    {
        public int eventMask = -1;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;

        /// <summary>The scene's event system, made when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                if (!currentSystem)
                    currentSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
                return currentSystem;
            }
        }

        /// <summary>No pointer is over a UI object: touches reach the stages (the stand-in does no raycasting).</summary>
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }

        /// <summary>Pointer down on the object's enabled handlers.</summary>
        public static void Press(GameObject target) { Each<IPointerDownHandler>(target, h => h.OnPointerDown(Data(target))); }
        /// <summary>Pointer up on the object's enabled handlers.</summary>
        public static void Release(GameObject target) { Each<IPointerUpHandler>(target, h => h.OnPointerUp(Data(target))); }
        /// <summary>Down, up and click, as a finger lifted on the same object.</summary>
        public static void Click(GameObject target)
        {
            Press(target);
            Release(target);
            Each<IPointerClickHandler>(target, h => h.OnPointerClick(Data(target)));
        }

        static PointerEventData Data(GameObject target) { return new PointerEventData { pointerPress = target }; }

        static void Each<T>(GameObject target, System.Action<T> call)
        {
            if (!target || !target.activeInHierarchy)
                return;
            foreach (T h in target.GetComponents<T>())
                if (!(h is Behaviour b) || b.isActiveAndEnabled)
                {
                    try { call(h); }
                    catch (System.Exception e) { Debug.LogException(e); }
                }
        }
    }
}
