/*
 * Drop target that tells a Draggable where it is going. Entering makes this area the drag's
 * placeholderParent so the placeholder moves here; leaving hands it back to lastParent, but only
 * while this area still holds it. Dropping sets lastParent, which OnEndDrag reparents the element
 * to. Enter and exit events with nothing being dragged are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DropArea : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public void OnDrop(PointerEventData eventData)
    {
        Debug.Log("OnDrop - " + gameObject.name);
        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null)
        {
            d.lastParent = this.transform;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
            return;

        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null)
        {
            if (d.placeholderParent == this.transform)
                d.placeholderParent = d.lastParent;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
            return;

        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null)
        {
            d.placeholderParent = this.transform;
        }
    }
}
