// Stand-in for Unity's UI module (not the real engine): only what the game's scripts and the host example use.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        /// <summary>A press: invokes onClick only while the button is active, enabled and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    /// <summary>The host sets value, then invokes onValueChanged, as a player's choice would.</summary>
    public class Dropdown : MonoBehaviour
    {
        public int value;
        public UnityEvent onValueChanged = new UnityEvent();
    }

    /// <summary>Layout sizes only; nothing lays anything out.</summary>
    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth;
        public float preferredHeight;
        public float flexibleWidth;
        public float flexibleHeight;
    }
}
