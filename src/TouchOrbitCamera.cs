/*
 * Forwards UI drag events to the RCC_CameraOrbit singleton: begin and end drag set its isDragging
 * flag, and each drag step passes on the latest pointer data.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchOrbitCamera : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{

    public void OnDrag(PointerEventData data)
    {

        RCC_CameraOrbit.Instance.dragData = data;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        RCC_CameraOrbit.Instance.isDragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        RCC_CameraOrbit.Instance.isDragging = false;
    }

  

}
