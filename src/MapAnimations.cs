/*
 * While the map camera is visible, rebuilds the list of this object's children every frame and
 * scales up to 6 the child whose world position, cut to whole numbers, equals the current level's
 * location.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapAnimations : MonoBehaviour {
	private List<GameObject> children = new List<GameObject>();

	// Update is called once per frame
	void Update()
	{
		if (GameManager.instance.isMapCameraVisible()){
			children.Clear();

			for (int i = 0; i < transform.childCount; i++) {
				GameObject child = transform.GetChild(i).gameObject;
				children.Add(child);
			}

			Vector2Int currentLocation = GameStateManager.instance.currentLevel.location; 
			children.ForEach(child => {
				// The casts truncate, so a child at (3.7, 2.2) matches location (3, 2).
				if (child != null && new Vector2Int((int) child.transform.position.x, (int) child.transform.position.y) == currentLocation) {
					child.transform.localScale = new Vector3(6, 6, 6);
				}
			});

		}
	}
}
