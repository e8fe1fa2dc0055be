/*
 * Shows a map node's local coordinates in the title text while the mouse is over it and clears the
 * text otherwise.
 */
using TMPro;
using UnityEngine;

public class MapLevel : MonoBehaviour {

	[SerializeField]
	private TextMeshProUGUI title;

	void OnMouseOver() {
        title.SetText("(" + transform.localPosition.x + ", " + transform.localPosition.y + ")");
    }

    void OnMouseExit() {
        title.SetText("");
    }

	void Start()
	{
		title.SetText("");
		Debug.Log("Map level started");
    }
}
