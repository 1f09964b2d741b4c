// Stand-ins for UnityEngine.EventSystems (Unity isn't available here): the host builds the
// pointer data and calls the drag handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
        public Vector2 position;
    }

    public interface IEventSystemHandler { }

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
}
