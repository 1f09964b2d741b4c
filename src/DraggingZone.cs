/*
 * UI drag surface that forwards begin, drag and end drag events to the SimpleSmoothMouseLook
 * singleton to orbit the view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class DraggingZone : MonoBehaviour, IDragHandler, IEventSystemHandler, IEndDragHandler, IBeginDragHandler
{

    public void OnDrag(PointerEventData eventData)
    {
        // Relies on DoOrbit's default second argument; DragZone passes false explicitly.
        SimpleSmoothMouseLook.instance.DoOrbit(eventData.delta);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        SimpleSmoothMouseLook.instance.OnStartOrbit(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Hands over the last pointer delta when the drag ends.
        SimpleSmoothMouseLook.instance.OnFinishOrbit(eventData.delta);
    }
}
