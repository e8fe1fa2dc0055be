/*
 * Scrolls the map camera with the arrow keys at 25 units per second and toggles between scale 1
 * and 2 with Z.
 */
using UnityEngine;

public class ScrollMapCamera : MonoBehaviour {
    private float movementSpeed = 25f;
    private int zoomValue = 1;

    const int minScroll = 10;
    const int maxScroll = 200;

    // Update is called once per frame
    void Update() {
        HandleMovementInput();
    }

    private void HandleMovementInput() {
        if (Input.GetKey(KeyCode.DownArrow)){
            // The limits scale with zoom: at zoom 2 scrolling down stops below y 20 and up above y
            // 400. The check comes before the move, so one frame's step can pass the limit.
            if (transform.position.y >= minScroll * zoomValue) {
                transform.Translate(new Vector3(0, -movementSpeed * Time.deltaTime, 0));
            }
        }

        if (Input.GetKey(KeyCode.UpArrow)){
            if (transform.position.y <= maxScroll * zoomValue){
                transform.Translate(new Vector3(0, movementSpeed * Time.deltaTime, 0));
            }
        }

        if (Input.GetKeyDown(KeyCode.Z)) {
            if (zoomValue == 1){
                zoomValue = 2;
            }
            else {
                zoomValue = 1;
            }

            // Only x and y scale; z stays 1.
            transform.localScale = new Vector3(zoomValue, zoomValue, 1);
        }
    }
}
