/*
 * Lets a UI element be dragged between layout containers while a placeholder keeps its slot.
 * OnBeginDrag puts an empty placeholder of the same preferred size at the element's index and
 * lifts the element to its grandparent so the layout no longer places it. During the drag,
 * placeholderParent, which DropArea changes, decides which container holds the placeholder, and
 * the pointer's x decides its index. OnEndDrag puts the element under lastParent at the
 * placeholder's index and removes the placeholder.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Draggable : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public Transform lastParent;
    public Transform placeholderParent;

    private GameObject placeholder;

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("OnBeginDrag");
        placeholder = new GameObject();
        placeholder.transform.SetParent(transform.parent);
        LayoutElement le = placeholder.AddComponent<LayoutElement>();

        le.preferredWidth = GetComponent<LayoutElement>().preferredWidth;
        le.preferredHeight = GetComponent<LayoutElement>().preferredHeight;
        // Zero flexibility keeps the placeholder at the card's size instead of stretching to fill
        // the layout.
        le.flexibleHeight = 0;
        le.flexibleWidth = 0;

        placeholder.transform.SetSiblingIndex(transform.GetSiblingIndex());
        lastParent = this.transform.parent;
        placeholderParent = lastParent;
        transform.SetParent(transform.parent.parent);

        // Without this the dragged element would catch the pointer itself, and drop areas under it
        // would get no enter or drop events.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log("OnDrag - " + eventData.position);
        transform.position = eventData.position;
        if (placeholder.transform.parent != placeholderParent)
        {
            placeholder.transform.SetParent(placeholderParent);
        }
        // Defaults to the end of the container; the loop takes the first child to the right of the
        // pointer. If the placeholder sits before that child, moving it shifts the child down one,
        // hence the decrement: placeholder at 1 and pointer left of child 3 gives index 2.
        int siblingIndex = placeholderParent.childCount;
        Debug.Log("OnDrag - new location: " + siblingIndex);

        for (int i = 0; i < placeholderParent.childCount; i++)
        {
            if (transform.position.x < placeholderParent.GetChild(i).position.x)
            {
                siblingIndex = i;

                if (placeholder.transform.GetSiblingIndex() < siblingIndex)
                {
                    siblingIndex--;
                }
                break;
            }
        }

        placeholder.transform.SetSiblingIndex(siblingIndex);

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("OnEndDrag");
        transform.SetParent(lastParent);
        // Uses the placeholder's index even if the placeholder ended up under a parent other than
        // lastParent.
        transform.SetSiblingIndex(placeholder.transform.GetSiblingIndex());
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        Destroy(placeholder);
    }
}
